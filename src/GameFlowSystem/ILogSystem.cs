/*
 * Logging sink with a single method taking one text line.
 */
namespace GameFlowSystem
{
	public interface ILogSystem
	{
		void Log(string aLog);
	}
}
