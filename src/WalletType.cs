/// <summary>
/// Wallet kind: SOFT is 0, HARD is 1.
/// </summary>
public enum WalletType
{
	SOFT,
	HARD
}
