using System;
using System.Collections.Generic;

/// <summary>
/// The store catalog: the IAP packs of the config that the menus sell and those that Swrve
/// campaigns sell, each under its product id and the ids of its discounts. A bought pack is
/// dispatched as a message named by its Callback, and the catalog delivers it.
/// </summary>
public partial class PurchaseCatalog
{
    #region Members
    private const string kSoftCurrencyCallback = "OnSoftCurrencyPackPurchased";
    private const string kPowerUpCallback = "OnPowerUpPackPurchased";
    private const string kUnlockableCallback = "OnUnlockablePackPurchased";

    private static PurchaseCatalog _instance;

    private Dictionary<string, PurchaseCatalogProduct> _menuCatalog = new Dictionary<string, PurchaseCatalogProduct>();
    private Dictionary<string, PurchaseCatalogProduct> _swrveCatalog = new Dictionary<string, PurchaseCatalogProduct>();
    #endregion

    #region Properties
    /// <summary>The catalog, created on first use.</summary>
    public static PurchaseCatalog Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PurchaseCatalog();
            }
            return _instance;
        }
    }

    /// <summary>Fired when the VIP membership was delivered.</summary>
    public event Action OnVipPurchased;
    #endregion

    #region Interface
    /// <summary>
    /// Builds the catalog from the IAP packs of the config, with the discounts they have now.
    /// </summary>
    public void InitProductCatalog()
    {
        _menuCatalog.Clear();
        _swrveCatalog.Clear();

        IAPDataConfig config = ConfigPattern<IAPDataConfig, IAPData>.Instance;
        if (config.IAPDataList == null)
        {
            return;
        }

        foreach (PackData pack in config.IAPDataList)
        {
            PurchaseCatalogProduct product = new PurchaseCatalogProduct(GetCallback(pack.Type), pack);
            if (pack.IsUseInMenu)
            {
                AddProduct(_menuCatalog, product);
            }
            if (pack.IsUseInSwrve)
            {
                AddProduct(_swrveCatalog, product);
            }
        }

        RegisterDeliveries();
    }

    /// <summary>
    /// The pack sold in the menus under this product id, or null.
    /// </summary>
    public PurchaseCatalogProduct GetMenuCatalogProduct(string productId)
    {
        return Find(_menuCatalog, productId);
    }

    /// <summary>
    /// The pack sold by Swrve campaigns under this product id, or null.
    /// </summary>
    public PurchaseCatalogProduct GetSwrveCatalogProduct(string productId)
    {
        return Find(_swrveCatalog, productId);
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Listens to the delivery messages of the packs (PurchaseCatalogDelivery.cs).
    /// </summary>
    partial void RegisterDeliveries();

    private static string GetCallback(PurchaseProductType type)
    {
        switch (type)
        {
            case PurchaseProductType.SoftCurrency: return kSoftCurrencyCallback;
            case PurchaseProductType.PowerUp: return kPowerUpCallback;
            case PurchaseProductType.Unlockable: return kUnlockableCallback;
            default: return string.Empty;
        }
    }

    private static void AddProduct(Dictionary<string, PurchaseCatalogProduct> catalog, PurchaseCatalogProduct product)
    {
        catalog[product.Argument.Id] = product;
        if (product.Argument.DiscountItems != null)
        {
            foreach (PackData.DiscountDetail discount in product.Argument.DiscountItems)
            {
                if (discount.Active && !string.IsNullOrEmpty(discount.Id))
                {
                    catalog[discount.Id] = product;
                }
            }
        }
    }

    private static PurchaseCatalogProduct Find(Dictionary<string, PurchaseCatalogProduct> catalog, string productId)
    {
        PurchaseCatalogProduct product;
        if (productId == null || !catalog.TryGetValue(productId, out product))
        {
            return null;
        }
        return product;
    }

    private void RaiseVipPurchased()
    {
        if (OnVipPurchased != null)
        {
            OnVipPurchased();
        }
    }
    #endregion
}
