/*
 * Callback given the earlier ActionResult array and a CallbackResult to fill.
 */
using DeferredAction;

namespace DeferredAction
{
	public delegate void ActionCallback(ActionResult[] prev_results, CallbackResult result);
}
