using ChartboostSDK;
using UnityEngine;
using UnityEngine;

/// <summary>
/// This class will be active only if all the prerequisites are available in the client (briefly after first hole finished)
/// </summary>
public class ChartboostManager : UnityService<ChartboostManager>
{
    /// <summary>
    /// Default location, presumably for debug use.
    /// </summary>
    public static readonly CBLocation DebugLocation = CBLocation.Default;
    public static readonly CBLocation MapMenuLocation = CBLocation.locationFromName("MapMenu");

    /// <summary>
    /// Guards against subscribing twice, which would make each handler fire twice per event.
    /// </summary>
    bool _isChartboostCallbackInitilaize;
    bool _isDisplay = false;
    float _currentTime = 0;


    public void InitialSetup()
    {
        // The same show and dismiss handlers serve interstitials, More Apps and rewarded video.
        if (!_isChartboostCallbackInitilaize)
        {
            Chartboost.didDisplayInterstitial += OnImpressionShowned;
            Chartboost.didDismissInterstitial += OnImpressionDismissed;
            Chartboost.didFailToLoadInterstitial += DidFailToLoadInterstitial;

            Chartboost.didDisplayMoreApps += OnImpressionShowned;
            Chartboost.didDismissMoreApps += OnImpressionDismissed;
            Chartboost.didFailToLoadMoreApps += DidFailToLoadMoreApps;

            Chartboost.didDisplayRewardedVideo += OnImpressionShowned;
            Chartboost.didDismissRewardedVideo += OnImpressionDismissed;
            Chartboost.didFailToLoadRewardedVideo += DidFailToLoadRewardedVideo;

            _isChartboostCallbackInitilaize = true;
        }

    }


    public override void OnApplicationQuit()
    {
        // Unsubscribes only if InitialSetup subscribed.
        if (_isChartboostCallbackInitilaize)
        {
            Chartboost.didDisplayInterstitial -= OnImpressionShowned;
            Chartboost.didDismissInterstitial -= OnImpressionDismissed;
            Chartboost.didFailToLoadInterstitial -= DidFailToLoadInterstitial;

            Chartboost.didDisplayMoreApps -= OnImpressionShowned;
            Chartboost.didDismissMoreApps -= OnImpressionDismissed;
            Chartboost.didFailToLoadMoreApps -= DidFailToLoadMoreApps;

            Chartboost.didDisplayRewardedVideo -= OnImpressionShowned;
            Chartboost.didDismissRewardedVideo -= OnImpressionDismissed;
            Chartboost.didFailToLoadRewardedVideo -= DidFailToLoadRewardedVideo; ;
        }
    }

    #region Base

    /// <summary>
    /// Should we show Ads to this player
    /// </summary>
    /// <returns></returns>
    bool ShouldShowImpression(CBLocation location)
    {
       // The location is not checked; eligibility depends only on the profile.
       if (!UnityService<PersistentManager>.Instance.ProfileFtue.IsFinishHole3Completed) 
       { 
           return false;
       }

        // VIP members never see ads.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
        {
            return false;
        }

        return true;
    }

    public bool IsImpressionVisible()
    {
        return Chartboost.isImpressionVisible();
    }
    #endregion

    #region Interstitial
    /// <summary>
    /// Shows an Interstitial If this is a legal user.
    /// </summary>
    /// <param name="location">A parameter for the type of interstitial that will be displayed</param>
    /// <returns></returns>
    public bool ShowInterstitial(CBLocation location)
    {
        if (!ShouldShowImpression(location))
        {
            return false;
        }

        // Returning true means only that the request was made; a load failure arrives later
        // through DidFailToLoadInterstitial.
        Chartboost.showInterstitial(location);

        return true;
    }

    private void DidFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {

    }

    #endregion

    #region MoreApps
    /// <summary>
    /// Shows an MoreApps screen (if possible) If this is a legal user.
    /// </summary>
    /// <param name="location">A parameter for the type of interstitial that will be displayed</param>
    public void ShowMoreApps(CBLocation location)
    {
        if (!ShouldShowImpression(location))
        {
            return;
        }

        Chartboost.showMoreApps(location);
    }

    private void DidFailToLoadMoreApps(CBLocation location, CBImpressionError error)
    {
    }
    #endregion

    #region RewardedVideo
    /// <summary>
    /// Show a rewarded video (if possible) If this is a legal user.
    /// </summary>
    /// <param name="location">A parameter for the video that will be displayed</param>
    public void ShowRewardedVideo(CBLocation location)
    {
        if (!ShouldShowImpression(location))
        {
            return;
        }

        Chartboost.showRewardedVideo(location);
    }

    private void DidFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {

    }
    #endregion

    #region Callbacks and Events

    /// <summary>
    /// Blocks the map menu while an ad is on screen; dismissing it unblocks the menu, and either is
    /// skipped when no MapMenu exists.
    /// </summary>
    private void OnImpressionShowned(CBLocation location)
    {
        if (MapMenu.Instance != null)
        {
            MapMenu.Instance.SetInputEnabled(false);
        }
    }

    private void OnImpressionDismissed(CBLocation location)
    {
        if (MapMenu.Instance != null)
        {
            MapMenu.Instance.SetInputEnabled(true);
        }
    }
    #endregion
}
