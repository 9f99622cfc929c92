namespace IRESTRequestDelegates
{
	/// <summary>
	/// Receives the GET request whose operation was cancelled.
	/// </summary>
	public delegate void OnRequestOperationCanceledDelegate(IRESTRequest request);
}
