/// <summary>
/// Two currencies, soft 0 and hard 1; COUNT is 2.
/// </summary>
public enum WalletName
{
	SoftCurrency,
	HardCurrency,
	COUNT
}
