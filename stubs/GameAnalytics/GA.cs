// Stand-in for the GameAnalytics SDK (GA, GA_Submit, GA_ServerFieldTypes, GA_Queue, GameAnalyticsSDK.Setup.Settings): queued events are written to the console log, nothing is sent.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK.Setup
{
    /// <summary>
    /// The game's keys for the analytics service.
    /// </summary>
    public class Settings
    {
        /// <summary>The game key.</summary>
        public string GameKey = string.Empty;
        /// <summary>The secret key.</summary>
        public string SecretKey = string.Empty;
        /// <summary>The API key.</summary>
        public string ApiKey = string.Empty;
    }
}

/// <summary>
/// Entry point of the SDK: its settings and its API.
/// </summary>
public static class GA
{
    /// <summary>
    /// The settings in use.
    /// </summary>
    public static readonly GameAnalyticsSDK.Setup.Settings SettingsGA = new GameAnalyticsSDK.Setup.Settings();

    /// <summary>
    /// The SDK's API.
    /// </summary>
    public static readonly GA_API API = new GA_API();
}

/// <summary>
/// The SDK's API parts.
/// </summary>
public class GA_API
{
    /// <summary>
    /// The part that submits events.
    /// </summary>
    public readonly GA_Submit Submit = new GA_Submit();
}

/// <summary>
/// Submits events to the service; here it only keeps the keys.
/// </summary>
public class GA_Submit
{
    /// <summary>
    /// The category of a submitted event.
    /// </summary>
    public enum CategoryType
    {
        CustomEvent,
        Purchase
    }

    private string _gameKey;
    private string _secretKey;

    /// <summary>
    /// Sets the keys events are submitted with.
    /// </summary>
    public void SetupKeys(string gameKey, string secretKey)
    {
        _gameKey = gameKey;
        _secretKey = secretKey;
    }
}

/// <summary>
/// The service's field names.
/// </summary>
public static class GA_ServerFieldTypes
{
    /// <summary>
    /// The fields of an event.
    /// </summary>
    public enum FieldType
    {
        EventId,
        DeviceType,
        DeviceOsVersion,
        GameBuild,
        GpsCity,
        GpsLongitude,
        TransactionRealCurrencyAmount,
        TransactionItemId,
        TransactionNumItems,
        StoreData1,
        StoreData2
    }

    /// <summary>
    /// The name each field has on the service.
    /// </summary>
    public static readonly Dictionary<FieldType, string> Fields = new Dictionary<FieldType, string>()
    {
        { FieldType.EventId, "event_id" },
        { FieldType.DeviceType, "device" },
        { FieldType.DeviceOsVersion, "os_version" },
        { FieldType.GameBuild, "build" },
        { FieldType.GpsCity, "city" },
        { FieldType.GpsLongitude, "longitude" },
        { FieldType.TransactionRealCurrencyAmount, "amount" },
        { FieldType.TransactionItemId, "item_id" },
        { FieldType.TransactionNumItems, "num_items" },
        { FieldType.StoreData1, "store_data1" },
        { FieldType.StoreData2, "store_data2" },
    };
}

/// <summary>
/// The queue of events waiting to be sent. Each added event is written to the console log.
/// </summary>
public static class GA_Queue
{
    /// <summary>
    /// Queues an event: writes "[GameAnalytics] category {fields}" to the log.
    /// </summary>
    public static void AddItem(Hashtable item, GA_Submit.CategoryType type, bool stack)
    {
        Debug.Log("[GameAnalytics] " + type + " " + MiniJSON.Json.Serialize(item));
    }
}
