// Stand-in for Stan's Assets Android Native (GoogleCloudMessageService, GooglePlusAPI): no push registration unless a test gives the registration id, and no Google+ account on this machine.
/// <summary>
/// Google Cloud Messaging. There is no push service here, so nothing registers.
/// </summary>
public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
    /// <summary>
    /// The device's registration id: null, since nothing registers, unless a test sets one.
    /// </summary>
    public string registrationId { get; set; }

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
