using System.Collections.Generic;

/// <summary>
/// How many of each power-up the player holds, indexed by PowerUpType.
/// </summary>
public class PowerUpInventory : BaseProfileData
{
	public List<int> Quantities = new List<int>();

	#region Inventory
	/// <summary>
	/// Adds quantity power-ups of a type.
	/// </summary>
	public void Add(PowerUpType type, int quantity)
	{
		Fit();
		Quantities[(int)type] += quantity;
	}

	/// <summary>
	/// Takes one power-up of a type, when there is one, and flags the inventory for saving.
	/// </summary>
	public void Remove(PowerUpType type)
	{
		Fit();
		if (Quantities[(int)type] > 0)
		{
			--Quantities[(int)type];
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PowerUpInventory);
		}
	}

	/// <summary>
	/// How many power-ups of a type the player holds.
	/// </summary>
	public int GetQuantity(PowerUpType type)
	{
		Fit();
		return Quantities[(int)type];
	}
	#endregion

	/// <summary>
	/// Gives every PowerUpType an entry, also in an inventory saved before a type existed.
	/// </summary>
	private void Fit()
	{
		while (Quantities.Count < (int)PowerUpType.COUNT)
		{
			Quantities.Add(0);
		}
	}
}
