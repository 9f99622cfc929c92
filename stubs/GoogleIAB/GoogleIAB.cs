// Stand-in for Prime31 Google In-App Billing (GoogleIAB, GoogleIABManager, GooglePurchase): nobody pays, so purchases end as cancelled and nothing is owned, unless a test calls GoogleIAB.TestOnlyApprovePurchases(true).
using System;
using System.Collections.Generic;

/// <summary>
/// A purchase made in the store.
/// </summary>
public class GooglePurchase
{
    /// <summary>The product bought.</summary>
    public string productId;
    /// <summary>The store's order id.</summary>
    public string orderId;
    /// <summary>The purchase as the store sent it (JSON).</summary>
    public string originalJson;
    /// <summary>The store's signature of originalJson.</summary>
    public string signature;
    /// <summary>When it was bought (milliseconds since 1970).</summary>
    public long purchaseTime;
}

/// <summary>
/// The events the store answers with.
/// </summary>
public static class GoogleIABManager
{
    /// <summary>Fired when a purchase went through.</summary>
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    /// <summary>Fired with an error message and a response code when a purchase did not go through.</summary>
    public static event Action<string, int> purchaseFailedEvent;
    /// <summary>Fired when an owned product was consumed.</summary>
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    /// <summary>Fired with an error message when a product could not be consumed.</summary>
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void PurchaseSucceeded(GooglePurchase purchase)
    {
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(purchase);
        }
    }

    internal static void PurchaseFailed(string error, int response)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(error, response);
        }
    }

    internal static void ConsumeSucceeded(GooglePurchase purchase)
    {
        if (consumePurchaseSucceededEvent != null)
        {
            consumePurchaseSucceededEvent(purchase);
        }
    }

    internal static void ConsumeFailed(string error)
    {
        if (consumePurchaseFailedEvent != null)
        {
            consumePurchaseFailedEvent(error);
        }
    }
}

/// <summary>
/// The billing service. No payment is ever made here: a purchase ends in purchaseFailedEvent with
/// "User canceled" and nothing is owned. Only a test may turn on approval, through TestOnlyApprovePurchases.
/// </summary>
public static class GoogleIAB
{
    private const int kResponseUserCanceled = 1;
    private const int kResponseItemNotOwned = 8;

    private static bool _approvePurchases;
    private static int _orderCount;
    private static readonly Dictionary<string, GooglePurchase> _owned = new Dictionary<string, GooglePurchase>();

    /// <summary>
    /// FOR TESTS ONLY: when true, the next purchases succeed (purchaseSucceededEvent with a
    /// GooglePurchase) and the product is owned until consumed; false returns to unpaid.
    /// </summary>
    public static void TestOnlyApprovePurchases(bool approve)
    {
        _approvePurchases = approve;
        if (!approve)
        {
            _owned.Clear();
        }
    }

    /// <summary>
    /// Buys a product: answers purchaseFailedEvent ("User canceled"), or purchaseSucceededEvent
    /// when a test has approved purchases.
    /// </summary>
    public static void purchaseProduct(string sku)
    {
        if (!_approvePurchases)
        {
            GoogleIABManager.PurchaseFailed("User canceled. (response: " + kResponseUserCanceled + ":User Canceled)", kResponseUserCanceled);
            return;
        }

        _orderCount++;
        GooglePurchase purchase = new GooglePurchase();
        purchase.productId = sku;
        purchase.orderId = "TEST." + _orderCount;
        purchase.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        purchase.originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object>()
        {
            { "orderId", purchase.orderId },
            { "productId", purchase.productId },
            { "purchaseTime", purchase.purchaseTime },
            { "purchaseState", 0 }
        });
        purchase.signature = string.Empty;
        _owned[sku] = purchase;
        GoogleIABManager.PurchaseSucceeded(purchase);
    }

    /// <summary>
    /// Consumes an owned product so it can be bought again: consumePurchaseSucceededEvent when it
    /// is owned, consumePurchaseFailedEvent otherwise.
    /// </summary>
    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase;
        if (!_owned.TryGetValue(sku, out purchase))
        {
            GoogleIABManager.ConsumeFailed("Item not owned. (response: " + kResponseItemNotOwned + ":Item not owned)");
            return;
        }

        _owned.Remove(sku);
        GoogleIABManager.ConsumeSucceeded(purchase);
    }
}
