/*
 * Callback type that receives a response string, status code and error string.
 */
namespace DeltaDNA
{
	public delegate void EngageResponse(string response, int statusCode, string error);
}
