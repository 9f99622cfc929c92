/*
 * Adapts the game's analytics interfaces to the Swrve SDK. Every log method first checks
 * CanSendAnalytics and returns silently unless the SDK exists, is initialised, and the Swrve
 * platform config is loaded. Otherwise it forwards events, purchases, IAPs and user attributes to
 * the matching SDK call.
 */
using System.Collections.Generic;

public class SwrveAnalytics : IAnalyticsAttribute, IAnalyticsEvent
{
    SwrveSDK _sdk;

    public SwrveAnalytics(SwrveSDK sdk)
    {
        _sdk = sdk;
    }

    public bool CanSendAnalytics()
    {
        // Events logged before all three conditions hold are discarded, not queued.
        return _sdk != null && _sdk.Initialised && ConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig>.Instance.IsLoaded();
    }

	// IAnalyticsEvent interface
    public void LogEvent(string eventId)
    {
        if (!CanSendAnalytics())
        {
            return;
        }

        _sdk.NamedEvent(eventId, null);
    }

	public void LogEventWithParams(string eventId, Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
        {
            return;
        }

        _sdk.NamedEvent(eventId, eventParams);
    }

    public void LogPurchaseEvent(Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
        {
            return;
        }

        // The dictionary must hold product_id, currency, price and quantity; a missing key makes
        // the indexer throw KeyNotFoundException.
        string productId = eventParams["product_id"];
        string currency = eventParams["currency"];
        // Price goes to Purchase as an int here, while LogIAPEvent parses it as a float.
        int price = eventParams["price"].ToInt();
        int quantity = eventParams["quantity"].ToInt();

        _sdk.Purchase(productId, currency, price, quantity);
    }

    public void LogIAPEvent(Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
        {
            return;
        }

        string productId = eventParams["product_id"];
        string currency = eventParams["currency"];
        float price = eventParams["price"].ToFloat();
        int quantity = eventParams["quantity"].ToInt();
        // Also needs store_data1 and store_data2, which are passed unchanged to the SDK.
        string storeData1 = eventParams["store_data1"];
        string storeData2 = eventParams["store_data2"];
        // The reward list holds a single item: the product id with the purchased quantity.
        IapRewards rewards = new IapRewards();
        rewards.AddItem(productId, quantity);
        _sdk.IapGooglePlay(productId, price, currency, rewards, storeData1, storeData2);
    }

	// IAnalyticsAttribute interface
	public void LogAttributes(Dictionary<string, string> attributes)
    {
        if (!CanSendAnalytics())
        {
            return;
        }
      
        _sdk.UserUpdate(attributes);
    }
}
