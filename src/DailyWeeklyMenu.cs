/*
 * Shows the weekly dailies calendar along with the player's rank bonus, and keeps a notification
 * count on the back button. Init asks DailyManager for all dailies. The DailyDataChanged event
 * then drives UpdateDailiesDescriptionUI, which shows an offline or empty message or fills the
 * rank bonus and initialises the week table. Choosing a day stores it as DailyManager.CurrentDaily
 * and tells the owning DailyMainMenu to open the day panel. Badge and scheduled-notification
 * events all recompute the back-button total, and each subscription made in Awake is removed in
 * OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plain data holder for one week's league reward state, with separate flags for the daily and
/// versus rewards.
/// </summary>
public class WeeklyLeagueReward
{
	public DateTime LastWeekDate;
	public int WeekNumber;
	public int CurrentLeague;
	
	public bool HasDailyReward;
	public DailyWeekTable.Day LastDailyDay;
	
	public bool HasVersusReward;

	public bool IsPendingReward;
}

public class DailyWeeklyMenu : MonoBehaviour
{
	public DailyWeekTable WeekTable;
	public GameObject BackButton;
	public GameObject BackButtonNotificationGO;
	public UILabel BackButtonNotificationLabel;
	public GameObject WeeklyLeaderboardMenuButton;
	
	public GameObject RankBonusRootGameObject;
	public UILabel RankBonusTitle;
	public UILabel RankLevelLabel;
	public UISprite RankLevelMedal;
	public UILabel RankBonusLabel;
	
	public UILabel Accessing;
	public UILabel OfflineErrorLabel;
	
	private DailyMainMenu _owner;
	/// <summary>
	/// Index into DailyManager.Dailies, matching the numeric value of the selected
	/// DailyWeekTable.Day.
	/// </summary>
	private int _dailySelectedIndex;

	public DailyMainMenu Owner
	{
		get { return _owner; }
		set { _owner = value; }
	}

	public DailyWeekTable.Day DailySelected
	{ get { return (DailyWeekTable.Day)_dailySelectedIndex; } }

	
	protected void Awake()
	{
		// The "accessing" label stays visible until DailyDataChanged reports a result.
		Accessing.enabled = true;
		Accessing.text = Localization.instance.Get("id_common_accessing");
		RankBonusRootGameObject.SetActive(false);

		UnityService<DailyManager>.Instance.DailyDataChanged += OnDailyDataChanged;		
		
		SetupNotificationListeners();
		InitBadges();
		ScheduledNotification.OnReady += OnScheduledNotificationReady;
		ScheduledNotification.OnUnreadChanged += OnScheduledNotificationUnreadChanged;
		UpdateTotalNotificationsWidget();
	}
	
	public void OnDestroy()
	{
		UnityService<DailyManager>.Instance.DailyDataChanged -= OnDailyDataChanged;
		
		RankBonusRootGameObject = null;
		RankLevelMedal = null;
		BackButton = null;
		_owner = null;
		
		UnsetupNotificationListeners();
		ScheduledNotification.OnReady -= OnScheduledNotificationReady;
		ScheduledNotification.OnUnreadChanged -= OnScheduledNotificationUnreadChanged;
	}

	public void Init(bool fromGoingBack = false)
	{
		// On the first visit, with no valid last-week date, the server time is stored when it is
		// valid, or else the local time. The first argument to GetAllDailies is then true instead
		// of false.
		if(!UnityService<PersistentManager>.Instance.ProfilePlayerStats.isLastWeekDateValid)
		{
			DateTime datetime = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate = datetime;
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.isLastWeekDateValid = true;
			UnityService<DailyManager>.Instance.GetAllDailies(true, fromGoingBack);
		}
		else
		{
			UnityService<DailyManager>.Instance.GetAllDailies(false, fromGoingBack);
		}
	}

	private void OnDailyDataChanged(object sender, DailyManager.DailiesReceivedArgs args)
	{
		UpdateDailiesDescriptionUI(sender, args);
	}
	
	/// <summary>
	/// Called through DailyMainMenu.DayChanged when today's daily expires.
	/// </summary>
	public void OnDayChanged()
	{
		WeekTable.Init();
	}
	
	private void UpdateDailiesDescriptionUI(object sender, DailyManager.DailiesReceivedArgs args)
	{
		if (args.Offline)
		{
			BackButton.SetActive(true);
			Accessing.enabled = true;
			Accessing.text = Localization.instance.Get("id_bundle_failToReachServer");
		}
		else if (args.ReceivedDailies == null || args.ReceivedDailies.Count == 0)
		{
			BackButton.SetActive(true);
			Accessing.enabled = true;
			Accessing.text = Localization.instance.Get("id_daily_no_daily_availaible");
		}
		else
		{
			// Complete the tutorial for visiting the menu.
			if (!UnityService<PersistentManager>.Instance.ProfileFtue.IsVisitDailyCompleted)
			{
				NFtueManager.Instance.ForceCompletingTutorialActionGroup(FtueProgress.FtueStage.VisitDaily.ToString());
			}

			Accessing.enabled = false;
			
			// Add the rank bonus.
			int rankLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel;
			RankBonusTitle.text = Localization.instance.Get("id_daily_rank_reward");
			RankLevelLabel.text = rankLevel.ToString();
			// The config value is scaled by 100 for display, so a returned 0.15 shows as "= +15%".
			RankBonusLabel.text = "= +" + (ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyBonusReward(rankLevel) * 100).ToString() + "%";
	
			// Display the medal that corresponds to the rank.
			string medal = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetMedalSpriteNameForRank(rankLevel);
			// The medal sprite is left unchanged when the config has no name for this rank.
			if (!string.IsNullOrEmpty(medal))
			{
				RankLevelMedal.spriteName = medal;
			}
			
			RankBonusRootGameObject.SetActive(true);
			// The week table is only initialised once dailies have arrived.
			WeekTable.Init();
		}
	}
	
	public void OnDaySelected(DailyWeekTable.Day day)
	{
		_dailySelectedIndex = (int)day;
		// Indexes the received list directly with the day's numeric value.
		UnityService<DailyManager>.Instance.CurrentDaily = UnityService<DailyManager>.Instance.Dailies[_dailySelectedIndex];
		Owner.GoToDailyTodayMenu();
	}
	
	private void OnScheduledNotificationReady()
	{
		UpdateTotalNotificationsWidget();
	}
	
	private void OnScheduledNotificationUnreadChanged(ScheduledNotification.Identifier id)
	{
		UpdateTotalNotificationsWidget();
	}
	
	private void SetupNotificationListeners()
	{
		UnityService<MenuBadgeManager>.Instance.OnNewBadge += OnNewBadge;
		UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged += OnBadgeCountChanged;
	}

	private void UnsetupNotificationListeners()
	{
		UnityService<MenuBadgeManager>.Instance.OnNewBadge -= OnNewBadge;
		UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged -= OnBadgeCountChanged;
	}
	
	private void OnNewBadge(BadgeCategory category, int badgeCount, IDictionary data)
	{
	}
	
	private void OnBadgeCountChanged(BadgeCategory category, int newCount)
	{
		UpdateTotalNotificationsWidget();
	}
	
	private void InitBadges()
	{
		// Clears the None and Other badge categories when the panel opens, then refreshes the
		// total.
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.None);
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Other);
		UpdateTotalNotificationsWidget();
	}
	
	private void UpdateTotalNotificationsWidget()
	{
		// Adds two legacy badge counts to three scheduled-notification unread counts. Example: 1
		// ranked badge plus 2 unread job notices shows "3".
		int totalNotifNb = 0;
		// old notifications, from global badge manager calls
		totalNotifNb += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.OneVSOne);
		totalNotifNb += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.Ranked);
		// new standardized notifications
		totalNotifNb += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kMyGolferIds);
		totalNotifNb += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kDailyMapNotificationIds);
		totalNotifNb += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kNewJobsIds);
		// The badge widgets are optional. When either one is unassigned, the total is computed but
		// not shown.
		if(BackButtonNotificationGO != null && BackButtonNotificationLabel != null){
			if(totalNotifNb>0){
				BackButtonNotificationGO.SetActive(true);
				BackButtonNotificationLabel.text = totalNotifNb.ToString();
			}else{
				BackButtonNotificationLabel.text = "0";
				BackButtonNotificationGO.SetActive(false);
			}
		}	
	}
}
