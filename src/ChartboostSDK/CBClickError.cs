/*
 * Click failure reasons, numbered 0 to 3 from UriInvalid to Internal.
 */
namespace ChartboostSDK
{
	public enum CBClickError
	{
		UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal
	}
}
