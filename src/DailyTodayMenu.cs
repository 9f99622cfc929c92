/*
 * Shows one selected daily: its course image, hole info, remaining time, a friends leaderboard,
 * and a Play or Retry button. DailyMainMenu calls Init after the weekly panel has stored
 * DailyManager.CurrentDaily. Init resets the panel, chooses normal or completed mode, and then
 * fills in the daily's data. Playing fills TransientDataManager with the level to play and hands
 * off to the owner's gear-up transition. Retrying a completed daily first asks for confirmation,
 * then charges soft currency through chained popups whose IDs are kept in Owner.PopupUID.
 */
using System;
using UnityEngine;

public class DailyTodayMenu : MonoBehaviour
{
	public GameObject DailyCompleted;
	public GameObject DailyDescription;
	public GameObject ButtonGrid;
	public GameObject BackButton;
	public GameObject PlayButton;
	public GameObject ReplayButton;
	public GameObject WeeklyLeaderboardMenuButton;
	public GameObject TimerGO;
	public UILabel DayTitleLabel;
	public UILabel ReplayButtonLabel;
	public UILabel RemainingTimeLabel;
	public UILabel Accessing;
	public UILabel OfflineErrorLabel;
	public CourseTextureSwitcher CourseTexture;
	public UILabel CostLabel;
	public DailyButton[] DailyButtons;
	public UILabel FriendDescription;
	public UILabel WorldwideDescription;
	public LeaderboardWidgetDaily FriendLeaderboard;
	
	private DailyMainMenu _owner;
	/// <summary>
	/// Set to true when the shown daily is completed; OnPlaySelected then opens the retry flow
	/// instead of starting the daily.
	/// </summary>
	private bool _retryDailyMode;
	
	private WWWPlayer.Daily _currentDaily;
	
	public DailyMainMenu Owner
	{
		get { return _owner; }
		set { _owner = value; }
	}
	
	/// <summary>
	/// Everything starts hidden or disabled until Init fills in a daily.
	/// </summary>
	public void Awake()
	{
		ReplayButton.SetActive(false);
		PlayButton.SetActive(false);
		RemainingTimeLabel.color = Color.white;
		RemainingTimeLabel.enabled = false;
		Accessing.enabled = false;
		OfflineErrorLabel.enabled = false;
		
		ReplayButtonLabel.text = Localization.instance.Get("id_common_play");
		CourseTexture.Activate(false);
		WeeklyLeaderboardMenuButton.SetActive(false);
	}
	
	/// <summary>
	/// The day argument only sets the title; the daily data itself comes from
	/// DailyManager.CurrentDaily. The setup must run before the UI update, because the setup hides
	/// the grid and leaderboard that the update turns back on.
	/// </summary>
	public void Init(DailyWeekTable.Day day)
	{
		_currentDaily = UnityService<DailyManager>.Instance.CurrentDaily;
		
		SetupMenuDailyDescription(_currentDaily);
		UpdateDailyDescriptionUI(_currentDaily, false);
		
		DayTitleLabel.text = day.ToString();
	}
	
	public void OnDestroy()
	{
		ButtonGrid = null;
		BackButton = null;
		PlayButton = null;
		ReplayButton = null;
		TimerGO = null;
		DailyCompleted = null;
		DailyDescription = null;
		for(uint i = 0; i < DailyButtons.Length; i++) {
			DailyButtons[i] = null;
		}
		DailyButtons = null;
		CourseTexture = null;
		FriendLeaderboard = null;
		_currentDaily = null;
		_owner = null;
	}
	
	protected void Update()
	{
		// The timer only refreshes while the description is visible, and it stops updating once
		// the remaining time reaches zero.
		if(_currentDaily != null && DailyDescription.activeSelf)
		{
			string timerText = string.Empty;
			if(_currentDaily.GetRemainingTime().Ticks > 0)
			{
				TimeSpan remainingTimeToPlay = _currentDaily.GetRemainingTime();
				
				if (!RemainingTimeLabel.enabled) {
					RemainingTimeLabel.enabled = true;
				}
				if(remainingTimeToPlay.Ticks > 0) {
					// Hours is only the hours part (0 to 23), so 24 is added when a day remains.
					// For example, 1 day 3 h 5 min 9 s shows as "27:05:09".
					int remainingHours = remainingTimeToPlay.Hours;
					if(remainingTimeToPlay.Days > 0) {
						remainingHours += 24;
					}
					if(string.IsNullOrEmpty(timerText)) {
						RemainingTimeLabel.text = string.Format("{0}:{1:D2}:{2:D2}", remainingHours, remainingTimeToPlay.Minutes, remainingTimeToPlay.Seconds);
					}
					else {
						RemainingTimeLabel.text = timerText + string.Format("{0}:{1:D2}:{2:D2}", remainingHours, remainingTimeToPlay.Minutes, remainingTimeToPlay.Seconds);
					}
				}
				else {
					if(string.IsNullOrEmpty(timerText)) {
						RemainingTimeLabel.text = string.Format("{0}:{1:D2}:{2:D2}", 0, 0, 0);
					}
					else {
						RemainingTimeLabel.text = timerText + string.Format("{0}:{1:D2}:{2:D2}", 0, 0, 0);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the panel to a hidden, empty state, then applies completed or normal mode. With a
	/// null daily, only the reset happens.
	/// </summary>
	private void SetupMenuDailyDescription(WWWPlayer.Daily currentDaily)
	{
		CourseTexture.Activate(false);
		DailyCompleted.SetActive(false);
		DailyDescription.SetActive(true);
		RemainingTimeLabel.enabled = false;
		RemainingTimeLabel.text = string.Empty;
		
		ButtonGrid.SetActive(false);
		FriendLeaderboard.gameObject.SetActive(false);
		if(currentDaily != null) {
			// The timer object only shows while the daily still has time left.
			TimerGO.gameObject.SetActive(_currentDaily.GetRemainingTime().Ticks > 0);
			if(currentDaily.CurrentState == WWWPlayer.Daily.State.Completed) {
				SetCompletedDailyMainMenuData();
			}
			else {
				SetNormalDailyMainMenuData();
			}
		}
	}
	
	private void SetNormalDailyMainMenuData()
	{
		_retryDailyMode = false;
		ReplayButtonLabel.text = Localization.instance.Get("id_common_play");
	}
	
	/// <summary>
	/// A completed daily hides Play and shows Replay with the retry cost and the retry label.
	/// </summary>
	private void SetCompletedDailyMainMenuData()
	{
		_retryDailyMode = true;
		PlayButton.SetActive(false);
		CostLabel.text = _currentDaily.RetryCost.ToString();
		ReplayButton.SetActive(true);
		ReplayButtonLabel.text = Localization.instance.Get("id_daily_retry");
	}
	
	/// <summary>
	/// Has three outcomes. Offline shows a server error, a null daily shows "no daily", and
	/// otherwise the page is filled and the friends leaderboard is requested from the server. Init
	/// always passes offline as false.
	/// </summary>
	private void UpdateDailyDescriptionUI(WWWPlayer.Daily currentDaily, bool offline)
	{
		if(offline) {
			DailyCompleted.SetActive(false);
			FriendLeaderboard.gameObject.SetActive(false);
			OfflineErrorLabel.enabled = false;
			RemainingTimeLabel.enabled = false;
			PlayButton.SetActive(false);
			BackButton.SetActive(true);
			Accessing.enabled = true;
			Accessing.text = Localization.instance.Get("id_bundle_failToReachServer");
		}
		else if(currentDaily == null) {
			DailyCompleted.SetActive(false);
			FriendLeaderboard.gameObject.SetActive(false);
			OfflineErrorLabel.enabled = false;
			RemainingTimeLabel.enabled = false;
			PlayButton.SetActive(false);
			BackButton.SetActive(true);
			Accessing.enabled = true;
			Accessing.text = Localization.instance.Get("id_daily_no_daily_availaible");			
		}
		else {
			// Only the first DailyButtons entry is filled, and it is given the hole count, state
			// and restriction text.
			DailyButtons[0].SetDailyInfo(currentDaily.Data.NumberOfHoles, currentDaily.CurrentState, currentDaily.GetDailyRestrictionDescription());
			
			Accessing.enabled = false;
			SetCourseTexture();
			
			if(!ButtonGrid.activeSelf) {
				ButtonGrid.SetActive(true);
			}
			// In the completed case ReplayButton is left as SetCompletedDailyMainMenuData set it,
			// and only the cost label is refreshed.
			if(currentDaily.CurrentState != WWWPlayer.Daily.State.Completed) {
				PlayButton.SetActive(true);
				ReplayButton.SetActive(false);
			}
			else {
				PlayButton.SetActive(false);
				CostLabel.text = currentDaily.RetryCost.ToString();
			}
			
			if(!DailyDescription.activeSelf) {
				DailyDescription.SetActive(true);
			}
			if(!FriendLeaderboard.gameObject.activeSelf) {
				FriendLeaderboard.gameObject.SetActive(true);
			}
			// Sets up a social leaderboard for the daily's current day and leaderboard ID before
			// it is fetched.
			FriendLeaderboard.SetupDailyLeaderboard(gameObject, LeaderboardCollection.SOCIAL, currentDaily.CurrentDay, currentDaily.Leaderboard.Id, false, false);
			FriendLeaderboard.RetrieveLeaderboardFromServer();
		}
	}
	
	private void SetCourseTexture()
	{
		// CourseIndex is 1-based while the texture switcher takes a 0-based index, so course 1
		// maps to 0.
		int courseIndex = _currentDaily.Data.CourseIndex - 1;
		CourseTexture.SetCourseTexture("GUI/Texture/ScreenCourseSmall_", courseIndex, false, true, true);
	}
	
	/// <summary>
	/// Ignored while the owner's InputSelected is null or the connection check fails.
	/// </summary>
	public void OnDailySelected(int dailySelected)
	{
		if(Owner.InputSelected != null){
			bool isConnected = UnityService<WWWManager>.Instance.CheckPopupConnection();
			
			if(isConnected){
				UnityService<DailyManager>.Instance.SelectDaily(dailySelected);
				// The next level number chooses the course index, course info and level info, all
				// from the progression config, and these are stored for the gear-up and game
				// screens.
				int levelNumber = UnityService<DailyManager>.Instance.GetNextLevelToPlay();
				UnityService<TransientDataManager>.Instance.CurrentCourseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(levelNumber);
				UnityService<TransientDataManager>.Instance.CurrentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(levelNumber);
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(levelNumber);
				// The wind on the stored level info is reset before play begins.
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo.ResetWind();

				ShowGearUpMenu();
			}
		}
	}

	private void ShowGearUpMenu()
	{
		Owner.GoToGearUpMenu();
	}

	private void OnDownloadLevelNotification(bool succeeded)
	{
		if(succeeded)
		{
			// We can go to gear up
			ShowGearUpMenu();
		}
	}

	private void OnPlaySelected()
	{
		// A red timer label turns Play into a server-unreachable message.
		if(RemainingTimeLabel.color == Color.red) {
			MessagePopup.Instance.Show(Localization.instance.Get("id_bundle_failToReachServer"), Localization.instance.Get("id_common_ok"), null, string.Empty);
		}
		else {
			if(_retryDailyMode) {
				// The retry popup only opens if the connection check passes.
				bool isConnected = UnityService<WWWManager>.Instance.CheckPopupConnection();
				if(isConnected) {
					ShowRetryDailyPopup();
				}
			} else {
				UnityService<MarketingServices>.Instance.LogDailyStarted();
				OnDailySelected(0);
			}
		}
	}
	
	private void ShowRetryDailyPopup()
	{
		// Buttons are passed as No then Yes. The callback treats index 1 as Yes.
		MessagePopup.OnButtonClickHandler callback = RetryDailyPopupCallback;
		string header = Localization.instance.Get("id_daily_retry_popup_title");
		string costString = _currentDaily.RetryCost.ToString();
		string body = string.Format(Localization.instance.Get("id_daily_retry_popup_description"), costString);
		// The popup ID is stored on the owner so it can be tracked while the popup is open, and it
		// is cleared again in the callback.
		Owner.PopupUID = MessagePopup.Instance.Show(body, Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), callback, header);
	}

	private void RetryDailyPopupCallback(int buttonIndex, string buttonText)
	{
		Owner.PopupUID = string.Empty;
		if(buttonIndex == 1) {
			// When soft currency is below the retry cost, a second popup offers to go to the shop
			// instead of retrying.
			if(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency) < _currentDaily.RetryCost) {
				MessagePopup.OnButtonClickHandler callback = StorePopupCallback;
				string header = Localization.instance.Get("id_not_enough_money_title");
				string body = Localization.instance.Get("id_not_enough_money_popupMsg");
				Owner.PopupUID = MessagePopup.Instance.Show(body, Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), callback, header);
			} else {
				// The cost is read before RetryDaily runs, so the withdrawal uses the value the
				// player confirmed.
				int retryCost = _currentDaily.RetryCost;
				_retryDailyMode = false;
				_currentDaily.RetryDaily();
				
				_currentDaily.NbAttempt++;
				UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(WalletName.SoftCurrency, retryCost, "Daily - Retry");
				// The wallet change is flagged for saving, and then the daily starts through the
				// same path as Play, including its connection check.
				UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
				OnDailySelected(0);
			}
		}
	}
	
	private void StorePopupCallback(int buttonIndex, string buttonText)
	{
		Owner.PopupUID = string.Empty;
		if(buttonIndex == 1) {
			// Yes goes straight to the IAP shop through the game flow service.
			UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.IAPShop, 0, true);
		}
	}
}
