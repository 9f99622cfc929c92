/// <summary>
/// Game kind: Regular is 0, VIP is 1.
/// </summary>
public enum VersusGameType
{
	Regular,
	VIP
}
