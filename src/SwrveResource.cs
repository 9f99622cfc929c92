/*
 * Defines the contract that ApplySwrveResourcesToGame drives: Reset, then ParseFromSwrveResource
 * for each matching Swrve resource, then ApplyToGame. It also holds the IAP implementation.
 * SwrveIapResource collects discounts per product id. On apply it replaces the discounts in
 * IAPDataConfig with them, then rebuilds the purchase catalog and queries the store again.
 */
using System.Collections.Generic;
using Swrve;
using Swrve.ResourceManager;

public abstract class SwrveBaseResource
{
    public abstract string ResourceClass
    {
        get;
    }

    public abstract void Reset();

    public abstract void ParseFromSwrveResource(SwrveResource res);

    public abstract void ApplyToGame();

    public virtual bool IsReady()
    {
        return true;
    }

    public virtual bool IsBelongToResourceClass(string resourceClass)
    {
        // Matching is an exact, case-sensitive string compare, and a null ResourceClass matches
        // nothing.
        return ResourceClass != null && ResourceClass.Equals(resourceClass);
    }
}

public class SwrveIapResource : SwrveBaseResource
{
    private Dictionary<string,PackData.DiscountDetail> _discountItems = new Dictionary<string,PackData.DiscountDetail>();

    public override string ResourceClass
    {
        get { return "iap";}
    }

    /// <summary>
    /// Waiting until the IAP data has loaded lets ApplyToGame find the packs it looks up.
    /// </summary>
    public override bool IsReady()
    {
        return IAPDataConfig.Instance.IsLoaded();
    }

    public override void Reset()
    {
        if(_discountItems == null)
        {
            _discountItems = new Dictionary<string, PackData.DiscountDetail>();
        }

        _discountItems.Clear();
    }

    public override void ParseFromSwrveResource(SwrveResource res)
    {
        string productId;
        // The Google Play id is preferred and the resource uid is the fallback; a resource with
        // neither is ignored.
        res.TryGetAttribute<string>("google_play_id", null, out productId);
        if (string.IsNullOrEmpty(productId))
        {
            productId = res.GetUid();
        }
        if (string.IsNullOrEmpty(productId))
        {
            return;
        }

        var discount = new PackData.DiscountDetail();
        res.TryGetAttribute<string>("discount_id", null, out discount._id);
        res.TryGetAttribute<string>("google_play_discount_id", null, out discount.GooglePlayOverrideId);
        res.TryGetAttribute<int>("discount_rate", 0, out discount.DiscountRate);
        res.TryGetAttribute<int>("bonus_soft_currency", 0, out discount.BonusSoftCurrency);
        // A discount needs an id with a positive rate, or a positive soft-currency bonus. For
        // example, rate 20 with no id and bonus 0 is dropped, while bonus 50 passes on its own.
        if (!IsDiscountValid(discount))
        {
            return;
        }

        // The first valid resource for a product wins, and later ones with the same id are ignored
        // until the next Reset.
        if (_discountItems.ContainsKey(productId))
        {
            return;
        }

        discount.Active = true;
        _discountItems.Add(productId, discount);
    }

    bool IsDiscountValid(PackData.DiscountDetail discount)
    {
        return discount != null && 
            (
                    (!string.IsNullOrEmpty(discount.Id) && discount.DiscountRate > 0) 
                    || 
                    (discount.BonusSoftCurrency > 0)
             );
    }

    public override void ApplyToGame()
    {
        if (_discountItems == null)
        {
            return;
        }

        // Clearing first means that products absent from this update lose any earlier discount.
        IAPDataConfig.Instance.ResetAllDiscountItems();

        foreach (var item in _discountItems)
        {
            PackData packItem = IAPDataConfig.Instance.GetItem(item.Key);
            if (packItem == null)
            {
                // Product ids unknown to IAPDataConfig are skipped.
                continue;
            }

            IAPDataConfig.Instance.AddDiscountItem(packItem, item.Value);
        }

        PurchaseCatalog.Instance.InitProductCatalog();
        ProductList.Instance.RetrieveAllProductsFromStore(ProductList.ProgressFeedback.None, ProductList.ErrorFeedback.Silent, null, null);
    }
}
