/*
 * Shows a rewarded-video button while a Unity Monetization placement is ready, with a limit of 10
 * views a day. RefreshAdButton runs every 5 seconds to set the button's visibility. It logs
 * AdAvailable once after start and again after each resume from pause. Selecting the button shows
 * the ad. A finished view adds one to the daily count in PlayerPrefs and sets waitingForReward,
 * and the next Update deposits 100 soft-currency coins and replays the reward effect.
 */
using System;
using Analytics.Events;
using UnityEngine;
using UnityEngine.Monetization;

public class RewardedAdButtonController : MonoBehaviour
{
    private const string PLACEMENT_ID = "rewardedVideo";
    private const float REFRESH_AD_BUTTON_FREQUENCY = 5;    
    private const int COINS_TO_REWARD = 100;

    private const string PREF_AD_COUNT = "AdShownCount";
    private const string PREF_AD_LAST_DAY = "AdShownLastDay";

    [SerializeField] private GameObject adButton;
    [SerializeField] private GameObject adCompletedRewardFx;

    private bool adAvailableSent = false;
    private bool waitingForReward = false;

    /// <summary>
    /// Counts whole days from 1 January 1900 to the local date. Any date after the stored one
    /// counts as a new day.
    /// </summary>
    private int todayTimestamp
    {
        get { return (int) (DateTime.Today - new DateTime(1900, 1, 1)).TotalDays; }
    }

    void Start()
    {
        // The first refresh runs at once and then every REFRESH_AD_BUTTON_FREQUENCY seconds.
        InvokeRepeating("RefreshAdButton", 0, REFRESH_AD_BUTTON_FREQUENCY);
    }

    void Update()
    {
        // The reward is paid in Update rather than in the ad callback. The flag carries a finished
        // view over to the next frame and is cleared after one deposit.
        if (waitingForReward)
        {
            UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, COINS_TO_REWARD, "RewardedAd");

            if (adCompletedRewardFx != null)
            {
                // Turning the effect off and then on restarts it even if it is still playing.
                adCompletedRewardFx.SetActive(false);
                adCompletedRewardFx.SetActive(true);
                MenuSoundHelper.PlayCoinEffectSFX();
            }

            waitingForReward = false;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // Clearing the flag on resume lets the next refresh log AdAvailable again.
            adAvailableSent = false;
        }
    }

    private int getAdShownCount(bool increment = false)
    {
        int count = PlayerPrefs.GetInt(PREF_AD_COUNT, 0);
        int lastAdDay = PlayerPrefs.GetInt(PREF_AD_LAST_DAY, 0);
        int today = todayTimestamp;
        // The count starts again on a later day. For example, a stored day of 45000 and a current
        // day of 45001 reset the count to 0. A date earlier than the stored day keeps the count.
        if (today > lastAdDay)
        {
            PlayerPrefs.SetInt(PREF_AD_LAST_DAY, today);
            count = 0;
        }

        if (increment)
        {
            count++;
        }

        // The count is written back even when it did not change, so a reset for a new day is saved
        // on plain reads too.
        PlayerPrefs.SetInt(PREF_AD_COUNT, count);

        return count;
    }

    private void RefreshAdButton()
    {
        // The button shows only while fewer than 10 ads have finished today.
        bool visible = Monetization.IsReady(PLACEMENT_ID) && getAdShownCount() < 10;
        adButton.SetActive(visible);

        if (visible && !adAvailableSent)
        {
            UnityService<MarketingServices>.Instance.LogEvent(new AdAvailable());
            adAvailableSent = true;
        }
    }

    private void OnRewardedAdSelected()
    {
        // Blocks a new ad while a reward is still unpaid.
        if (waitingForReward)
        {
            return;
        }

        var options = new ShowAdCallbacks {finishCallback = HandleAdResult};
        var ad = Monetization.GetPlacementContent(PLACEMENT_ID) as ShowAdPlacementContent;
        if (ad != null)
        {
            ad.Show(options);
        }
        else
        {
            // The placement content is missing or is not a ShowAdPlacementContent, so the button
            // state is recomputed.
            RefreshAdButton();         // ad not available, re-show the button to allow re-fetch
        }
    }

    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Only a finished view counts toward the daily limit and earns the reward. Skipped
                // and failed views are just logged.
                getAdShownCount(true);
                waitingForReward = true;
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }

        UnityService<MarketingServices>.Instance.LogEvent(new AdWatched{AdWatchedStatus = result.ToString()});
        RefreshAdButton();
    }
}
