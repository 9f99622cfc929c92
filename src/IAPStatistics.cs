using System.Collections.Generic;

/// <summary>
/// The player's in-app purchases: how many packs of each product were bought. Kept in PlayerStats.
/// </summary>
public class IAPStatistics
{
	/// <summary>
	/// Packs bought, by product identifier.
	/// </summary>
	public Dictionary<string, int> PacksPurchased = new Dictionary<string, int>();

	/// <summary>
	/// Set when soft currency was bought, until the first spending after it is logged.
	/// </summary>
	public bool LogFirstSpentAfterSCPurchased;

	/// <summary>
	/// Gives a profile saved without the purchase counts an empty set of them.
	/// </summary>
	public void OnLoad()
	{
		if (PacksPurchased == null)
		{
			PacksPurchased = new Dictionary<string, int>();
		}
	}

	/// <summary>
	/// Counts quantity packs of a product as bought.
	/// </summary>
	public void UpdatePurchasedCount(PurchaseProductType type, string productIdentifier, int quantity, PurchaseLocation location)
	{
		int count;
		PacksPurchased.TryGetValue(productIdentifier, out count);
		PacksPurchased[productIdentifier] = count + quantity;
	}

	/// <summary>
	/// The number of packs bought over all products.
	/// </summary>
	public int GetAllPacksPurchased()
	{
		int total = 0;
		foreach (int count in PacksPurchased.Values)
		{
			total += count;
		}
		return total;
	}
}
