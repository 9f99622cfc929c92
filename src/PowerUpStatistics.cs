using System.Collections.Generic;

/// <summary>
/// How many power-ups of each type the player used and bought, indexed by PowerUpType. Kept in
/// PlayerStats.
/// </summary>
public class PowerUpStatistics
{
	public List<int> UsedCount = new List<int>();
	public List<int> PurchasedCount = new List<int>();
	public List<int> IAPPurchasedCount = new List<int>();

	public PowerUpStatistics()
	{
		OnLoad();
	}

	/// <summary>
	/// Gives every PowerUpType an entry, also in statistics saved before a type existed.
	/// </summary>
	public void OnLoad()
	{
		UsedCount = Fit(UsedCount);
		PurchasedCount = Fit(PurchasedCount);
		IAPPurchasedCount = Fit(IAPPurchasedCount);
	}

	public void IncrementUsedCount(PowerUpType type)
	{
		++UsedCount[(int)type];
	}

	/// <summary>
	/// Counts qty power-ups of a type as bought, with in-app money when isIAP.
	/// </summary>
	public void UpdatePurchasedCount(PowerUpType type, int qty, bool isIAP)
	{
		if (isIAP)
		{
			IAPPurchasedCount[(int)type] += qty;
		}
		else
		{
			PurchasedCount[(int)type] += qty;
		}
	}

	private static List<int> Fit(List<int> counts)
	{
		if (counts == null)
		{
			counts = new List<int>();
		}
		while (counts.Count < (int)PowerUpType.COUNT)
		{
			counts.Add(0);
		}
		return counts;
	}
}
