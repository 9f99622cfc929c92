namespace DeferredAction
{
	/// <summary>
	/// An action run later, when its inputs are ready: Execute hands the callback the results of
	/// the earlier steps (or the given values as one Done result) and a CallbackResult that the
	/// callback finishes. It runs directly, in the caller's frame.
	/// </summary>
	public class Action : IAction
	{
		private readonly ActionCallback _callback;

		public Action(ActionCallback callback)
		{
			_callback = callback;
			Tag = string.Empty;
		}

		public string Tag { get; set; }

		public bool Negate { get; set; }

		public Mode GetMode()
		{
			return Mode.Direct;
		}

		public ActionResult Execute()
		{
			return Execute(new ActionResult[0]);
		}

		/// <summary>
		/// The callback gets one Done result whose Value is the array of values.
		/// </summary>
		public ActionResult Execute(params object[] param_values)
		{
			return Execute(new ActionResult[] { new ActionResult(Status.Done, param_values) });
		}

		public ActionResult Execute(params ActionResult[] prev_results)
		{
			CallbackResult result = new CallbackResult(Negate);
			_callback(prev_results, result);
			return result;
		}
	}
}
