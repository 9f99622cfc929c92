/// <summary>
/// Request outcome where Unknown is -1 and Succeeded is zero.
/// </summary>
public enum RequestResult
{
	Unknown = -1,
	Succeeded,
	Failed,
	Cancelled
}
