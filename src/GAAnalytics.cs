/*
 * Turns game events into GameAnalytics queue items. Each public log method returns early unless
 * GAPlatformConfig reports its config loaded, then passes a category, an event id and optional
 * params to AddToGAQueue. That method builds a Hashtable keyed by GA server field names and hands
 * it to GA_Queue. Known param keys are renamed through Params2FieldTypeTable and unknown keys are
 * kept as given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK.Setup;
using Swrve;
using Swrve.ResourceManager;

/// <summary>
/// Game analytics, analytics class for Game analytic .
/// </summary>
public class GAAnalytics : IAnalyticsEvent {

	#region implement Analytics interface

	/// <summary>
	/// Maps the game's param keys to GA server field types. For example, "price" is sent under the
	/// TransactionRealCurrencyAmount field name, while a key not listed here, such as "level", is
	/// sent as "level".
	/// </summary>
	static Dictionary<string, GA_ServerFieldTypes.FieldType> Params2FieldTypeTable = new Dictionary<string, GA_ServerFieldTypes.FieldType>(){
		{"device_type", GA_ServerFieldTypes.FieldType.DeviceType},
		{"OS_version", GA_ServerFieldTypes.FieldType.DeviceOsVersion},
		{"game_version", GA_ServerFieldTypes.FieldType.GameBuild},
		{"city", GA_ServerFieldTypes.FieldType.GpsCity},
		{"gps",  GA_ServerFieldTypes.FieldType.GpsLongitude},
		{"price", GA_ServerFieldTypes.FieldType.TransactionRealCurrencyAmount},
		{"product_id", GA_ServerFieldTypes.FieldType.TransactionItemId},
		{"quantity", GA_ServerFieldTypes.FieldType.TransactionNumItems},
		{"store_data1", GA_ServerFieldTypes.FieldType.StoreData1},
		{"store_data2", GA_ServerFieldTypes.FieldType.StoreData2},
    };

    public bool CanSendAnalytics()
    {
        return GAPlatformConfig.Instance.IsLoaded();
    }

    public void LogEvent(string eventId)
	{
        if (!CanSendAnalytics())
        {
            return;
        }

        AddToGAQueue(GA_Submit.CategoryType.CustomEvent, eventId, null);
	}

	public void LogEventWithParams(string eventId, Dictionary<string, string> eventParams)
	{
        if (!CanSendAnalytics())
        {
            return;
        }

        AddToGAQueue(GA_Submit.CategoryType.CustomEvent, eventId, eventParams);
	}
    public void LogPurchaseEvent(Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
        {
            return;
        }

        // Purchase and IAP events share the Purchase category and differ only in their event id.
        AddToGAQueue(GA_Submit.CategoryType.Purchase, "Purchase", eventParams);
    }

    public void LogIAPEvent(Dictionary<string, string> eventParams)
    {
        if (!CanSendAnalytics())
        {
            return;
        }

        AddToGAQueue(GA_Submit.CategoryType.Purchase, "IAP", eventParams);
    }

    #endregion
    
    private void AddToGAQueue(GA_Submit.CategoryType categoryType, string eventId, Dictionary<string, string> eventParams)
    {
        var item = new Hashtable();
        // The event id always goes in first under the EventId field name, so no param may map to
        // that same name.
        item.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.EventId], eventId);
        if (eventParams != null)
        {
            foreach (var kvp in eventParams)
            {
                var key = kvp.Key; 
                if (Params2FieldTypeTable.ContainsKey(key))
                {
                    key = GA_ServerFieldTypes.Fields[Params2FieldTypeTable[key]];
                }
                // Hashtable.Add throws ArgumentException on a repeated key, so keys must stay
                // distinct after renaming.
                item.Add(key, kvp.Value);
            }
        }

        GA_Queue.AddItem(item, categoryType, false);
    }
}
