namespace DeferredAction
{
	/// <summary>
	/// Outcome of one step of a deferred action: its status and the value it produced.
	/// </summary>
	public class ActionResult
	{
		public Status Status { get; protected set; }

		public object Value { get; protected set; }

		public ActionResult(Status status, object value)
		{
			Status = status;
			Value = value;
		}
	}
}
