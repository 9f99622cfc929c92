#region

using UnityEngine;

#endregion

/// <summary>
///     Bootstrap Script. The GameFlowContextService is instantiated when this component is initialized.
///     This should be the first component that's injected in the application as it also handles
///     the persistent services.
/// </summary>
public class ContextSystemObject : BootstrapObject
{
    /// <summary>
    /// The order matters. Fader and the data and flow services are created before notifications,
    /// platform services and login, which need them.
    /// </summary>
    private void Awake()
    {
        UnityService<ScreenSleepManager>.Instance.DisableScreenSleep();
        Logger.DeleteLogFile();

        Fader.Instantiate();

        UnityService<ArtQualityControl>.Instance.OnGameStart();
        UnityService<TransientDataManager>.Instantiate();
        UnityService<GameFlowService>.Instantiate();
        UnityService<MarketingServices>.Instantiate();
        UnityService<DeepLinkListener>.Instantiate();
        UnityService<AssetDownloader>.Instantiate();
        UnityService<LevelDownloader>.Instantiate();
        UnityService<CustomizeManager>.Instantiate();
        UnityService<FeedbackManager>.Instantiate();
        UnityService<AchievementEventManager>.Instantiate();
        UnityService<ContextProgression>.Instantiate();
        UnityService<BonusJobsManager>.Instantiate();
        UnityService<NFtueManager>.Instantiate();

        UnityService<NotificationManager>.Instance.Init();

        // Keeps this bootstrap object alive across the non-additive scene loads done by the
        // contexts.
        DontDestroyOnLoad(this);

        GamePlatformServicesManager.Instance.Create();
        LogInManager.Instance.Init();
    }
}
