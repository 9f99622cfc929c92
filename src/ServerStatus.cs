/// <summary>
/// Server state with Unknown -1; COUNT is 4, excluding Unknown.
/// </summary>
public enum ServerStatus
{
	Unknown = -1,
	Checking,
	Connected,
	NotReachable,
	ServerNotAvailable,
	COUNT
}
