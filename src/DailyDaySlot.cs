/*
 * Shows one day of the weekly daily challenge as a selectable slot. InitInfo stores the day's data
 * and lock flag, then fills the score-or-reward block, the day title and the complete and locked
 * icons. A parent table then calls InitInfo, later EnableCurrentIcon to mark the day to play, and
 * ForceUnlockDay to lift a lock. The marker and background state is held in the active flags of
 * CurrentIconRoot and CompleteIcon, so UpdateIcon has to run before EnableCurrentIcon(true) for
 * the completed check to see the right icon. Selecting the day passes CurrentDay to OnDaySelected
 * only when the slot is unlocked and the connection check passes.
 */
using System;
using UnityEngine;

public class DailyDaySlot : MonoBehaviour
{
    public UILabel DayTitle;

    public UISprite BackgroundCurrent;
    public UIImageButton BackgroundCurrentImageButton;
    public UISprite BackgroundOther;

    public GameObject RewardParent;
    public UILabel RewardTitleLabel;
    public UILabel RewardNumberLabel;

    public GameObject ScoreParent;
    public UILabel ScoreTitleLabel;
    public UILabel ScoreNumberLabel;

    public UISprite CompleteIcon;
    public UISprite LockedIcon;
    public GameObject CurrentIconRoot;

    /// <summary>
    /// Assigned by the owning table and invoked from DaySelected, so it must have a subscriber
    /// before an unlocked slot is selected while connected.
    /// </summary>
    public Action<DailyWeekTable.Day> OnDaySelected;

    public WWWPlayer.Daily Daily { get; private set; }
    public bool IsLocked { get; private set; }

    /// <summary>
    /// With a null daily the labels and icons keep whatever state they had, though IsLocked is
    /// still stored.
    /// </summary>
    public void InitInfo(WWWPlayer.Daily daily, bool isLocked)
    {
        Daily = daily;
        IsLocked = isLocked;

        if (Daily != null)
        {
            UpdateScoreOrReward();
            UpdateDayTitle();
            UpdateIcon(IsLocked);
        }
    }

    /// <summary>
    /// Drops the references to scene objects and to the day data when the slot is destroyed; the
    /// labels and OnDaySelected are not cleared here.
    /// </summary>
    public void OnDestroy()
    {
        BackgroundCurrent = null;
        BackgroundCurrentImageButton = null;
        BackgroundOther = null;
        CompleteIcon = null;
        LockedIcon = null;
        RewardParent = null;
        ScoreParent = null;
        CurrentIconRoot = null;
        Daily = null;
    }

    /// <summary>
    /// A completed day shows its best score. Otherwise the reward on offer is shown: the sum of all
    /// rewards, times the late penalty for a past day, times 1 plus the VIP ratio for members,
    /// times 1 plus the rank bonus, then rounded.
    /// </summary>
    public void UpdateScoreOrReward()
    {
        if (Daily != null && Daily.IsCompleted())
        {
            RewardParent.SetActive(false);
            ScoreTitleLabel.text = Localization.instance.Get("id_common_score");
            ScoreNumberLabel.text = Daily.BestPlayerScore.ToString();
            ScoreParent.SetActive(true);
        }
        else
        {
            ScoreParent.SetActive(false);
            float penaltyRatio = 1.0f;

            // Only a past day is reduced; current and future days keep the full ratio of 1.
            if (Daily.GetTimeState() == WWWPlayer.Daily.TimeState.Past)
            {
                penaltyRatio = ConfigPattern<DailyDataSettings, DailySettings>.Instance.PenaltyNotTodayRatio;
            }

            // Example with assumed settings: sum 100, penalty 0.5, VIP ratio 0.2 and rank bonus
            // 0.1 give 100×0.5=50, then 50×1.2=60, then 60×1.1=66.
            float baseCreditReward = Daily.GetSumOfAllRewards() * penaltyRatio;

            float vipReward = baseCreditReward * (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership ? 1.0f + ConfigPattern<DailyDataSettings, DailySettings>.Instance.VIPBonusRewardRatio : 1.0f);
            float bonusPerRank = vipReward * (1.0f + ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyBonusReward(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel));

            // Rounded to a whole number before display; DailyRewardSlot.Init applies the same
            // chain of factors to a single reward.
            bonusPerRank = Mathf.Round(bonusPerRank);

            RewardTitleLabel.text = Localization.instance.Get("id_daily_allrewards");
            RewardNumberLabel.text = bonusPerRank.ToString();
            RewardParent.SetActive(true);
        }
    }

    /// <summary>
    /// The slot for today reads as today instead of its weekday name. The weekday comes from
    /// CurrentDay, which DailyWeekTable assigns from the slot's position. The label is enabled in
    /// both cases.
    /// </summary>
    public void UpdateDayTitle()
    {
        if (Daily.GetTimeState() == WWWPlayer.Daily.TimeState.Current)
        {
            DayTitle.text = Localization.instance.Get("id_daily_today");
        }
        else
        {
            switch (Daily.CurrentDay)
            {
                case DailyWeekTable.Day.Monday:
                    DayTitle.text = Localization.instance.Get("id_daily_monday");
                    break;
                case DailyWeekTable.Day.Tuesday:
                    DayTitle.text = Localization.instance.Get("id_daily_tuesday");
                    break;
                case DailyWeekTable.Day.Wednesday:
                    DayTitle.text = Localization.instance.Get("id_daily_wednesday");
                    break;
                case DailyWeekTable.Day.Thursday:
                    DayTitle.text = Localization.instance.Get("id_daily_thursday");
                    break;
                case DailyWeekTable.Day.Friday:
                    DayTitle.text = Localization.instance.Get("id_daily_friday");
                    break;
                case DailyWeekTable.Day.Saturday:
                    DayTitle.text = Localization.instance.Get("id_daily_saturday");
                    break;
                case DailyWeekTable.Day.Sunday:
                    DayTitle.text = Localization.instance.Get("id_daily_sunday");
                    break;
            }
        }

        DayTitle.enabled = true;
    }

    /// <summary>
    /// Exactly one of the two backgrounds is shown, and the button component follows the
    /// current-day background.
    /// </summary>
    public void UpdateBackground(bool enableCurrent)
    {
        if (enableCurrent)
        {
            BackgroundCurrent.enabled = true;
            BackgroundCurrentImageButton.enabled = true;
            BackgroundOther.enabled = false;
        }
        else
        {
            BackgroundCurrent.enabled = false;
            BackgroundCurrentImageButton.enabled = false;
            BackgroundOther.enabled = true;
        }
    }

    /// <summary>
    /// Acts only while CurrentIconRoot is inactive. Once the marker is shown, later calls leave
    /// both the marker and the background unchanged, including the EnableCurrentIcon(false) inside
    /// UpdateIcon. Enabling shows the marker only if the complete icon is hidden, but it switches
    /// to the current background either way.
    /// </summary>
    public void EnableCurrentIcon(bool enable)
    {
        if (!CurrentIconRoot.activeSelf)
        {
            if (enable)
            {
                if (!CompleteIcon.gameObject.activeSelf)
                {
                    CurrentIconRoot.SetActive(true);
                }
                else
                {
                    CurrentIconRoot.SetActive(false);
                }
            }
            else
            {
                CurrentIconRoot.SetActive(false);
            }
            UpdateBackground(enable);
        }
    }

    /// <summary>
    /// Hides the marker if it is not already shown and reverts to the plain background. It then
    /// shows the complete icon for finished days and the lock icon from the given flag; a day can
    /// show both.
    /// </summary>
    public void UpdateIcon(bool isLocked)
    {
        EnableCurrentIcon(false);

        if (Daily != null && Daily.IsCompleted())
        {
            CompleteIcon.gameObject.SetActive(true);
        }
        else
        {
            CompleteIcon.gameObject.SetActive(false);
        }

        LockedIcon.gameObject.SetActive(isLocked);
    }

    /// <summary>
    /// Called by DailyWeekTable to unlock earlier days once a later day has been completed.
    /// </summary>
    public void ForceUnlockDay()
    {
        IsLocked = false;
        UpdateIcon(IsLocked);
    }

    /// <summary>
    /// Does nothing while NFtueManager reports InFtue and CaddyPopup is showing. An unlocked day
    /// goes ahead only when connected, with the accept sound; otherwise the back sound plays after
    /// the connection popup. A locked past or current day says a previous day must be finished, and
    /// a locked future day shows the future-day message.
    /// </summary>
    private void DaySelected()
    {
        if (NFtueManager.Instance.InFtue && CaddyPopup.Instance.IsPopupShowing)
        {
            return;
        }

        if (!IsLocked)
        {
            // check connection. This will show the connection popup if needed.
            bool isConnected = UnityService<WWWManager>.Instance.CheckPopupConnection(false, false, null);

            if (isConnected)
            {
                OnDaySelected(Daily.CurrentDay);
                MenuSoundHelper.PlayAcceptSFX();
            }
            else
            {
                MenuSoundHelper.PlayBackSFX();
            }
        }
        else if(Daily.GetTimeState() != WWWPlayer.Daily.TimeState.Future)
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_complete_previous_daily"), Localization.instance.Get("id_common_ok"), null, Localization.instance.Get("id_common_locked"), false);
            MenuSoundHelper.PlayBackSFX();
        }
        else if (Daily.GetTimeState() == WWWPlayer.Daily.TimeState.Future)
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_future_daily"), Localization.instance.Get("id_common_ok"), null, Localization.instance.Get("id_common_locked"), false);
            MenuSoundHelper.PlayBackSFX();
        }
    }
}
