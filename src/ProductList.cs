using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store's products, as the game sells them: one per IAP pack of the config and per pack
/// discount, with the purchases the store answered with. The list is retrieved once per reset.
/// </summary>
public class ProductList
{
    #region Types
    /// <summary>
    /// Whether the retrieval shows its progress.
    /// </summary>
    public enum ProgressFeedback
    {
        None
    }

    /// <summary>
    /// Whether a failed retrieval is reported to the player or only to the log.
    /// </summary>
    public enum ErrorFeedback
    {
        Silent,
        Verbose
    }
    #endregion

    #region Members
    private static ProductList _instance;

    private Dictionary<string, StoreProduct> _products = new Dictionary<string, StoreProduct>();
    private List<GooglePurchase> _purchases = new List<GooglePurchase>();
    private bool _inProgress;
    private bool _productListReceived;
    #endregion

    #region Properties
    /// <summary>The product list, created on first use.</summary>
    public static ProductList Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ProductList();
            }
            return _instance;
        }
    }

    /// <summary>Fired when a retrieval ends with the list.</summary>
    public event Action OnCompleted;
    /// <summary>Fired when a retrieval ends without the list.</summary>
    public event Action OnCancelled;

    /// <summary>The purchases the store answered with since the reset.</summary>
    public List<GooglePurchase> Purchases
    {
        get { return _purchases; }
    }

    /// <summary>True while a retrieval runs.</summary>
    public bool InProgress
    {
        get { return _inProgress; }
    }

    /// <summary>True once the list was retrieved.</summary>
    public bool ProductListReceived
    {
        get { return _productListReceived; }
    }

    /// <summary>True while the list is still to be retrieved.</summary>
    public bool NeedToUpdateProductList
    {
        get { return !_productListReceived; }
    }

    /// <summary>True: Google billing is the store of this build.</summary>
    public bool IsGoogleBillingSupported
    {
        get { return true; }
    }
    #endregion

    #region Interface
    /// <summary>
    /// Forgets the list and the purchases, so the next retrieval starts again.
    /// </summary>
    public void Reset()
    {
        _products.Clear();
        _purchases.Clear();
        _inProgress = false;
        _productListReceived = false;
    }

    /// <summary>
    /// The product with this id, or null when the store has none.
    /// </summary>
    public StoreProduct GetStoreProduct(string productId)
    {
        StoreProduct product;
        if (productId == null || !_products.TryGetValue(productId, out product))
        {
            return null;
        }
        return product;
    }

    /// <summary>
    /// Retrieves the list silently.
    /// </summary>
    public void RetrieveAllProductsFromStore()
    {
        RetrieveAllProductsFromStore(ProgressFeedback.None, ErrorFeedback.Silent, null, null);
    }

    /// <summary>
    /// Retrieves the products of the IAP packs; onCompleted (and OnCompleted) when the packs are
    /// known, onCancelled (and OnCancelled) when the IAP config is not loaded.
    /// </summary>
    public void RetrieveAllProductsFromStore(ProgressFeedback progressFeedback, ErrorFeedback errorFeedback, Action onCancelled, Action onCompleted)
    {
        _inProgress = true;

        IAPDataConfig config = ConfigPattern<IAPDataConfig, IAPData>.Instance;
        if (!config.IsLoaded() || config.IAPDataList == null)
        {
            _inProgress = false;
            if (errorFeedback == ErrorFeedback.Verbose)
            {
                Debug.LogWarning("ProductList: the store's products could not be retrieved.");
            }
            if (onCancelled != null)
            {
                onCancelled();
            }
            if (OnCancelled != null)
            {
                OnCancelled();
            }
            return;
        }

        _products.Clear();
        foreach (PackData pack in config.IAPDataList)
        {
            AddProduct(pack.Id, pack);
            if (pack.DiscountItems != null)
            {
                foreach (PackData.DiscountDetail discount in pack.DiscountItems)
                {
                    if (!string.IsNullOrEmpty(discount.Id))
                    {
                        AddProduct(discount.Id, pack);
                    }
                }
            }
        }

        _inProgress = false;
        _productListReceived = true;
        if (onCompleted != null)
        {
            onCompleted();
        }
        if (OnCompleted != null)
        {
            OnCompleted();
        }
    }
    #endregion

    #region Helpers
    private void AddProduct(string productId, PackData pack)
    {
        StoreProduct product = new StoreProduct();
        product.ProductIdentifier = productId;
        product.Title = pack.Description;
        product.CurrencyCode = string.Empty;
        product.FormattedPrice = string.Empty;
        product.IsConsumable = pack.IsConsumable;
        _products[productId] = product;
    }
    #endregion
}
