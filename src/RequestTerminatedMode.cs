/// <summary>
/// Why a request ended: None -1, TimeOut 0, Cancelled 1.
/// </summary>
public enum RequestTerminatedMode
{
	None = -1,
	TimeOut,
	Cancelled
}
