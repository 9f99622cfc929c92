/*
 * Two run modes: Coroutine is 0, the default, Direct is 1.
 */
namespace DeferredAction
{
	public enum Mode
	{
		Coroutine,
		Direct
	}
}
