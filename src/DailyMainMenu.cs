/*
 * Drives the dailies screen, switching between three child panels (weekly calendar, a single day,
 * weekly leaderboard) and a camera position for each. The active panel type is kept in
 * _currentDailyMenuType and mirrored into TransientDataManager.PreviousDailyMenuType before
 * leaving for the shop or gear-up screens, so Awake can reopen the same panel on return. After the
 * intro tween ends, OnAnimTweenInFinished opens the chosen panel. Every panel switch goes through
 * GoToSubMenu, which checks the connection first. Update watches today's daily timer and raises
 * DayChanged when it expires.
 */
using System;
using UnityEngine;

public class DailyMainMenu : BaseMenu
{
	public enum DailyMenuType
	{
		None,
		Weekly,
		Today,
		WeeklyLeaderboard
	}
	
	public CameraTransition CameraTransition;
	public DailyWeeklyMenu DailyWeeklyMenu;
	public DailyTodayMenu DailyTodayMenu;
	public DailyWeeklyLeaderboardMenu DailyWeeklyLeaderboardMenu;
	
	/// <summary>
	/// Panel shown before the latest successful switch; used only by back navigation out of the
	/// leaderboard.
	/// </summary>
	private DailyMenuType _previousDailyMenuType;
	private DailyMenuType _currentDailyMenuType;
	/// <summary>
	/// Identifier of the popup opened by DailyTodayMenu, cleared by its popup callbacks.
	/// </summary>
	private string _popupUID = string.Empty;
	
	private WWWPlayer.Daily _todayDaily;
	
	public DailyMenuType CurrentDailyMenuType
	{ get { return _currentDailyMenuType; } }
	
	public string PopupUID
	{
		get { return _popupUID; }
		set { _popupUID = value; }
	}
	
	/// <summary>
	/// Subscribed to by DailyWeeklyMenu.OnDayChanged in Awake, which re-initialises the week table.
	/// </summary>
	public event Action DayChanged;
	
	public void Awake()
	{
		UnityService<MarketingServices>.Instance.LogVisitMenu("Dailies");
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Dailies);
		
		DailyWeeklyMenu.Owner = this;
		DailyTodayMenu.Owner = this;
		// Added here and removed in OnDestroy, so the weekly panel does not keep receiving day
		// changes after this menu is gone.
		DayChanged += DailyWeeklyMenu.OnDayChanged;
		
		_popupUID = string.Empty;
		
		_previousDailyMenuType = DailyMenuType.None;
		
		// A stored panel type means the player left for the shop or gear-up screen from a panel,
		// so that panel is restored instead of the default.
		if(UnityService<TransientDataManager>.Instance.PreviousDailyMenuType != DailyMenuType.None)
		{
			_currentDailyMenuType = UnityService<TransientDataManager>.Instance.PreviousDailyMenuType;
		}
		
		// With nothing stored, the field still holds its default None, so the menu opens on the
		// weekly calendar.
		if(_currentDailyMenuType == DailyMenuType.None) {
			_currentDailyMenuType = DailyMenuType.Weekly;
		}
	}
	
	public void OnDestroy()
	{
		DayChanged -= DailyWeeklyMenu.OnDayChanged;
		
		CameraTransition = null;
		DailyWeeklyMenu = null;
		DailyTodayMenu = null;
		DailyWeeklyLeaderboardMenu = null;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing())
		{
			OnBackSelected();
		}
		
		// TodayDaily is read lazily because it can still be null while the dailies are loading.
		if(_todayDaily == null) {
			_todayDaily = UnityService<DailyManager>.Instance.TodayDaily;
		}
		if(_todayDaily != null) {
			// When the remaining time reaches zero, subscribers are told a new day has started,
			// and the cached daily is refreshed. Nothing fires when nobody is subscribed.
			if(_todayDaily.GetRemainingTime().Ticks <= 0 && DayChanged != null) {
				DayChanged();
				_todayDaily = UnityService<DailyManager>.Instance.TodayDaily;
			}
		}
	}
	
	protected override void OnAnimTweenInFinished()
	{
		base.OnAnimTweenInFinished();
		
		switch(_currentDailyMenuType)
		{
			case DailyMenuType.Weekly:
				GoToDailyWeeklyMenu();
				break;
			case DailyMenuType.Today:
				GoToDailyTodayMenu();
				break;
			case DailyMenuType.WeeklyLeaderboard:
				GoToDailyWeeklyLeaderboardMenu();
				break;
		}
	}
	
	public void OnBackSelected()
	{
		// Back does nothing while InputSelected is null.
		if(InputSelected != null) {
			switch(CurrentDailyMenuType) {
				case DailyMenuType.Weekly:
					// Clearing the stored type makes the next visit start on the weekly calendar.
					UnityService<TransientDataManager>.Instance.PreviousDailyMenuType = DailyMenuType.None;
					UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
					RequestBackTransition(default(GameFlowContextGroup.ContextID), true);
					break;
				case DailyMenuType.Today:
					// Passes fromGoingBack as true, which DailyWeeklyMenu.Init forwards to
					// DailyManager.GetAllDailies.
					GoToDailyWeeklyMenu(true);
					break;
				case DailyMenuType.WeeklyLeaderboard:
					// The leaderboard returns to whichever panel opened it, and falls back to the
					// weekly calendar when that panel is unknown.
					if(_previousDailyMenuType == DailyMenuType.Weekly) {
						GoToDailyWeeklyMenu();
					} else if(_previousDailyMenuType == DailyMenuType.Today) {
						GoToDailyTodayMenu();
					} else {
						GoToDailyWeeklyMenu();
					}
					break;
			}
		}
	}
	
	public void OnCurrencySelected()
	{
		// Stored so that Awake reopens this panel when the player comes back from the shop.
		UnityService<TransientDataManager>.Instance.PreviousDailyMenuType = _currentDailyMenuType;
		RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
	}

	/// <summary>
	/// Returns false and changes no state when CheckPopupConnection fails, so callers skip the
	/// camera move and Init. Otherwise it records the previous panel and leaves only the requested
	/// child active.
	/// </summary>
	private bool GoToSubMenu(DailyMenuType menuType)
	{
		bool isConnected = UnityService<WWWManager>.Instance.CheckPopupConnection();
		if(!isConnected) {
			return false;
		}
		
		_previousDailyMenuType = _currentDailyMenuType;
		_currentDailyMenuType = menuType;
		
		switch(_currentDailyMenuType) {
			case DailyMenuType.Today:
				DailyTodayMenu.gameObject.SetActive(true);
				DailyWeeklyMenu.gameObject.SetActive(false);
				DailyWeeklyLeaderboardMenu.gameObject.SetActive(false);
				break;
			case DailyMenuType.Weekly:
				DailyTodayMenu.gameObject.SetActive(false);
				DailyWeeklyMenu.gameObject.SetActive(true);
				DailyWeeklyLeaderboardMenu.gameObject.SetActive(false);
				break;
			case DailyMenuType.WeeklyLeaderboard:
				DailyTodayMenu.gameObject.SetActive(false);
				DailyWeeklyMenu.gameObject.SetActive(false);
				DailyWeeklyLeaderboardMenu.gameObject.SetActive(true);
				break;
		}
		return true;
	}
	
	public void GoToDailyWeeklyMenu(bool fromGoingBack = false)
	{
		if(GoToSubMenu(DailyMenuType.Weekly)) {
			// Enum values start at None = 0, so subtracting 1 maps Weekly 1, Today 2 and
			// WeeklyLeaderboard 3 to camera positions 0, 1 and 2.
			CameraTransition.ChangePosition((int)_currentDailyMenuType - 1);
			DailyWeeklyMenu.Init(fromGoingBack);
		}
	}
	
	public void GoToDailyTodayMenu()
	{
		if(GoToSubMenu(DailyMenuType.Today)) {
			CameraTransition.ChangePosition((int)_currentDailyMenuType - 1);
			// DailySelected is the day the weekly panel last stored in OnDaySelected, and it is
			// used for the title.
			DailyTodayMenu.Init(DailyWeeklyMenu.DailySelected);
		}
	}
	
	public void GoToDailyWeeklyLeaderboardMenu()
	{
		if(GoToSubMenu(DailyMenuType.WeeklyLeaderboard)) {
			CameraTransition.ChangePosition((int)_currentDailyMenuType - 1);
			DailyWeeklyLeaderboardMenu.Init();
		}
	}

	public void GoToGearUpMenu()
	{
		bool isConnected = UnityService<WWWManager>.Instance.CheckPopupConnection();
		if(isConnected) {
			// Remembers the panel for the return trip, then sets the current type to None. Game
			// mode Daily and DailyMain as previous context are set before the transition to
			// GearUp.
			UnityService<TransientDataManager>.Instance.PreviousDailyMenuType = _currentDailyMenuType;
			_currentDailyMenuType = DailyMenuType.None;
			UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Daily;
			UnityService<TransientDataManager>.Instance.PreviousContextID = GameFlowContextGroup.ContextID.DailyMain;
			RequestContextTransition(GameFlowContextGroup.ContextID.GearUp, true);
		}
	}
}
