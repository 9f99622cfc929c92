// Stand-in for the Swrve SDK (SwrveSDK, Swrve.SwrveConfig, IapRewards, SwrveLog): events sent are written to the console log, nothing is sent; there are no remote resources and no in-app messages.
using System;
using System.Collections.Generic;
using Swrve.ResourceManager;
using UnityEngine;

namespace Swrve
{
    /// <summary>
    /// SDK options, kept in the game's Swrve config asset.
    /// </summary>
    [Serializable]
    public class SwrveConfig
    {
        /// <summary>The store the app is published on.</summary>
        public string AppStore = "google";
        /// <summary>Whether sessions follow the app's pause and resume.</summary>
        public bool AutomaticSessionManagement = true;
    }
}

/// <summary>
/// The SDK's log switch and error log.
/// </summary>
public static class SwrveLog
{
    /// <summary>
    /// Whether the SDK logs verbosely.
    /// </summary>
    public static bool Verbose;

    /// <summary>
    /// Writes an error to the log.
    /// </summary>
    public static void LogError(string message)
    {
        Debug.LogError("[Swrve] " + message);
    }
}

/// <summary>
/// The items a purchase rewards.
/// </summary>
public class IapRewards
{
    private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

    /// <summary>
    /// Adds an item reward.
    /// </summary>
    public void AddItem(string resourceName, long quantity)
    {
        _items[resourceName] = quantity;
    }

    internal Dictionary<string, object> Items
    {
        get { return _items; }
    }
}

/// <summary>
/// The Swrve SDK. After Init it is initialised and each event is written to the console log as
/// "[Swrve] kind {payload}"; nothing is sent. It has no user resources and shows no messages.
/// </summary>
public class SwrveSDK
{
    /// <summary>
    /// Fired when new user resources arrive: never here.
    /// </summary>
    public event Action ResourcesUpdatedCallback;

    /// <summary>
    /// Whether Init has run.
    /// </summary>
    public bool Initialised { get; private set; }

    /// <summary>
    /// The user resources: none.
    /// </summary>
    public SwrveResourceManager ResourceManager { get; private set; }

    /// <summary>
    /// Makes an SDK that is not initialised yet.
    /// </summary>
    public SwrveSDK()
    {
        ResourceManager = new SwrveResourceManager();
    }

    /// <summary>
    /// Starts the SDK for the app and begins a session.
    /// </summary>
    public void Init(MonoBehaviour container, int appId, string apiKey, Swrve.SwrveConfig config)
    {
        Initialised = true;
        Log("session_start", new Dictionary<string, object>() { { "app_id", appId } });
    }

    /// <summary>
    /// Sends a named event with its payload.
    /// </summary>
    public void NamedEvent(string name, Dictionary<string, string> payload)
    {
        Log("event " + name, payload ?? new Dictionary<string, string>());
    }

    /// <summary>
    /// Sends a purchase made with in-game currency.
    /// </summary>
    public void Purchase(string item, string currency, int cost, int quantity)
    {
        Log("purchase", new Dictionary<string, object>()
        {
            { "item", item }, { "currency", currency }, { "cost", cost }, { "quantity", quantity }
        });
    }

    /// <summary>
    /// Sends a Google Play in-app purchase with its rewards.
    /// </summary>
    public void IapGooglePlay(string productId, float productPrice, string currency, IapRewards rewards, string purchaseData, string dataSignature)
    {
        Log("iap", new Dictionary<string, object>()
        {
            { "product_id", productId }, { "cost", productPrice }, { "local_currency", currency },
            { "rewards", rewards != null ? rewards.Items : null }, { "app_store", "google" }
        });
    }

    /// <summary>
    /// Sends user attributes.
    /// </summary>
    public void UserUpdate(Dictionary<string, string> attributes)
    {
        Log("user", attributes ?? new Dictionary<string, string>());
    }

    /// <summary>
    /// Ends the session.
    /// </summary>
    public void SessionEnd()
    {
        Log("session_end", new Dictionary<string, object>());
    }

    /// <summary>
    /// Would fetch user resources and message campaigns; there are none.
    /// </summary>
    public void RefreshUserResourcesAndCampaigns()
    {
    }

    /// <summary>
    /// Per-frame work: nothing queued here.
    /// </summary>
    public void Update()
    {
    }

    /// <summary>
    /// Would draw the shown message; none is shown.
    /// </summary>
    public void OnGUI()
    {
    }

    /// <summary>
    /// The app went to the background.
    /// </summary>
    public void OnSwrvePause()
    {
    }

    /// <summary>
    /// The app came back.
    /// </summary>
    public void OnSwrveResume()
    {
    }

    /// <summary>
    /// The SDK's owner is destroyed.
    /// </summary>
    public void OnSwrveDestroy()
    {
    }

    /// <summary>
    /// The push registration id arrived; no push campaigns here.
    /// </summary>
    public void RegistrationIdReceived(string registrationId)
    {
    }

    /// <summary>
    /// A push notification arrived; no push campaigns here.
    /// </summary>
    public void NotificationReceived(string notificationJson)
    {
    }

    /// <summary>
    /// The app was opened from a push notification; no push campaigns here.
    /// </summary>
    public void OpenedFromPushNotification(string notificationJson)
    {
    }

    private static void Log(string kind, object payload)
    {
        Debug.Log("[Swrve] " + kind + " " + MiniJSON.Json.Serialize(payload));
    }
}
