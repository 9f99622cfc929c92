// Stand-in for Stan's Assets Android Native (GoogleCloudMessageService, GooglePlusAPI): no push registration and no Google+ account on this machine.
/// <summary>
/// Google Cloud Messaging. There is no push service here, so nothing registers.
/// </summary>
public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
    /// <summary>
    /// Would register the device for push notifications; nothing is registered here.
    /// </summary>
    public void InitPushNotifications()
    {
    }
}

/// <summary>
/// Google+ sign-in.
/// </summary>
public class GooglePlusAPI : SA_Singleton<GooglePlusAPI>
{
    /// <summary>
    /// Forgets the default account; there is none.
    /// </summary>
    public void ClearDefaultAccount()
    {
    }
}
