/*
 * Declares a callback type that takes the failed IRESTRequest and returns nothing.
 */
namespace IRESTRequestDelegates
{
	public delegate void OnRequestFailedDelegate(IRESTRequest request);
}
