/*
 * Serializable club data: each ClubStats gives a club's name, type, menu order and a list of
 * per-level tuning and pricing, and UnityClubConfig is an asset that holds the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ClubStats
{
	public string Name = string.Empty;
	
	public string LocalizeId = string.Empty;
	
	public ClubType Type;
	
	public int MenuDisplayOrder;
	
	public List<ClubLevel> ClubLevels;

	public string LocalizeName
	{
		get
		{
			// Returns the localized text when an id is set; otherwise it returns the null or empty
			// id unchanged.
			return !string.IsNullOrEmpty(LocalizeId) ? Localization.instance.Get(LocalizeId) : LocalizeId;			
		}		
	}
}

[System.Serializable]
public class ClubLevel
{
	public string Name;	
	
	public float SnapDifficulty = 0f;	

	public int SnapOuterRingSize = 0;

	public int SnapInnerRingSize = 0;
	
	/// <summary>
	/// Defaults of 1 for range and 0 for the other tuning values apply to fields the asset leaves
	/// unset.
	/// </summary>
	public float RangeMultiplier = 1f;
	
	public float Spin = 0f;
	
	public float Sidespin = 0f;

	public float SnapControl = 0f;

	public WalletName CurrencyType;
	
	public int ClubCost = 0;
	
	public int MinStars = 0;

	public string Sprite = string.Empty;

	// Not set within prefab
	public string LocalizeName { get; set; }
}

public class UnityClubConfig : ScriptableObject
{
	public List<ClubStats> ClubStatList = new List<ClubStats>();
}
