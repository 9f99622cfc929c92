/// <summary>
/// Retry setting; DEFAULT is 1, an alias of Off, not On.
/// </summary>
public enum RequestRetryMode
{
	On,
	Off,
	DEFAULT = 1
}
