/*
 * Contract for a runnable step: three Execute overloads, a mode, plus tag and negate properties.
 */
namespace DeferredAction
{
	public interface IAction
	{
		ActionResult Execute();

		ActionResult Execute(params object[] param_values);

		ActionResult Execute(params ActionResult[] prev_results);

		Mode GetMode();

		string Tag
		{
			get;
			set;
		}

		bool Negate
		{
			get;
			set;
		}
	}
}
