/*
 * Declares a callback type that takes the cancelled IRESTRequest and returns nothing.
 */
namespace IRESTRequestDelegates
{
	public delegate void OnRequestCanceledDelegate(IRESTRequest request);
}
