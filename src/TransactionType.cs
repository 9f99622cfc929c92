/// <summary>
/// Transaction direction: DEPOSIT is 0, WITHDRAW is 1.
/// </summary>
public enum TransactionType
{
	DEPOSIT,
	WITHDRAW
}
