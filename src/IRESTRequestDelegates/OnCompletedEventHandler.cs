/*
 * Handler called with the IRESTRequest that completed.
 */
namespace IRESTRequestDelegates
{
	public delegate void OnCompletedEventHandler(IRESTRequest request);
}
