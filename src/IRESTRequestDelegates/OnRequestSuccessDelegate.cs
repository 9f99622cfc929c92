namespace IRESTRequestDelegates
{
	/// <summary>
	/// Receives the request that completed.
	/// </summary>
	public delegate void OnRequestSuccessDelegate(IRESTRequest request);
}
