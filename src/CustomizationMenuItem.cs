/*
 * Drives one tile in the customization menu. SetItemProperty fills the tile from an ItemInfo,
 * setting the new, lock, cost, image and stat-bonus overlays from CustomizeManager state. The
 * image comes from Resources or from an asynchronous bundle load. In the bundle case, the callback
 * checks the item id so that a late result cannot overwrite a tile that now shows another item.
 * Each frame the tile's scale is set from its vertical distance to the owning menu's panel.
 * OnDestroy drops references and unloads any bundle the tile cached.
 */
using UnityEngine;

public class CustomizationMenuItem : MonoBehaviour
{
    public UITexture Image;
    public UILabel NewLabel;
    public UILabel CostLabel; 
    public UILabel SaleLabel;
    public UILabel StatBonusLabel;
    public GameObject ItemButton;
    public GameObject ItemLockObject;
    public GameObject ItemCostObject;
    public GameObject ItemNewObject;
    public GameObject ItemLoadingObject;
    public GameObject ItemSelectedObject;
    public GameObject ItemSaleObject;
    public GameObject ItemVIPBadge;
    public GameObject StatBonusObject;
    public UISprite ImageButtonSprite;
    public string FocusTextureName;
    public string UnfocusTextureName;
    public string FocusVIPTextureName;
    public string UnfocusVIPTextureName;

    public ItemInfo Info;
    public CustomizationMenu Owner;

    public UIDragPanelContentsConditional DragPanelContentsVertical;
    public UIDragPanelContentsConditional DragPanelContentsHorizontal;

    private Material _specificMaterial = null;

    /// <summary>
    /// Used with kMinimumSize in Update. An offset of 0.4 gives 1 - 0.2 = 0.8, and Max with 1.0
    /// gives 1.0, so a tile's scale never goes below one.
    /// </summary>
    private float kSizeDecreaseRatio = 0.5f;
    private float kMinimumSize = 1.0f;

    private CustomizationMenuItem()
    {
    }

    /// <summary>
    /// True only when the item allows the new badge and CustomizeManager still flags its id as new.
    /// </summary>
    public bool IsNew
    {
        get { return Info.DoNotDisplayNew == false && UnityService<CustomizeManager>.Instance.IsItemNew(Info.Id); }
    }

    /// <summary>
    /// Passed through the bundle load as custom data, so the success callback can compare the
    /// loaded item's id with the tile's current Info.
    /// </summary>
    private class MenuItemCustomData
    {
        public int Id;
        public bool UpdateIfAvailable;

        public MenuItemCustomData(int id, bool updateIfAvailable)
        {
            Id = id;
            UpdateIfAvailable = updateIfAvailable;
        }
    }
    
    /// <summary>
    /// Clears the material and object references, then unloads the cached bundle together with its
    /// loaded assets.
    /// </summary>
    private void OnDestroy()
    {
        _specificMaterial = null;
        Image.material = null;
        Image = null;
        ItemButton = null;
        ItemLockObject = null;
        ItemCostObject = null;
        ItemNewObject = null;
        ItemLoadingObject = null;
        ItemSelectedObject = null;
        ItemSaleObject = null;
        ItemVIPBadge = null;
        StatBonusObject = null;
        Info = null;
        ImageButtonSprite = null;
        Owner = null;

        UnloadBundles(_cacheBundleInfo);
    }

    /// <summary>
    /// Releases the Resources-loaded texture held by the tile's material, if there is one.
    /// </summary>
    public void UnloadImage()
    {
        if (Image.material != null && Image.material.mainTexture != null)
        {
            Resources.UnloadAsset(Image.material.mainTexture);
        }
    }

    private void UnloadBundles(BundleInfo bundleInfo)
    {
        if (bundleInfo != null)
        {
            bundleInfo.UnloadBundle(true);
            bundleInfo = null;
        }
    }

    private void Update()
    {
        // This is a hotfix for having non decremental sized images with specific material properties in the drag panel.
        if (Owner != null)
        {
            // Only the vertical distance between the tile and the panel position counts.
            float offsetValue = Mathf.Abs(transform.position.y - Owner.CachedItemPanelPosition.y);
            transform.localScale = Vector3.one * Mathf.Max(1.0f - (offsetValue * kSizeDecreaseRatio), kMinimumSize);
        }
    }

    /// <summary>
    /// Any drag component that is not restricted to vertical goes to the horizontal slot. If
    /// several share a direction, the last one found is kept.
    /// </summary>
    public void SetDraggablePanel()
    {
        UIDragPanelContentsConditional[] tagScript = ItemButton.GetComponents<UIDragPanelContentsConditional>();
        for (int dragPanelScriptIndex = 0; dragPanelScriptIndex < tagScript.Length; dragPanelScriptIndex++)
        {
            if (tagScript[dragPanelScriptIndex].RestrictDirection == UIDragPanelContentsConditional.Direction.Vertical)
            {
                DragPanelContentsVertical = tagScript[dragPanelScriptIndex];
            }
            else
            {
                DragPanelContentsHorizontal = tagScript[dragPanelScriptIndex];
            }
        }
    }

    public void SelectItem(bool select)
    {
        ItemSelectedObject.SetActive(select);
    }

    /// <summary>
    /// Consumes the new flag. It hides the badge, saves the item as no longer new, and shows the
    /// stat bonus that SetStatBonusText kept hidden while the item was new.
    /// </summary>
    public void UpdateNewItem()
    {
        if (UnityService<CustomizeManager>.Instance.IsItemNew(Info.Id))
        {
            ItemNewObject.SetActive(false);
            UnityService<CustomizeManager>.Instance.UpdateNewSaveItem(Info.Id, false, true);
            if (string.IsNullOrEmpty(StatBonusLabel.text) == false)
            {
                StatBonusObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Info must be set first, because SetNewItem and SetStatBonusText read IsNew, which reads
    /// Info. A global-view item never shows the lock, VIP badge or cost overlays.
    /// </summary>
    public void SetItemProperty(ItemInfo itemInfo, bool isGlobalViewItem = false)
    {
        Info = itemInfo;

        SetNewItem(itemInfo);

        SetLockedItem(itemInfo, isGlobalViewItem);

        SetCostItem(itemInfo, isGlobalViewItem);

        SetImage(itemInfo);

        SetStatBonusText(itemInfo);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// VIP items use their own focus and unfocus sprite names. The sprite is resized to its native
    /// size after each swap.
    /// </summary>
    public void SetFocusItem(bool focus)
    {
        if (focus)
        {
            ImageButtonSprite.spriteName = (Info.IsVIP) ? FocusVIPTextureName : FocusTextureName;
        }
        else
        {
            ImageButtonSprite.spriteName = (Info.IsVIP) ? UnfocusVIPTextureName : UnfocusTextureName;
        }
        ImageButtonSprite.MakePixelPerfect();
        ImageButtonSprite.MarkAsChanged();
    }

    public void SetImage(ItemInfo itemInfo)
    {
        // The shared material is copied once per tile, so that setting mainTexture changes only
        // this tile and not others using the same material.
        if (_specificMaterial == null)
        {
            _specificMaterial = new Material(Image.material);
            Image.material = _specificMaterial;
        }

        if (itemInfo.IsBundle == false)
        {
            // Synchronous load from a path built from the profile's gender and the item category.
            Texture texture = Resources.Load(GetTextureMenuPath(itemInfo), typeof(Texture)) as Texture;
            Image.material.mainTexture = texture;
            Image.enabled = true;
        }
        else
        {
            // Bundle items show the loading indicator in place of the image until one of the two
            // callbacks runs.
            EnableLoadingItem(true);
            MenuItemCustomData data = new MenuItemCustomData(itemInfo.Id, WWWStashboard.IsServerNotReachable == false);
            UnityService<BundleDownloadManager>.Instance.LoadBundle(itemInfo.TextureNameMenu, false, OnLoadBundleSucceeded, OnLoadBundleFailed, data);
        }
    }

    private BundleInfo _cacheBundleInfo = null;

    /// <summary>
    /// Applies the texture only if the asset is a Texture and the id still matches Info.Id. The
    /// bundle is then cached for OnDestroy. The loading indicator is hidden in every case, even
    /// when the result is dropped.
    /// </summary>
    private void OnLoadBundleSucceeded(BundleInfo assetInfo, object customData)
    {
        if (assetInfo != null)
        {
            if (customData.GetType() == typeof(MenuItemCustomData))
            {
                MenuItemCustomData data = customData as MenuItemCustomData;
                if (assetInfo.Asset == null || data == null)
                {
                    return;
                }

                Texture texture = assetInfo.Asset as Texture;
                if (texture != null && data.Id == Info.Id)
                {
                    _cacheBundleInfo = assetInfo;
                    Image.material.mainTexture = texture;
                    Image.enabled = true;
                }
            }
        }
        EnableLoadingItem(false);
    }

    /// <summary>
    /// On failure the loading indicator is hidden and the image is shown with whatever texture the
    /// material already had.
    /// </summary>
    private void OnLoadBundleFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
    {
        EnableLoadingItem(false);
    }

    /// <summary>
    /// Uses IsNew, which reads the Info field rather than the itemInfo argument.
    /// </summary>
    public void SetNewItem(ItemInfo itemInfo)
    {
        if (this.IsNew)
        {
            NewLabel.text = Localization.instance.Get("id_daily_new");
            ItemNewObject.SetActive(true);
        }
        else
        {
            NewLabel.text = string.Empty;
            ItemNewObject.SetActive(false);
        }
    }

    /// <summary>
    /// A plain lock takes priority over the VIP badge. Only the last branch hides both objects;
    /// each of the first two only turns one object on.
    /// </summary>
    public void SetLockedItem(ItemInfo itemInfo, bool isGlobalViewItem = false)
    {
        if (UnityService<CustomizeManager>.Instance.IsItemLocked(itemInfo.Id) && isGlobalViewItem == false)
        {
            ItemLockObject.SetActive(true);
        }
        else if (UnityService<CustomizeManager>.Instance.IsItemVIPLocked(itemInfo.Id) && isGlobalViewItem == false)
        {
            ItemVIPBadge.SetActive(true);           
        }
        else
        {
            ItemVIPBadge.SetActive(false);
            ItemLockObject.SetActive(false);
        }
    }

    /// <summary>
    /// The cost shows only when the item is neither locked, VIP-locked nor owned, its price is
    /// non-zero and the tile is not in global view. ItemDiscount is an amount subtracted from the
    /// price: a price of 1500 with a discount of 300 displays 1200 through AddCommaBetweenThousand.
    /// </summary>
    public void SetCostItem(ItemInfo itemInfo, bool isGlobalViewItem = false)
    {
        bool isLockedOrOwned = UnityService<CustomizeManager>.Instance.IsItemLocked(itemInfo.Id) ||  UnityService<CustomizeManager>.Instance.IsItemVIPLocked(itemInfo.Id) || UnityService<CustomizeManager>.Instance.IsItemOwned(itemInfo.Id);
        if (isLockedOrOwned == false && itemInfo.SoftCurrencyPrice != 0 && isGlobalViewItem == false)
        {
            if (itemInfo.ItemDiscount > 0)
            {
                SaleLabel.text = Localization.instance.Get("id_common_sale");
                ItemSaleObject.SetActive(true);
            }
            else
            {
                SaleLabel.text = string.Empty;
                ItemSaleObject.SetActive(false);
            }

            CostLabel.text = (itemInfo.SoftCurrencyPrice - itemInfo.ItemDiscount).AddCommaBetweenThousand();
            ItemCostObject.SetActive(true);
        }
        else
        {
            ItemCostObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a single bonus, taken from the first positive field in the order range, contact,
    /// control, spin, side spin. The fraction is scaled to a percentage, so 0.15 is formatted as
    /// 15. The label stays hidden while the item is new.
    /// </summary>
    public void SetStatBonusText(ItemInfo itemInfo)
    {
        string formattedText = string.Empty;
        if (itemInfo.RangeBonus > 0)
        {
            formattedText = string.Format(Localization.instance.Get("id_customization_range_bonus"), (itemInfo.RangeBonus * 100));
        }
        else if (itemInfo.ContactBonus > 00f)
        {
            formattedText = string.Format(Localization.instance.Get("id_customization_contact_bonus"), (itemInfo.ContactBonus * 100));
        }
        else if (itemInfo.ControlBonus > 0)
        {
            formattedText = string.Format(Localization.instance.Get("id_customization_control_bonus"), (itemInfo.ControlBonus * 100));
        }
        else if (itemInfo.SpinBonus > 0)
        {
            formattedText = string.Format(Localization.instance.Get("id_customization_spin_bonus"), (itemInfo.SpinBonus * 100));
        }
        else if (itemInfo.SideSpinBonus > 0)
        {
            formattedText = string.Format(Localization.instance.Get("id_customization_sidespin_bonus"), (itemInfo.SideSpinBonus * 100));
        }
        
        StatBonusLabel.text = formattedText;

        if (string.IsNullOrEmpty(formattedText) || IsNew)
        {
            StatBonusObject.SetActive(false);
        }
        else
        {
            StatBonusObject.SetActive(true);
        }
    }

    /// <summary>
    /// The image and the loading indicator are toggled as opposites. Both are null-checked, since
    /// OnDestroy clears Image.
    /// </summary>
    public void EnableLoadingItem(bool enable)
    {
        if (Image != null)
        {
            Image.enabled = !enable;
        }
        if (ItemLoadingObject != null)
        {
            ItemLoadingObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Hides the lock, cost, new and loading overlays for a tile that has no item.
    /// </summary>
    public void SetCustomizeItemWithNoInfo()
    {
        if (ItemLockObject != null)
        {
            ItemLockObject.SetActive(false);
        }
        if (ItemCostObject != null)
        {
            ItemCostObject.SetActive(false);
        }
        if (ItemNewObject != null)
        {
            ItemNewObject.SetActive(false);
        }
        if (ItemLoadingObject != null)
        {
            ItemLoadingObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds a path relative to Resources from the profile's gender, not the item's. Example:
    /// male, Top, TextureNameMenu "ShirtA" gives "Customization/Asset/Male/Menu/Tops/ShirtA". A
    /// category not listed adds no folder.
    /// </summary>
    private string GetTextureMenuPath(ItemInfo itemInfo)
    {
        string path =  string.Empty;
        if (UnityService<PersistentManager>.Instance.ProfileCustomization.Gender == GolferGender.Male)
        {
            path = "Customization/Asset/Male/Menu/";
        }
        else
        {
            path = "Customization/Asset/Female/Menu/";
        }

        switch (itemInfo.ItemCategory)
        {
            case ItemCategory.Bottom:
                path += "Bottoms/";
                break;
            case ItemCategory.Shoes:
                path += "Shoes/";
                break;
            case ItemCategory.Top:
                path += "Tops/";
                break;
            case ItemCategory.Head:
                path += "Heads/";
                break;
            case ItemCategory.Glove:
                path += "Gloves/";
                break;
            case ItemCategory.Hat:
                path += "Hats/";
                break;
        }
        
        path += itemInfo.TextureNameMenu;

        return path;
    }

    /// <summary>
    /// Reports the focus to the owning menu. While in the FTUE, it also records the item name in
    /// the FTUE profile.
    /// </summary>
    private void OnItemClicked(GameObject buttonGameObject)
    {
        Owner.SetFocusItem(Info, this);
        if (NFtueManager.Instance.InFtue)
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.GolferItem = Info.ItemName;
        }
        MenuSoundHelper.PlaySelectSFX();
    }
}
