/*
 * Owns the Swrve SDK instance for the game and drives it from Unity callbacks. The SDK, analytics
 * and A/B testing helpers are created lazily, and first access to SDK creates it and calls Init
 * only when the Swrve platform config is loaded. Awake keeps the object across scene loads and
 * touches ABTesting, which triggers that first creation. Update, push callbacks and pause handling
 * are forwarded only once the SDK reports Initialised.
 */
using UnityEngine;

public class SwrveService : MonoBehaviour {
    SwrveSDK _sdk;
    SwrveAnalytics _analytics;
    SwrveABTesting _abTesting;

    // Current SwrveSDK instance
    public SwrveSDK SDK
    {
        get
        {
            // Because _sdk is assigned before InitSDK, if the config is not loaded at this first
            // access the SDK stays uninitialised and this getter does not call Init again.
            if (_sdk == null)
            {
                _sdk = new SwrveSDK();
                InitSDK();
            }
            return _sdk;
        }
    }

    // Swrve Analytics helper
    public SwrveAnalytics Analytics
    {
        get
        {
            if (_analytics == null)
            {
                // Analytics and ABTesting share the one SDK instance obtained through this getter.
                _analytics = new SwrveAnalytics(SDK);
            }
            return _analytics;
        }
    }

    // A/B testing helper
    public SwrveABTesting ABTesting
    {
        get
        {
            if (_abTesting == null)
            {
                _abTesting = new SwrveABTesting(SDK);
            }
            return _abTesting;
        }
    }

    public void Awake()
    {
        // Keeps this component across scene loads, so the SDK and its helpers live for the whole
        // session.
        DontDestroyOnLoad(this);

        // Reading ABTesting builds the helper, which in turn creates and initialises the SDK.
        ABTesting.RefreshSwrveResources();
    }

    void InitSDK()
    {
        if (ConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig>.Instance.IsLoaded())
        {
            _sdk.Init(this, ConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig>.Instance.CurrentPlatformConfig.AppId, 
                ConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig>.Instance.CurrentPlatformConfig.ApiKey, ConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig>.Instance.Config.SdkConfig);  
        }
    }

    public void OnGUI()
    {
        // Unlike the other callbacks, this forwards even when the SDK is not initialised.
        SDK.OnGUI();        
    }

    public void Update()
    {
        if (SDK != null && SDK.Initialised)
        {
            SDK.Update();
        }
    }

    public virtual void OnDeviceRegistered(string registrationId)
    {
        SwrveLog.LogError("Obtained registration id: " + registrationId);

        if (SDK != null && SDK.Initialised)
        {
            SDK.RegistrationIdReceived(registrationId);
        }
    }

    public virtual void OnNotificationReceived(string notificationJson)
    {
        if (SDK != null && SDK.Initialised)
        {
            SDK.NotificationReceived(notificationJson);
        }
    }

    public virtual void OnOpenedFromPushNotification(string notificationJson)
    {
        if (SDK != null && SDK.Initialised)
        {
            SDK.OpenedFromPushNotification(notificationJson);
        }
    }

    public void OnDestroy()
    {
        if (SDK.Initialised)
        {
            SDK.OnSwrveDestroy();
        }
        // Stops any coroutines running on this component, which is passed to the SDK in Init.
        StopAllCoroutines();
    }

    public void OnApplicationQuit()
    {
        if (SDK.Initialised)
        {
            // The session is ended before the SDK is torn down.
            SDK.SessionEnd();
            SDK.OnSwrveDestroy();
        }
    }
    public void OnApplicationPause(bool pause)
    {
        if (SDK != null && SDK.Initialised)
        {
            // Pause and resume are only forwarded when the SDK config enables automatic session
            // management.
            if (ConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig>.Instance.Config.SdkConfig != null 
                && ConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig>.Instance.Config.SdkConfig.AutomaticSessionManagement == true) 
            {
                if (pause) 
                {			
                    SDK.OnSwrvePause();
                } 
                else 
                {
                    SDK.OnSwrveResume ();
                    // On resume, A/B testing resources are fetched again after the SDK resumes.
                    ABTesting.RefreshSwrveResources();
                }
            }
        }
    }
}
