/*
 * Result status: Pending is 0 and so the default, then Done, Failed.
 */
namespace DeferredAction
{
	public enum Status
	{
		Pending,
		Done,
		Failed
	}
}
