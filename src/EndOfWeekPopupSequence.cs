/*
 * Checks, on each VerifyWeeklyPopup call, whether the weekly cycle is starting, ending or still
 * running, and drives the chain of end-of-week reward popups. The chain goes from the daily reward
 * popup to the versus popup, then to SettingNewWeekData and the next-week popup. Each step is
 * started by the previous popup's callback, or called directly when its popup is skipped. The
 * chain ends in WeeklyCompletedPopupCallback, which clears the shared _weeklyReward and the
 * sequence flag. While _weeklyReward is set, VerifyWeeklyPopup returns early, so a running
 * sequence is never restarted. The reward is either built fresh at week end or popped as a pending
 * reward from the saved score profile.
 */
using UnityEngine;


public class EndOfWeekPopupSequence {
    private bool _inWeeklyPopupSequence = false;

    private WeeklyLeagueReward _weeklyReward = null;
    /// <summary>
    /// These counters limit work to once per instance: the forced dailies fetch and the pending
    /// reward pop in HandleCurrentWeek each run only on the first qualifying call.
    /// </summary>
    private int _handleRewardCount = 0;
    private int _forceGetAllDailiesCount = 0;

    public bool InWeeklyPopupSequence => _inWeeklyPopupSequence;

    // Main
    public void VerifyWeeklyPopup() {
        // Leaves early while a reward sequence is open, so repeated calls don't stack a second set
        // of popups.
        if (WWWStashboard.HasFailedToConnectServer || _weeklyReward != null)
            return;

        // Falls back to the local clock when the server time is not valid.
        var today = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : System.DateTime.Now;

        if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.isLastWeekDateValid)
            HandleFirstLaunch(today);
        else if (UnityService<DailyManager>.Instance.IsWeekOver())
            HandleNewWeek(today);
        else
            HandleCurrentWeek();
    }

    /// <summary>
    /// Runs when no last-week date has been stored yet. It records today and the league derived
    /// from RankLevel, shows no popup and grants no reward.
    /// </summary>
    private void HandleFirstLaunch(System.DateTime today) {
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate = today;
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.isLastWeekDateValid = true;

        var currentLeague = ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance
            .GetCurrentLeagueType(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel);
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague = (int)currentLeague;

        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);

        // First weekly quest need to be added for the player
        UnityService<DailyManager>.Instance.GetAllDailies(true);
    }

    private void HandleNewWeek(System.DateTime today) {
        // Only context 20 starts the reward sequence. Contexts 16, 13, 11, 12 and 14 get the
        // expired-week message. Any other context does nothing, so the week end is handled on a
        // later call.
        if (UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == 20u) {
            // This must run before LastWeekDate is overwritten below, because it copies the
            // finished week's date, number and league into the reward.
            SetupCurrentEndOfWeekReward();

            // Defer the switching of accumulated values for the week till after the popup is done
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate = today;
            ShowDailyRewardPopup();
        }
        else if (UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == 16u ||
                 UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == 13u ||
                 UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == 11u ||
                 UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == 12u ||
                 UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == 14u) {
            // We should not handle the new week while in warmup, show the popup later instead
            _inWeeklyPopupSequence = true;
            MessagePopup.Instance.Show(Localization.instance.Get("id_week_expired_description"), Localization.instance.Get("id_common_ok"), WeekExpiredPopupCallback, Localization.instance.Get("id_warning_title"), false);
        }
    }

    private void HandleCurrentWeek() {
        if (_forceGetAllDailiesCount < 1) {
            UnityService<DailyManager>.Instance.ForceGetAllDailiesIfNotAvailable();
            _forceGetAllDailiesCount++;
        }

        if (_handleRewardCount < 1) {
            // Marking the popped reward as pending makes SettingNewWeekData skip the new-week
            // reset, and makes WeeklyCompletedPopupCallback flag PlayerScore for saving.
            var weeklyReward = UnityService<PersistentManager>.Instance.ProfilePlayerScore.PopPendingWeeklyReward();
            if (weeklyReward != null) {
                _weeklyReward = weeklyReward;
                _weeklyReward.IsPendingReward = true;
                _handleRewardCount++;
                ShowDailyRewardPopup();
            }
        }
    }

    private void SetupCurrentEndOfWeekReward() {
        _weeklyReward = new WeeklyLeagueReward();
        _weeklyReward.LastWeekDate = UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate;
        _weeklyReward.WeekNumber = UnityService<PersistentManager>.Instance.ProfilePlayerStats.WeekNumber;
        _weeklyReward.CurrentLeague = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague;

        // Note: Reward is given if player has completed all dailies
        if (UnityService<DailyManager>.Instance.IsPlayerCompleteAllDailies() || Cheats.WeeklyDailyExpired) {
            _weeklyReward.HasDailyReward = true;
            _weeklyReward.LastDailyDay = UnityService<DailyManager>.Instance.LastDaily.CurrentDay;
        }

        // Note: Reward is given if player has played at least 1 versus match
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentWeeklyVersusGamesPlayed > 0 || Cheats.WeeklyDailyExpired) {
            _weeklyReward.HasVersusReward = true;
        }

        _weeklyReward.IsPendingReward = false;
        // Bumping the count here means that, after a week-end sequence, HandleCurrentWeek on this
        // instance no longer pops pending rewards.
        _handleRewardCount++;
    }

    // Popups
    private void ShowDailyRewardPopup() {
        _inWeeklyPopupSequence = true;
        // With no daily reward, the callback is called directly with button 0 and empty text, so
        // the chain moves on to the versus step at once.
        if (_weeklyReward != null && _weeklyReward.HasDailyReward)
            MessagePopup.Instance.ShowWeeklyPopup(DailyRewardPopupCallback, WeeklyPopup.WeeklyType.Daily, Localization.instance.Get("id_weekly_popup_title_daily"), Localization.instance.Get("id_weekly_popup_description_daily"), _weeklyReward);
        else
            DailyRewardPopupCallback(0, string.Empty);
    }

    private void DailyRewardPopupCallback(int buttonIndex, string buttonText) {
        if (_weeklyReward != null && _weeklyReward.HasVersusReward)
            MessagePopup.Instance.ShowWeeklyPopup(VersusRewardPopupCallback, WeeklyPopup.WeeklyType.Versus, Localization.instance.Get("id_weekly_popup_title_versus"), Localization.instance.Get("id_weekly_popup_description_versus"), _weeklyReward);
        else
            SettingNewWeekData();
    }

    private void VersusRewardPopupCallback(int buttonIndex, string buttonText) {
        SettingNewWeekData();
    }

    private void SettingNewWeekData() {
        // A pending reward skips the league update, the dailies reset and the next-week popup, and
        // goes straight to completion.
        if (_weeklyReward.IsPendingReward) {
            // Note: Nothing to be expected at the moment
            WeeklyCompletedPopupCallback(0, string.Empty);
        }
        else {
            var league = ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance
                .GetCurrentLeagueType(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel);
            // The league is computed from RankLevel as it stands now, after the reward popups have
            // been shown.
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetNewWeekData(league);

            // Reset the dailies and query again
            UnityService<DailyManager>.Instance.ResetDailies();
            UnityService<DailyManager>.Instance.GetAllDailies(true);

            // The next-week popup appears only when NFtueManager allows both versus and daily
            // play. Otherwise completion runs immediately.
            if (NFtueManager.Instance.AllowVersus && NFtueManager.Instance.AllowDaily) {
                MessagePopup.Instance.ShowWeeklyPopup(WeeklyCompletedPopupCallback, WeeklyPopup.WeeklyType.NextWeek, Localization.instance.Get("id_weekly_popup_title_nextweek"), Localization.instance.Get("id_weekly_popup_description_nextweek"), _weeklyReward);
            }
            else
                WeeklyCompletedPopupCallback(0, string.Empty);
        }
    }

    private void WeeklyCompletedPopupCallback(int buttonIndex, string buttonText) {
        if (_weeklyReward != null && _weeklyReward.IsPendingReward) {
            // Saving and online saving are enabled only for a pending reward, the one popped from
            // ProfilePlayerScore.
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
            UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(enable: true);
        }

        // Clearing the reward lets VerifyWeeklyPopup start a new sequence on its next call.
        _weeklyReward = null;
        _inWeeklyPopupSequence = false;

        // Cheat - Reset values
        Cheats.WeeklyDailyExpired = false;
        // The cheats are reset after each completed sequence, so a forced expiry lasts for one
        // sequence only.
        Cheats.ServerTimeOverride = null;
    }

    private void WeekExpiredPopupCallback(int buttonIndex, string buttonText) {
        _weeklyReward = null;
        _inWeeklyPopupSequence = false;

        // Warmup context, redirect user to home context
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
        UnityService<GameFlowService>.Instance.ClearNavigationStack(GameFlowContextGroup.kContextGroupID);
        // Target context 20 is the one HandleNewWeek requires, so a later VerifyWeeklyPopup there
        // can run the reward sequence.
        UnityService<GameFlowService>.Instance.RequestTransition(0u, 20u, 0u, true);
    }
}
