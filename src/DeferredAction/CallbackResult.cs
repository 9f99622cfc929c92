namespace DeferredAction
{
	/// <summary>
	/// Outcome of an action's callback. It stays Pending until the callback calls Finish; a
	/// negated action finishes as Failed.
	/// </summary>
	public class CallbackResult : ActionResult
	{
		private readonly bool _negate;

		public CallbackResult(bool negate)
			: base(Status.Pending, null)
		{
			_negate = negate;
		}

		/// <summary>
		/// Ends the step.
		/// </summary>
		public void Finish()
		{
			Status = _negate ? Status.Failed : Status.Done;
		}
	}
}
