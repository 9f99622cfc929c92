/*
 * Serializable definition of one customization item: its category, supported gender and body
 * types, and prefab and texture names. It also holds store data (price, discount, purchase id, VIP
 * and bundle flags) and fractional stat bonuses. UnityCustomizeItemConfig wraps one item as an
 * asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemInfo
{
    /// <summary>
    /// The key CustomizationMenuItem passes to CustomizeManager for its new, lock and owned checks.
    /// </summary>
    public int Id;
    public ItemCategory ItemCategory;
    public GolferGender GenderSupport;
    public TopBodyType TopBodyTypeSupport;
    public BottomBodyType BottomBodyTypeSupport;
	
	[PrefabNameString("Resources/Customization/Asset/Male/Prefabs/Hat",
		"Resources/Customization/Asset/Female/Prefabs/Hat",
		"_Bundles/Customization/Asset/Male/Prefabs/Hat",
		"_Bundles/Customization/Asset/Female/Prefabs/Hat")]
	public string PrefabNameHatToSpawn;

	[TextureString("Resources/Customization/Asset/Male/Textures", 
        "Resources/Customization/Asset/Female/Textures", 
        "Resources/Customization/Asset/Common/Textures",
        "_Bundles/Customization/Asset/Male/Textures",
        "_Bundles/Customization/Asset/Female/Textures",
        "_Bundles/Customization/Asset/Common/Textures")]
	public List<string> TextureNameOnBody;

    /// <summary>
    /// Used as a file name under a gender and category folder for Resources loads, and as the
    /// bundle name when IsBundle is set.
    /// </summary>
    [TextureString("Resources/Customization/Asset/Male/Menu",
        "Resources/Customization/Asset/Female/Menu", 
        "Resources/Customization/Asset/Common/Menu",
        "_Bundles/Customization/Asset/Male/Menu",
        "_Bundles/Customization/Asset/Female/Menu",
        "_Bundles/Customization/Asset/Common/Menu")]
	public string TextureNameMenu;

	[PrefabNameString("Resources/Customization/Asset/Male/Prefabs/Accessories",
		"Resources/Customization/Asset/Female/Prefabs/Accessories",
		"_Bundles/Customization/Asset/Male/Prefabs/Accessories",
		"_Bundles/Customization/Asset/Female/Prefabs/Accessories")]
	public string PrefabNameAccessoriesToSpawn;

	public bool IsUsingCommonTextureOnBody = false;

    public string ItemName;
    public string ItemDescription;
    /// <summary>
    /// An amount subtracted from SoftCurrencyPrice, not a percentage; any value above zero shows
    /// the sale label.
    /// </summary>
    public int ItemDiscount;
    public string AchievementID;
    /// <summary>
    /// Zero hides the cost on the menu tile.
    /// </summary>
    public int SoftCurrencyPrice;
    public int MenuDisplayOrder;
    public string StorePurchaseID;
    /// <summary>
    /// Chooses between a Resources load and a bundle download for the menu image.
    /// </summary>
    public bool IsBundle;
    /// <summary>
    /// When true, the item never shows the new badge, whatever CustomizeManager says.
    /// </summary>
    public bool DoNotDisplayNew;
    public bool IsVIP;
    /// <summary>
    /// Fractions shown as percentages (0.15 shows as 15). The menu tile shows only the first
    /// positive bonus among range, contact, control, spin and side spin.
    /// </summary>
    public float RangeBonus;
    public float ContactBonus;
    public float InnerRingBonus;
    public float OuterRingBonus;
    public float ControlBonus;
    public float SpinBonus;
    public float SideSpinBonus;
    public string OverideShader;
}

public class UnityCustomizeItemConfig : ScriptableObject
{
    public ItemInfo Item;
}
