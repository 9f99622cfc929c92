namespace IRESTRequestDelegates
{
	/// <summary>
	/// Receives the GET request that completed, its body read from its ResponseBody.
	/// </summary>
	public delegate void OnRequestGETSucessDelegate(IRESTRequest request);
}
