using System;
using System.Collections.Generic;

/// <summary>
/// Answers the customization screens and the golfer models from the customization config (items,
/// hairs, body meshes) and the player's customization profile: ownership, new flags, locks,
/// bonuses of the worn items and the load paths of prefabs and textures.
/// </summary>
public class CustomizeManager : UnityService<CustomizeManager>
{
    #region Types
    /// <summary>
    /// The stats a worn item can raise.
    /// </summary>
    public enum ItemBonusType
    {
        Range,
        Contact,
        InnerRing,
        OuterRing,
        Control,
        Spin,
        SideSpin
    }

    /// <summary>
    /// What a body prefab load carries to its callback: the items to dress it with.
    /// </summary>
    public class BundleBodyPrefabCustomData
    {
        public Customization.GolferParts InParts;
        public ItemInfo BottomItem;
        public ItemInfo ShoeItem;
        public ItemInfo TopItem;
        public ItemInfo HeadItem;
        public ItemInfo GloveItem;
        public ItemInfo HatItem;
        public HairItemInfo HairItem;
        public GolferGender InGender;
        public SpecificMeshInfo MeshInfo;
        public MeshType MeshType;
        public bool UpdateIfAvailable;

        public BundleBodyPrefabCustomData(Customization.GolferParts inParts, ItemInfo bottomItem, ItemInfo shoeItem, ItemInfo topItem,
            ItemInfo headItem, ItemInfo gloveItem, ItemInfo hatItem, HairItemInfo hairItem, GolferGender inGender,
            SpecificMeshInfo meshInfo, MeshType meshType, bool updateIfAvailable)
        {
            InParts = inParts;
            BottomItem = bottomItem;
            ShoeItem = shoeItem;
            TopItem = topItem;
            HeadItem = headItem;
            GloveItem = gloveItem;
            HatItem = hatItem;
            HairItem = hairItem;
            InGender = inGender;
            MeshInfo = meshInfo;
            MeshType = meshType;
            UpdateIfAvailable = updateIfAvailable;
        }
    }

    /// <summary>
    /// What an item texture load carries to its callback: the item and the material slot.
    /// </summary>
    public class BundleItemCustomData
    {
        public int ItemId;
        public int TextureIndex;
        public ItemInfo Item;
        public ItemInfo HatItem;
        public HairItemInfo HairItem;
        public GolferGender InGender;
        public MeshType MeshType;
        public bool UpdateIfAvailable;

        public BundleItemCustomData(int itemId, int textureIndex, ItemInfo item, ItemInfo hatItem, HairItemInfo hairItem,
            GolferGender inGender, MeshType meshType, bool updateIfAvailable)
        {
            ItemId = itemId;
            TextureIndex = textureIndex;
            Item = item;
            HatItem = hatItem;
            HairItem = hairItem;
            InGender = inGender;
            MeshType = meshType;
            UpdateIfAvailable = updateIfAvailable;
        }
    }

    public delegate void LoadingBundleItemCountCB(int count);
    #endregion

    #region Members
    /// <summary>Fired with the number of item bundles still loading.</summary>
    public event LoadingBundleItemCountCB LoadingBundleItemCountChanged;
    #endregion

    #region Config
    /// <summary>The hairs of the config.</summary>
    public List<HairItemInfo> HairsInfo
    {
        get { return ConfigPattern<HairItemConfig, UnityHairItemConfig>.Instance.HairItemList; }
    }

    /// <summary>
    /// The item with this id, or null.
    /// </summary>
    public ItemInfo GetItemInfo(int id)
    {
        ItemInfo[] items = ConfigPattern<CustomizeDictonnaryConfig, BundleDefinition>.Instance.Items;
        return items != null ? Array.Find(items, x => x != null && x.Id == id) : null;
    }

    /// <summary>
    /// The hair with this id, or null.
    /// </summary>
    public HairItemInfo GetHairItemInfo(int id)
    {
        return HairsInfo != null ? HairsInfo.Find(x => x.Id == id) : null;
    }

    /// <summary>
    /// The items of a category that the player's gender can wear, in menu order.
    /// </summary>
    public List<ItemInfo> GetItemsByCategory(ItemCategory category)
    {
        List<ItemInfo> result = new List<ItemInfo>();
        ItemInfo[] items = ConfigPattern<CustomizeDictonnaryConfig, BundleDefinition>.Instance.Items;
        if (items == null)
        {
            return result;
        }
        GolferGender gender = Profile.Gender;
        foreach (ItemInfo item in items)
        {
            if (item != null && item.ItemCategory == category && (item.GenderSupport == gender || item.GenderSupport == GolferGender.COUNT))
            {
                result.Add(item);
            }
        }
        result.Sort((a, b) => a.MenuDisplayOrder.CompareTo(b.MenuDisplayOrder));
        return result;
    }

    /// <summary>
    /// The body mesh of a gender that fits a top and a bottom body type, or null.
    /// </summary>
    public SpecificMeshInfo GetSpecificMeshInfoByBodyType(GolferGender gender, TopBodyType topType, BottomBodyType bottomType)
    {
        List<MeshInfo> meshBank = ConfigPattern<MeshConfig, UnityMeshConfig>.Instance.MeshBank;
        if (meshBank == null)
        {
            return null;
        }
        List<MeshTypeInfo> meshTypes = MeshConfigExtension.GetMeshTypeInfoListForGender(gender, meshBank);
        return MeshConfigExtension.GetSpecificMeshInfoListForMeshType(MeshType.Body, meshTypes).Find(x => x.TopType == topType && x.BottomType == bottomType);
    }

    /// <summary>
    /// The sum of one bonus over the items the golfer wears.
    /// </summary>
    public float GetBonusOnItems(ItemBonusType bonusType)
    {
        Customization.GolferParts parts = Profile.GetGolferParts();
        float bonus = 0f;
        foreach (int id in new int[] { parts.HeadId, parts.HatId, parts.TopId, parts.BottomId, parts.GloveId, parts.ShoeId })
        {
            ItemInfo item = GetItemInfo(id);
            if (item != null)
            {
                bonus += GetBonus(item, bonusType);
            }
        }
        return bonus;
    }
    #endregion

    #region Ownership
    /// <summary>True when the player owns the item.</summary>
    public bool IsItemOwned(int id)
    {
        CustomizeItem saved = FindSaveItem(id);
        return saved != null && saved.IsOwned;
    }

    /// <summary>True while the item is marked new.</summary>
    public bool IsItemNew(int id)
    {
        CustomizeItem saved = FindSaveItem(id);
        return saved != null && saved.IsNew;
    }

    /// <summary>
    /// True when the item is unlocked by an achievement the player has not completed.
    /// </summary>
    public bool IsItemLocked(int id)
    {
        ItemInfo item = GetItemInfo(id);
        return item != null && !string.IsNullOrEmpty(item.AchievementID) && !UnityService<AchievementHandler>.Instance.IsAchievementComplete(item.AchievementID);
    }

    /// <summary>
    /// True when the item is for VIP members and the player is not one.
    /// </summary>
    public bool IsItemVIPLocked(int id)
    {
        ItemInfo item = GetItemInfo(id);
        return item != null && item.IsVIP && !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership;
    }

    /// <summary>
    /// Sets the new flag of an item, and saves the customization when asked.
    /// </summary>
    public void UpdateNewSaveItem(int id, bool isNew, bool save)
    {
        GetOrAddSaveItem(id).IsNew = isNew;
        if (save)
        {
            SaveCustomization(false);
        }
    }

    /// <summary>
    /// Sets the ownership of an item (a purchase counts as an item bought), and saves the
    /// customization when asked.
    /// </summary>
    public void UpdateOwnedSaveItem(int id, bool isOwned, bool save)
    {
        CustomizeItem saved = GetOrAddSaveItem(id);
        if (isOwned && !saved.IsOwned)
        {
            Profile.IncrementNumItemsBought();
        }
        saved.IsOwned = isOwned;
        if (save)
        {
            SaveCustomization(false);
        }
    }

    /// <summary>
    /// Gives every item of the config its saved entry: items worn by default are owned, the
    /// others new unless the config says not to show them as new.
    /// </summary>
    public void UpdateAllSaveItemsData()
    {
        ItemInfo[] items = ConfigPattern<CustomizeDictonnaryConfig, BundleDefinition>.Instance.Items;
        if (items == null)
        {
            return;
        }
        List<int> defaultIds = new List<int>();
        foreach (GolferGender gender in new GolferGender[] { GolferGender.Male, GolferGender.Female })
        {
            Customization.GolferParts parts = Profile.GetDefaultParts(gender);
            defaultIds.AddRange(new int[] { parts.HeadId, parts.HatId, parts.TopId, parts.BottomId, parts.GloveId, parts.ShoeId });
        }
        foreach (ItemInfo item in items)
        {
            if (item == null || FindSaveItem(item.Id) != null)
            {
                continue;
            }
            CustomizeItem saved = GetOrAddSaveItem(item.Id);
            saved.IsOwned = defaultIds.Contains(item.Id);
            saved.IsNew = !saved.IsOwned && !item.DoNotDisplayNew;
        }
        SaveCustomization(false);
    }

    /// <summary>
    /// Wears an item in its category's slot, and saves the customization on the device.
    /// </summary>
    public void SetNewItemInProfileCustomization(ItemInfo item)
    {
        Customization.GolferParts parts = Profile.GetGolferParts();
        switch (item.ItemCategory)
        {
            case ItemCategory.Bottom: parts.BottomId = item.Id; break;
            case ItemCategory.Top: parts.TopId = item.Id; break;
            case ItemCategory.Glove: parts.GloveId = item.Id; break;
            case ItemCategory.Hat: parts.HatId = item.Id; break;
            case ItemCategory.Head: parts.HeadId = item.Id; break;
            case ItemCategory.Shoes: parts.ShoeId = item.Id; break;
        }
        SaveCustomization(false);
    }

    /// <summary>
    /// Wears a hair, and saves the customization on the device.
    /// </summary>
    public void SetNewHairInProfileCustomization(HairItemInfo hair)
    {
        Profile.GetGolferParts().HairId = hair.Id;
        SaveCustomization(false);
    }

    /// <summary>
    /// Saves the customization: online too when asked, else on the device only.
    /// </summary>
    public void SaveCustomization(bool saveOnline)
    {
        if (saveOnline)
        {
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Customization);
        }
        else
        {
            UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.Customization);
        }
    }

    /// <summary>
    /// Tells the listeners how many item bundles are still loading.
    /// </summary>
    public void OnLoadingBundleItemCountChanged(int count)
    {
        if (LoadingBundleItemCountChanged != null)
        {
            LoadingBundleItemCountChanged(count);
        }
    }
    #endregion

    #region Paths
    /// <summary>
    /// The Resources path of a hat's prefab; COUNT stands for the player's gender. Empty when the
    /// item has no hat prefab.
    /// </summary>
    public string GetHatPrefabPath(ItemInfo item, GolferGender gender)
    {
        if (string.IsNullOrEmpty(item.PrefabNameHatToSpawn))
        {
            return string.Empty;
        }
        return (IsMale(gender) ? CustomizationConst.kCustomizationMaleHatPath : CustomizationConst.kCustomizationFemaleHatPath) + item.PrefabNameHatToSpawn;
    }

    /// <summary>
    /// The Resources path of an item's accessory prefab (glasses, watch).
    /// </summary>
    public string GetAccessoriesPrefabPath(ItemInfo item, GolferGender gender)
    {
        return (IsMale(gender) ? CustomizationConst.kCustomizationMaleAccessoriesPath : CustomizationConst.kCustomizationFemaleAccessoriesPath) + item.PrefabNameAccessoriesToSpawn;
    }

    /// <summary>
    /// The Resources path of one of an item's body textures, in the common folder or the gender's.
    /// </summary>
    public string GetModelTexturePath(ItemInfo item, GolferGender gender, int textureIndex)
    {
        string folder = item.IsUsingCommonTextureOnBody ? CustomizationConst.kCustomizationCommonTexturePath
            : (IsMale(gender) ? CustomizationConst.kCustomizationMaleTexturePath : CustomizationConst.kCustomizationFemaleTexturePath);
        return folder + GetPartPath(item.ItemCategory) + item.TextureNameOnBody[textureIndex];
    }

    /// <summary>
    /// The Resources path of a hair's texture.
    /// </summary>
    public string GetHairTexturePath(HairItemInfo hair)
    {
        return CustomizationConst.kCustomizationHairTexturePath + hair.TextureName;
    }

    /// <summary>
    /// The body material slot of an item's category: bottom, top, glove, head, shoes.
    /// </summary>
    public int GetTextureIndexFromItemCategory(ItemInfo item)
    {
        switch (item.ItemCategory)
        {
            case ItemCategory.Bottom: return 0;
            case ItemCategory.Top: return 1;
            case ItemCategory.Glove: return 2;
            case ItemCategory.Head: return 3;
            case ItemCategory.Shoes: return 4;
            default: return 0;
        }
    }
    #endregion

    #region Helpers
    private Customization Profile
    {
        get { return UnityService<PersistentManager>.Instance.ProfileCustomization; }
    }

    private bool IsMale(GolferGender gender)
    {
        return (gender == GolferGender.COUNT ? Profile.Gender : gender) == GolferGender.Male;
    }

    private static string GetPartPath(ItemCategory category)
    {
        switch (category)
        {
            case ItemCategory.Bottom: return CustomizationConst.kBottomPartPath;
            case ItemCategory.Top: return CustomizationConst.kTopPartPath;
            case ItemCategory.Glove: return CustomizationConst.kGlovePartPath;
            case ItemCategory.Hat: return CustomizationConst.kHatPartPath;
            case ItemCategory.Head: return CustomizationConst.kHeadPartPath;
            default: return CustomizationConst.kShoePartPath;
        }
    }

    private static float GetBonus(ItemInfo item, ItemBonusType bonusType)
    {
        switch (bonusType)
        {
            case ItemBonusType.Range: return item.RangeBonus;
            case ItemBonusType.Contact: return item.ContactBonus;
            case ItemBonusType.InnerRing: return item.InnerRingBonus;
            case ItemBonusType.OuterRing: return item.OuterRingBonus;
            case ItemBonusType.Control: return item.ControlBonus;
            case ItemBonusType.Spin: return item.SpinBonus;
            default: return item.SideSpinBonus;
        }
    }

    private CustomizeItem FindSaveItem(int id)
    {
        return Profile.CustomizateItemsList.Find(x => x.ItemId == id);
    }

    private CustomizeItem GetOrAddSaveItem(int id)
    {
        CustomizeItem saved = FindSaveItem(id);
        if (saved == null)
        {
            saved = new CustomizeItem();
            saved.ItemId = id;
            Profile.CustomizateItemsList.Add(saved);
        }
        return saved;
    }
    #endregion
}
