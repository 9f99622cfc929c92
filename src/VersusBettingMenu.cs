/*
 * Runs the versus (one-on-one) golf menu: it moves between sub-menu screens, starts ranked and
 * friendly matches, takes and refunds entry fees, and hands the chosen match to the game flow.
 * Awake sends a ping; a good result either loads the match lists or first clears ghost matches,
 * swapping in a separate callback while that runs. Match-manager events then drive the screens.
 * Several string id fields decide which pending request an incoming event belongs to. Navigation
 * works only while the connection check in GoToSubMenu passes. Every event hooked up in Awake or
 * InitMenu is detached again in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using UnityEngine;

public class VersusBettingMenu : BaseMenu
{
	/// <summary>
	/// Copied into friendly challenge creation data, and when true RequestFriendlyMatch also
	/// withdraws the entry fee.
	/// </summary>
	public bool IsBetting { get; set; }
	/// <summary>
	/// Game type picked on the single-game screen. PayEntryFee, PrepareMatchFromDataSettings, the
	/// ranked search and the back path from the friend list all read it, so it must be set before
	/// any of them run.
	/// </summary>
	private int _currentGameTypeId;
	/// <summary>
	/// When set, the next ranked search result is thrown away and the flag is cleared, so only that
	/// one result is ignored.
	/// </summary>
	private bool _cancelledFind;
	/// <summary>
	/// Slot of the match being resumed from the disconnect popup; -1 means no slot.
	/// </summary>
	private int _selectedSlot = -1;
	/// <summary>
	/// A non-empty value means a ranked join is in progress. It sends both OnJoinRequestCompleted
	/// and OnMatchDataRetrieved down their ranked-join branches, so friendly accept paths clear it
	/// first.
	/// </summary>
	private string _pendingJoinMatchId = string.Empty;
	/// <summary>
	/// Match waiting for its data to arrive before PlayMatch can load it.
	/// </summary>
	private string _pendingResumeMatchId = string.Empty;
	/// <summary>
	/// Shared by three flows: the game details screen, the level download that StartGame waits on,
	/// and the win/timeout popups that finish a match on dismiss. Any of them can overwrite it.
	/// </summary>
	private string _currentMatchId = string.Empty;
	/// <summary>
	/// Match named in the resume-now/resume-later popup, read back when the button is chosen.
	/// </summary>
	private string _retryPopupMatchId = string.Empty;
	/// <summary>
	/// Id of the blocking popup shown during ghost-match processing. It is non-empty only while
	/// that popup is up, so OnDestroy can close it.
	/// </summary>
	private string _processingGhostMatchesPopupId = string.Empty;
	/// <summary>
	/// Once the active list has been shown, OnMatchScoresChanged stops jumping to it on its own.
	/// </summary>
	private bool _hasGoneToActiveGameList = false;
	
	/// <summary>
	/// Called when the accept dialog for failing to load the match is dismissed.
	/// </summary>
	public Action OnAcceptFailedPopupDismissed = () => { };

	/// <summary>
	/// Maps the camera position to a screen by adding one, which skips None. Position 0 is Loading
	/// (1) and position 2 is ActiveGameList (3), matching the numbers each GoTo method passes to
	/// ChangePosition.
	/// </summary>
	private VersusMenuType CurrentSubMenu
	{
		get
		{
			return (VersusMenuType)this.CameraTransition.CurrentCameraPosition + 1;
		}
	}
	
	/// <summary>
	/// Each value is its camera position plus one: NewGameList is 2 for camera position 1, up to
	/// WeeklyLeaderboard at 7 for position 6. New screens must keep this offset.
	/// </summary>
	public enum VersusMenuType
	{
		None,
		Loading,
		NewGameList,
		ActiveGameList,
		SingleGameOption,
		FriendList,
		GameDetails,
		WeeklyLeaderboard,
	}
	
	public CameraTransition CameraTransition;
	
	public GameObject LoadingMenu;
	public VersusNewGameMenu VersusNewGameMenu;
	public VersusSingleGameMenu VersusSingleGameMenu;
	public VersusGameListMenu VersusGameListMenu;
	public VersusFriendListMenu VersusFriendListMenu;
	public VersusGameDetailsMenu VersusGameDetailsMenu;
	public VersusWeeklyLeaderboardMenu VersusWeeklyLeaderboardMenu;
	
	/// <summary>
	/// Links each sub-menu back to this menu, subscribes to badge, notification and match events,
	/// and sends the ping whose result decides how the menu loads.
	/// </summary>
	public void Awake()
	{
		UnityService<MarketingServices>.Instance.LogVisitMenu("Versus");

		// -1 means no disconnected match has been picked for resuming.
		this._selectedSlot = -1;

		this.VersusNewGameMenu.Owner = this;
		this.VersusSingleGameMenu.Owner = this;
		this.VersusGameListMenu.Owner = this;
		this.VersusFriendListMenu.Owner = this;
		this.VersusGameDetailsMenu.Owner = this;
		
		UnityService<TurnBasedMatchManager>.Instance.ResetRefreshedMatches();
		
		// Nothing else loads until OnConnectionCheckComplete runs. On failure the menu shows an
		// error and goes back; on success it loads the match lists.
		PingRequest pingRequest = new PingRequest();
		pingRequest.SetupRequest();
		
		UnityService<WWWManager>.Instance.Commit(pingRequest);
		pingRequest.OnCompleted += this.OnConnectionCheckComplete;

		UnityService<MenuBadgeManager>.Instance.OnNewBadge += OnNewBadgeCallback;

		// Match events are wired here, before any response can come in. ProcessGhostMatches may
		// detach them again for a while.
		RegisterMatchCallbacks();
		
		UnityService<DailyManager>.Instance.ForceGetAllDailiesIfNotAvailable();
		
		SetupNotificationListeners();
		InitBadges();
		ScheduledNotification.OnReady += OnScheduledNotificationReady;
		ScheduledNotification.OnUnreadChanged += OnScheduledNotificationUnreadChanged;		
		this.UpdateTotalNotificationsWidget();
	
		// Clear badges when returning to this menu
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.OneVSOne);
 		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Ranked);

	}
	
	/// <summary>
	/// The Escape key acts as the back button unless a message popup is on screen, so one key press
	/// never both closes a popup and leaves the screen.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing())
		{
			this.OnBackSelected();
		}

	}
	
	/// <summary>
	/// Back steps depend on the current screen. Loading and the two list screens leave versus mode
	/// and go back a context. Inner screens return to their parent. The friend list reopens the
	/// game option screen for the game type stored earlier. Nothing happens while InputSelected is
	/// null.
	/// </summary>
	public void OnBackSelected()
	{
		if (this.InputSelected != null)
		{
			switch (this.CurrentSubMenu)
			{
				case VersusMenuType.Loading:
					UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
					this.RequestBackTransition(0);
					break;
				case VersusMenuType.NewGameList:
					UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
					this.RequestBackTransition(0);
					break;
				case VersusMenuType.ActiveGameList:
					UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
					this.RequestBackTransition(0);
					break;
				case VersusMenuType.SingleGameOption:
					this.GoToNewGameListMenu();
					break;
				case VersusMenuType.WeeklyLeaderboard:
					// Back closes an open info popup first; only a second press leaves the
					// leaderboard.
					if (this.VersusWeeklyLeaderboardMenu.InfoPopupIsOpen)
					{
						this.VersusWeeklyLeaderboardMenu.OnInfoPopupClosed();
					}
					else
					{
						this.GoToPreviousMenu();
					}
					break;
				case VersusMenuType.GameDetails:
					this.GoToActiveGameListMenu();
					// Clears the opponent name set for sharing so it does not carry over to
					// another match.
					FacebookShareButton.OpponentName = string.Empty;
					break;
				case VersusMenuType.FriendList:
					this.GoToSingleGameOptionMenu(this._currentGameTypeId);
					break;
			}
		}
	}
	
	/// <summary>
	/// Loads right away if the match data is cached. If not, it stores the id and requests the
	/// data; OnMatchDataRetrieved picks up the load through _pendingResumeMatchId.
	/// </summary>
	public void PlayMatch(string matchId)
	{
		if (UnityService<TurnBasedMatchManager>.Instance.HasMatchData(matchId))
		{
			ProceedToLoadGame(matchId);
		}
		else
		{
			_pendingResumeMatchId = matchId;
			UnityService<TurnBasedMatchManager>.Instance.GetMatchData(matchId);
		}
	}
	
	public void AcceptMatch(string matchId)
	{
		// Clearing the pending join makes OnJoinRequestCompleted use its friendly branch: it pays
		// the fee when the game is a betting one, then loads the match.
		this._pendingJoinMatchId = string.Empty;
		UnityService<TurnBasedMatchManager>.Instance.JoinMatch(matchId);
	}
	
	public void DeclineMatch(string matchId)
	{
		// The match is declined without waiting for a reply, and the view returns to the active
		// list.
		this._pendingJoinMatchId = string.Empty;
		UnityService<TurnBasedMatchManager>.Instance.DeclineMatch(matchId);
		GoToActiveGameListMenu();
	}
	
	public void CancelMatch(string matchId)
	{
		UnityService<TurnBasedMatchManager>.Instance.CancelMatch(matchId);
		GoToActiveGameListMenu();
	}
	
	/// <summary>
	/// Logs the finished match as ranked or friendly, then handles it by state. Opponent left or
	/// opponent timeout counts as a win. A timeout by this player counts as a loss. Any other state
	/// finishes normally. A win popup for a ranked match delays finishing until it is dismissed.
	/// </summary>
	public void DoneMatch(string matchId)
	{
		TurnBasedMatchManager.MatchState matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(matchId);

		// Log game completion by match type
		if (UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId).IsRankedMatch())
		{
			UnityService<MarketingServices>.Instance.LogRankedGameCompleted();
		}
		else
		{
			UnityService<MarketingServices>.Instance.LogFriendlyGameCompleted();
		}
		
		if (matchState == TurnBasedMatchManager.MatchState.OpponentLeft)
		{
			HandleOpponentLeftMatch(matchId);
		}
		else if (matchState == TurnBasedMatchManager.MatchState.OpponentTimedOut)
		{
			HandleOpponentTimedOut(matchId);
		}
		else if (matchState == TurnBasedMatchManager.MatchState.ITimedOut)
		{
			HandlePlayerTimedOut(matchId);
		}
		else
		{
			CompleteDoneMatch(matchId);
		}
		
		// Check for ftue complete and log a versus attempt in addition to the ftue event
		if (UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEVersusComplete))
		{
			TurnBasedMatchManager.TurnBasedMatchWinning matchWin = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(matchId);
			// A tie is logged as a tutorial win, so only Losing gives a tutorial loss.
			switch (matchWin)
			{
				case(TurnBasedMatchManager.TurnBasedMatchWinning.Tied):
				case(TurnBasedMatchManager.TurnBasedMatchWinning.Winning):
					{
						UnityService<MarketingServices>.Instance.LogVersusTutorialWin();
						break;
					}
				case(TurnBasedMatchManager.TurnBasedMatchWinning.Losing):
					{
						UnityService<MarketingServices>.Instance.LogVersusTutorialLose();
						break;
					}
			}
		}
	}

	/// <summary>
	/// Leaves the match without waiting for a reply and returns to the active list.
	/// </summary>
	public void GiveUpMatch(string matchId)
	{
		UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(matchId);
		GoToActiveGameListMenu();
	}
	
	/// <summary>
	/// Undoes everything Awake, InitMenu, ProcessGhostMatches and ProceedToLoadGame subscribed,
	/// closes the ghost popup if it is up, drops the sub-menu references, and clears the transient
	/// flags so the next visit starts fresh.
	/// </summary>
	public void OnDestroy()
	{
		UnityService<MenuBadgeManager>.Instance.OnNewBadge -= OnNewBadgeCallback;

		this.UnregisterMatchCallbacks();
		
		this.UnregisterGhostMatchCallbacks();
		if (!string.IsNullOrEmpty(this._processingGhostMatchesPopupId))
		{
			MessagePopup.Instance.Hide(this._processingGhostMatchesPopupId);
			this._processingGhostMatchesPopupId = string.Empty;
		}

		UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= this.OnDownloadCompleted;

		this.CameraTransition = null;
		this.VersusNewGameMenu = null;
		this.VersusSingleGameMenu = null;
		this.VersusGameListMenu = null;
		this.VersusFriendListMenu = null;
		this.VersusGameDetailsMenu = null;
		this.VersusWeeklyLeaderboardMenu = null;

		this.UnsetupNotificationListeners();
		ScheduledNotification.OnReady -= this.OnScheduledNotificationReady;
		ScheduledNotification.OnUnreadChanged -= this.OnScheduledNotificationUnreadChanged;

		// Clearing this stops a later visit from jumping to the active list because of a flag left
		// from this one.
		UnityService<TransientDataManager>.Instance.ReturnToVersusActiveGames = false;
		UnityService<TurnBasedMatchManager>.Instance.ResetRefreshedMatches();
		UnityService<TransientDataManager>.Instance.CurrentJoiningMatchId = string.Empty;
	}
	
	/// <summary>
	/// Returns false and leaves the screen as it is when the connection popup check fails; callers
	/// then skip their camera move. Otherwise it hides every panel and shows the requested one.
	/// Loading and None are not in the switch, so for those every panel, including LoadingMenu,
	/// ends up hidden.
	/// </summary>
	private bool GoToSubMenu(VersusMenuType menuType)
	{
		bool connected = UnityService<WWWManager>.Instance.CheckPopupConnection();
		if (!connected)
		{
			return false;
		}

		this.LoadingMenu.gameObject.SetActive(false);
		this.VersusNewGameMenu.gameObject.SetActive(false);
		this.VersusSingleGameMenu.gameObject.SetActive(false);
		this.VersusGameListMenu.gameObject.SetActive(false);
		this.VersusFriendListMenu.gameObject.SetActive(false);
		this.VersusGameDetailsMenu.gameObject.SetActive(false);
		this.VersusWeeklyLeaderboardMenu.gameObject.SetActive(false);
		
		switch (menuType)
		{
			case VersusMenuType.NewGameList:
				this.VersusNewGameMenu.gameObject.SetActive(true);
				break;
			case VersusMenuType.SingleGameOption:
				this.VersusSingleGameMenu.gameObject.SetActive(true);
				break;
			case VersusMenuType.ActiveGameList:
				this.VersusGameListMenu.gameObject.SetActive(true);
				break;
			case VersusMenuType.FriendList:
				this.VersusFriendListMenu.gameObject.SetActive(true);
				break;
			case VersusMenuType.GameDetails:
				this.VersusGameDetailsMenu.gameObject.SetActive(true);
				break;
			case VersusMenuType.WeeklyLeaderboard:
				this.VersusWeeklyLeaderboardMenu.gameObject.SetActive(true);
				break;
		}

		return true;
	}
	
	public void GoToPreviousMenu()
	{
		// Applies the same plus-one mapping to the previous camera position. If the previous
		// position was 6, for example, this reopens WeeklyLeaderboard (7).
		if (GoToSubMenu((VersusMenuType)(this.CameraTransition.PreviousCameraPosition + 1)))
		{
			this.CameraTransition.ChangePosition(this.CameraTransition.PreviousCameraPosition);
		}
	}
	
	public void GoToNewGameListMenu()
	{
		if (GoToSubMenu(VersusMenuType.NewGameList)) 
		{
			this.CameraTransition.ChangePosition(1);
		}
	}

	/// <summary>
	/// From the new-game list with no matches, only a popup is shown and the view stays put.
	/// Otherwise the active list is shown at camera position 2.
	/// </summary>
	public void GoToActiveGameListMenu()
	{
		if (this.CurrentSubMenu == VersusMenuType.NewGameList &&
		    UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count == 0)
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_ranked_no_game"), Localization.instance.Get("id_common_ok"));
		}
		else if (GoToSubMenu(VersusMenuType.ActiveGameList))
		{
			// From here on, OnMatchScoresChanged no longer switches screens automatically.
			this._hasGoneToActiveGameList = true;
			this.CameraTransition.ChangePosition(2);
		}
	}
	
	/// <summary>
	/// The game type id is stored only after the screen switch succeeds. A failed connection check
	/// therefore leaves the earlier type in place.
	/// </summary>
	public void GoToSingleGameOptionMenu(int gameTypeId)
	{
		if (GoToSubMenu(VersusMenuType.SingleGameOption)) 
		{
			this._currentGameTypeId = gameTypeId;
			
			VersusGameData versusGameData = VersusGameDataSettings.Instance.GetVersusGameData(gameTypeId);
			
			this.VersusSingleGameMenu.VersusGameData.Init(versusGameData);
			this.VersusSingleGameMenu.VersusGameData.SetupNewGame();

			string yourFees = versusGameData.EntryFee.AddCommaBetweenThousand();
			// Both players pay the same entry fee, so one formatted value fills both labels.
			string opponentFees = yourFees;
			this.VersusSingleGameMenu.OpponentFees.text = opponentFees;
			this.VersusSingleGameMenu.YourFees.text = yourFees;

			// Common settings
			this.VersusSingleGameMenu.BonusFriendReward.text = versusGameData.BonusForInvitingFriend.AddCommaBetweenThousand();
			
			this.CameraTransition.ChangePosition(3);
		}
	}
	
	public void GoToFriendList()
	{
		if (GoToSubMenu(VersusMenuType.FriendList)) 
		{
			this.VersusFriendListMenu.Init();
			
			this.CameraTransition.ChangePosition(4);
		}
	}
	
	/// <summary>
	/// The camera moves right away. If the match data is not cached yet, the details screen is
	/// filled later by OnMatchDataRetrieved, using the id stored in _currentMatchId.
	/// </summary>
	public void GoToGameDetailsMenu(string matchId)
	{
		if (GoToSubMenu(VersusMenuType.GameDetails))
		{
			this._currentMatchId = matchId;
			
			this.CameraTransition.ChangePosition(5);

			if (!UnityService<TurnBasedMatchManager>.Instance.HasMatchData(matchId))
			{
				UnityService<TurnBasedMatchManager>.Instance.GetMatchData(matchId);
			}
			else
			{
				this.VersusGameDetailsMenu.Init(matchId);
				this.VersusGameDetailsMenu.VersusGameData.SetScorecardMatchInfo(UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId));
			}
		}
	}
	
	public void GoToWeeklyLeaderboardMenu()
	{
		if (GoToSubMenu(VersusMenuType.WeeklyLeaderboard))
		{
			this.CameraTransition.ChangePosition(6);
			this.VersusWeeklyLeaderboardMenu.Init();
		}
	}
	
	public void GoToStore()
	{
		this.RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
	}
	
	/// <summary>
	/// Withdraws the entry fee of the current game type in soft currency. The callers are a betting
	/// friendly challenge, creating or joining a ranked match, and accepting a betting friendly
	/// match. Each must set _currentGameTypeId first.
	/// </summary>
	private void PayEntryFee()
	{
		UnityService<MarketingServices>.Instance.LogBettingGamePaid(this._currentGameTypeId);
		
		UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(WalletName.SoftCurrency,
			VersusGameDataSettings.Instance.GetVersusGameData(this._currentGameTypeId).EntryFee,
		                                                                "Versus Betting - Entry Fee");
	}
	
	public void  RequestRandomMatch()
	{
		if (this.InputSelected != null)
		{
			UnityService<TransientDataManager>.Instance.CurrentVersusMode = TransientDataManager.VersusMode.Ranked;
			this.FindAvailableRankedMatch();
		}
	}
	
	/// <summary>
	/// Builds randomized match settings, sends the challenge, then switches to the active list.
	/// Nothing is sent if no hole settings exist for the current game type. The fee is taken only
	/// for betting challenges, after the challenge is sent.
	/// </summary>
	public void  RequestFriendlyMatch(string challengerId)
	{
		WWWPlayer.TurnBasedMatchCreationData creationData = new WWWPlayer.TurnBasedMatchCreationData();
		if (this.PrepareMatchFromDataSettings(ref creationData) == true)
		{
			creationData.IsBetting = IsBetting;
			creationData.IsRandomOpponent = false;
			
			UnityService<TurnBasedMatchManager>.Instance.IssueChallenge(challengerId, creationData);
			this.GoToActiveGameListMenu();

			UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFriendlyInviteSent();
			
			if (this.IsBetting)
			{
				this.PayEntryFee();
			}
		}
	}
	
	/// <summary>
	/// Clears any earlier join target so the next RankedMatchFound result starts a new attempt.
	/// Hides the back button while searching; a failed search turns it back on. The player's rank
	/// level and the stored game type go into the search.
	/// </summary>
	private void FindAvailableRankedMatch()
	{
		UnityService<TransientDataManager>.Instance.CurrentVersusMode = TransientDataManager.VersusMode.Ranked;

		this._pendingJoinMatchId = string.Empty;

		this.VersusSingleGameMenu.BackButton.SetActive(false);
		UnityService<TurnBasedMatchManager>.Instance.FindAvailableRankedPlayMatch(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel, this._currentGameTypeId);
	}
	
	/// <summary>
	/// A null match means the search request failed. A match with an empty id means no opponent is
	/// waiting, so this player creates a new match. Any other id is joined.
	/// </summary>
	private void OnAvailableRankedMatchFound(WWWPlayer.TurnBasedMatch receivedMatch)
	{
		if (this._cancelledFind)
		{
			// Do nothing
			this._cancelledFind = false;
			return;
		}
		
		if (receivedMatch != null)
		{
			if (string.IsNullOrEmpty(receivedMatch.Id))
			{
				this.HandleNoAvailableRankedMatch();
			}
			else
			{
				this.JoinFoundRankedMatch(receivedMatch.Id);
			}
		}
		else
		{
			this.HandleRankedMatchSearchFailed();
		}
	}
	
	private void JoinFoundRankedMatch(string matchId)
	{
		// Setting the pending id before joining lets OnJoinRequestCompleted see the reply as part
		// of this ranked join.
		this._pendingJoinMatchId = matchId;
		UnityService<TurnBasedMatchManager>.Instance.JoinRankedMatch(matchId);
	}
	
	private void HandleRankedMatchSearchFailed()
	{
		MessagePopup.Instance.Show(Localization.instance.Get("id_error_ConnectionFailed"), Localization.instance.Get("id_common_ok"));
		
		this.VersusSingleGameMenu.EnableButtonColider(true);
		this.VersusSingleGameMenu.BackButton.SetActive(true);
	}
	
	/// <summary>
	/// Starts a new ranked match on the device: selects no match (-1), fills the level, tee, wind,
	/// pin and cup data from random settings, then goes to GearUp. The in-progress marker and the
	/// stored creating game type let the next visit count an aborted attempt as a loss and refund
	/// its fee.
	/// </summary>
	private void HandleNoAvailableRankedMatch()
	{
		UnityService<TurnBasedMatchManager>.Instance.SelectMatch(-1);
		
		UnityService<TransientDataManager>.Instance.RandomizeLevelParameters = true;
		
		WWWPlayer.TurnBasedMatchCreationData creationData = new WWWPlayer.TurnBasedMatchCreationData();
		
		if (this.PrepareMatchFromDataSettings(ref creationData) == true)
		{
			creationData.IsRandomOpponent = true;
			
			// The first level in LevelsToPlay sets the course and level that will be played first.
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo(GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(creationData.LevelsToPlay[0]));
			UnityService<TransientDataManager>.Instance.CurrentCourseIndex = GameProgressionMapSettings.Instance.GetCourseIndexByLevelNumber(creationData.LevelsToPlay[0]);
			UnityService<TransientDataManager>.Instance.CurrentCourseInfo = GameProgressionMapSettings.Instance.GetCourseInfoByCourseIndex(
				UnityService<TransientDataManager>.Instance.CurrentCourseIndex);
			
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo.SetTeePosition(creationData.TeeStartPosition);
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelWindSpeed = creationData.WindSpeedRange;
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo.HolePlacementDifficulty = creationData.PinPlacement;
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo.CupSize = creationData.CupSize;
			
			UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData = creationData;
			
			// The same literal HandleInterruptedMatch checks for when deciding a random-match
			// creation never finished.
			UnityService<TransientDataManager>.Instance.MatchIdToSetInProgress = "NewRankedMatch";
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetCreatingRankedMatchTypeId(this._currentGameTypeId);
			
			// The fee is withdrawn before the context change. If creation stops partway,
			// OnFirstMatchListDataChanged returns it on a later visit.
			this.PayEntryFee();		
			this.RequestContextTransition(GameFlowContextGroup.ContextID.GearUp);
		}
	}
	
	/// <summary>
	/// Records the joining match id and requests its data. The start-or-leave decision is made in
	/// OnMatchDataRetrieved.
	/// </summary>
	private void HandleJoinedRankedMatch(string matchId)
	{
		this._pendingJoinMatchId = matchId;
		UnityService<TransientDataManager>.Instance.CurrentJoiningMatchId = this._pendingJoinMatchId;
		UnityService<TurnBasedMatchManager>.Instance.GetMatchData(this._pendingJoinMatchId);
	}
	
	/// <summary>
	/// Handles one case in priority order: a pending ranked join first, then a pending resume, then
	/// the open details screen. While a join is pending, data for any other match is ignored; an
	/// empty id gives up the join and searches again.
	/// </summary>
	private void OnMatchDataRetrieved(string matchId)
	{
		if (!string.IsNullOrEmpty(this._pendingJoinMatchId))
		{
			if (!string.IsNullOrEmpty(matchId))
			{
				if (matchId == this._pendingJoinMatchId)
				{
					// A joined match starts only if it has exactly two participants and more than
					// 10 minutes of turn time left. With 8 minutes left, for example, the player
					// leaves it and starts a new search.
					if (UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId).Participants.Count == 2 &&
						UnityService<TurnBasedMatchManager>.Instance.GetTurnTimeRemaining(matchId) > TimeSpan.FromMinutes(10))
					{
						this.StartJoinedRankMatch(matchId);
					}
					else
					{
						// Match is expired, do not start.
						UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(matchId);
						this.FindAvailableRankedMatch();
					}
				}
			}
			else
			{
				UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(this._pendingJoinMatchId);
				this.FindAvailableRankedMatch();
			}
		}
		else if (!string.IsNullOrEmpty(this._pendingResumeMatchId) && matchId == this._pendingResumeMatchId)
		{
			this.ProceedToLoadGame(this._pendingResumeMatchId);
		}
		else if (!string.IsNullOrEmpty(this._currentMatchId) && matchId == this._currentMatchId)
		{
			this.VersusGameDetailsMenu.Init(matchId);
			this.VersusGameDetailsMenu.VersusGameData.SetScorecardMatchInfo(UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId));
		}
	}
	
	/// <summary>
	/// A pending join id marks this reply as part of the ranked flow: a matching reply fetches
	/// data, anything else searches again. With no pending id, the reply belongs to a friendly
	/// accept: the game type is taken from the match, the fee is paid for betting games, and the
	/// game loads. A null reply shows an error.
	/// </summary>
	private void OnJoinRequestCompleted(WWWPlayer.TurnBasedMatch receivedMatch)
	{
		if (!string.IsNullOrEmpty(this._pendingJoinMatchId))
		{
			if (receivedMatch != null && this._pendingJoinMatchId == receivedMatch.Id)
			{
				this.HandleJoinedRankedMatch(receivedMatch.Id);
			}
			else
			{
				this.FindAvailableRankedMatch();
			}
		}
		else
		{
			if (receivedMatch != null)
			{
				this._currentGameTypeId = receivedMatch.GameTypeId;
				if (receivedMatch.IsFriendlyBettingGame)
				{
					this.PayEntryFee();
				}
				this.ProceedToLoadGame(receivedMatch.Id);
			}
			else
			{
				MessagePopup.Instance.Show(Localization.instance.Get("id_error_ConnectionFailed"), Localization.instance.Get("id_common_ok"), AcceptFailedPopupCallback);
				this.VersusSingleGameMenu.EnableButtonColider(true);
				this.VersusSingleGameMenu.BackButton.SetActive(true);
			}
		}
	}
	
	public void AcceptFailedPopupCallback(int buttonIndex, string buttonText)
	{
		this.OnAcceptFailedPopupDismissed.Invoke();
	}
	
	/// <summary>
	/// Returns false with nothing filled when the game type has no hole settings. Otherwise it sets
	/// the current game type and picks one tee, wind, hole difficulty and cup size at random.
	/// Random.Range with integer bounds excludes the upper bound, so with three tees the index is
	/// 0, 1 or 2. Each list must hold at least one entry.
	/// </summary>
	private bool PrepareMatchFromDataSettings(ref WWWPlayer.TurnBasedMatchCreationData creationData)
	{
		VersusGameHoleSettings vgd = VersusGameDataSettings.Instance.GetHoleSettingsForGameType(this._currentGameTypeId);
		
		if (vgd != null)
		{
			UnityService<TransientDataManager>.Instance.CurrentGameTypeId = this._currentGameTypeId;

			var possibleTeeStartPosition = vgd.AvailableTees[UnityEngine.Random.Range(0, vgd.AvailableTees.Count)];
			var possibleWindSpeed = vgd.AvailableWind[UnityEngine.Random.Range(0, vgd.AvailableWind.Count)];
			var possibleHoleDifficulty = vgd.AvailableHoleDifficulties[UnityEngine.Random.Range(0, vgd.AvailableHoleDifficulties.Count)];
			var possibleCupSize = vgd.AvailableCupSizes[UnityEngine.Random.Range(0, vgd.AvailableCupSizes.Count)];

			creationData.GameTypeId = this._currentGameTypeId;
			creationData.CupSize = possibleCupSize;
			creationData.TeeStartPosition = possibleTeeStartPosition;
			creationData.WindSpeedRange = possibleWindSpeed;
			creationData.PinPlacement = possibleHoleDifficulty;
			creationData.LevelsToPlay = UnityService<TurnBasedMatchManager>.Instance.GetLevelsForMatch(vgd);
			creationData.LimitOnPowerups = vgd.PowerUpUseLimit;
			creationData.AvailablePowerups = vgd.AvailablePowerUps;
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same lookup as the match-id overload below, except the next level comes from a slot number
	/// instead of a match id.
	/// </summary>
	private void RetrieveNextLevelInfo(bool updateTransientData, int slotNum, out int nextLevelNumber, out LevelInfo nextLevelInfo)
	{
		// A non-empty replay string means the opponent's last level must be watched first, so the
		// level number comes from that replay.
		if (UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.LastLevelReplayDeflatedInBase64.Length > 0)
		{
			LevelReplay nextLevelReplay = ReplayDataUtils.GetReplayFromDeflatedBase64(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.LastLevelReplayDeflatedInBase64);
			nextLevelNumber = nextLevelReplay.LevelNum;
			
			if (updateTransientData)
			{
				UnityService<TransientDataManager>.Instance.CurrentLevelReplay = nextLevelReplay;
				UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Replay;
			}
		}
		else
		{
			nextLevelNumber = UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(slotNum, WWWCache.Instance.LoginUserId);
			
			if (updateTransientData)
			{
				UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
			}
		}
		
		nextLevelInfo = GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(nextLevelNumber);
	}
	
	/// <summary>
	/// Loads the game first, then withdraws the fee, so the fee is taken only after the join passed
	/// its participant and time checks.
	/// </summary>
	private void StartJoinedRankMatch(string matchId)
	{
		this.ProceedToLoadGame(matchId);
		this.PayEntryFee();
	}
	
	/// <summary>
	/// Saves the ping result in LastPingSuccessFlag. On success, players who have not yet had ghost
	/// matches cleared go through that step before the normal lists load.
	/// </summary>
	private void OnConnectionCheckComplete(RequestResult result, PingRequest request)
	{
		if (result == RequestResult.Failed)
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_bundle_failToReachServer"), Localization.instance.Get("id_common_ok"), OnConnectionFailedPopupDismissed);
			WWWStashboard.LastPingSuccessFlag = false;
		}
		else
		{
			WWWStashboard.LastPingSuccessFlag = true;
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasClearedMatchesV2)
			{
				this.InitMenu();
			}
			else
			{
				this.ProcessGhostMatches();
			}
		}
	}
	
	/// <summary>
	/// Shows the new-game slots and requests every match; the list events that follow update the
	/// screens. The one-time legacy cleanup runs only until the profile records it as done.
	/// </summary>
	private void InitMenu()
	{
		this.VersusNewGameMenu.DisplayAllSlots();
		UnityService<TurnBasedMatchManager>.Instance.GetAllMatches();
		if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.IsLegacyMatchesRemoved)
		{
			UnityService<TurnBasedMatchManager>.Instance.LegacyMatchRemoved += OnLegacyMatchRemoved;
			UnityService<TurnBasedMatchManager>.Instance.GetAndRemoveAllLegacyMatches();
		}
	}
	
	/// <summary>
	/// Covers the screen with a popup while ghost matches are processed. The normal match callbacks
	/// are detached meanwhile, so list events cannot change the screens until
	/// InitAfterGhostMatchesProcess wires them back.
	/// </summary>
	private void ProcessGhostMatches()
	{
		_processingGhostMatchesPopupId = MessagePopup.Instance.Show(Localization.instance.Get("id_processing_active_matches"), string.Empty, true);
		this.UnregisterMatchCallbacks();
		this.RegisterGhostMatchCallbacks();
		UnityService<TurnBasedMatchManager>.Instance.GetAndProcessActiveGhostMatches();
	}

	private void OnGhostMatchesProcessed(int ghostMatchesTotalRefund)
	{
		MessagePopup.Instance.Hide(_processingGhostMatchesPopupId);
		_processingGhostMatchesPopupId = string.Empty;
		// The profile is marked as cleared before any refund popup, so a later visit skips this
		// step even if the popup is never dismissed.
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasClearedMatchesV2();
		// A refund greater than zero is reported before the menu continues; with no refund it
		// continues at once.
		if (ghostMatchesTotalRefund > 0)
		{
			string message = string.Format(Localization.instance.Get("id_active_matches_refund"),NumberExtension.AddCommaBetweenThousand(ghostMatchesTotalRefund));
			MessagePopup.Instance.Show(message,
									   Localization.instance.Get("id_common_ok"),
									   OnGhostMatchesPopupDismissed);
		}
		else
		{
			this.InitAfterGhostMatchesProcess();
		}
	}
	
	private void OnGhostMatchesPopupDismissed(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 0)
		{
			this.InitAfterGhostMatchesProcess();
		}
	}
	
	/// <summary>
	/// The menu may have been left while the popup was up, so callbacks are swapped back and lists
	/// loaded only if the versus betting context is still current.
	/// </summary>
	private void InitAfterGhostMatchesProcess()
	{
		// Only proceed if we are still on the versus context
		if (UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) == (uint)GameFlowContextGroup.ContextID.VersusBettingMain)
		{
			UnregisterGhostMatchCallbacks();
			RegisterMatchCallbacks();
			InitMenu();
		}
	}
	
	private void OnMatchListFailed()
	{
		MessagePopup.Instance.Show(Localization.instance.Get("id_versus_failToRetrieveMatches"), Localization.instance.Get("id_common_ok"), OnConnectionFailedPopupDismissed);
	}
	
	/// <summary>
	/// Button 0 runs the back path. From the loading screen that returns to single-player mode and
	/// the previous context.
	/// </summary>
	private void OnConnectionFailedPopupDismissed(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 0)
		{
			OnBackSelected();
		}
	}
	
	/// <summary>
	/// Detaches itself so this runs once, and records that legacy matches are gone so InitMenu
	/// stops asking. The popup appears only if at least one match was removed.
	/// </summary>
	private void OnLegacyMatchRemoved(int matchCount)
	{
		UnityService<TurnBasedMatchManager>.Instance.LegacyMatchRemoved -= OnLegacyMatchRemoved;
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetRemovedAllLegacyMatches();
		
		if (matchCount > 0)
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_versus_legacy_match_removed"),
			                           Localization.instance.Get("id_common_ok"));
		}
	}
	
	private void OnExpiredWaitingMatchRemoved()
	{
		MessagePopup.Instance.Show(Localization.instance.Get("id_versus_expired_waiting_for_join"),
		                           Localization.instance.Get("id_common_ok"));
	}
	
	/// <summary>
	/// Runs once on the first list update and then detaches itself; RegisterMatchCallbacks attaches
	/// it again after ghost processing. A return flag takes priority and opens the active list. An
	/// empty match list opens the new-game list. After that, an unfinished ranked creation, marked
	/// by a non-zero stored game type, has its entry fee refunded and the marker reset to 0.
	/// </summary>
	private void OnFirstMatchListDataChanged()
	{
		if (UnityService<TransientDataManager>.Instance.ReturnToVersusActiveGames)
		{
			UnityService<TransientDataManager>.Instance.ReturnToVersusActiveGames = false;
			this.GoToActiveGameListMenu();
		}
		else if (UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count == 0)
		{
			this.GoToNewGameListMenu();
		}
		
		UnityService<TurnBasedMatchManager>.Instance.MatchListDataChanged -= this.OnFirstMatchListDataChanged;
		
		// If we receive this event but the player has been creating a (betting) match,
		// it means the app could not complete the process. In that case we refund the bet.
		// We assume that a match being created was a ranked match.
		int rankedMatchInCreationGameTypeId = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetCreatingRankedMatchTypeId();
		if (rankedMatchInCreationGameTypeId != 0)
		{
			UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency,
			                                                               VersusGameDataSettings.Instance.GetVersusGameData(rankedMatchInCreationGameTypeId).EntryFee,
			                                                               "Versus Betting - New Ranked match aborted while creating");
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetCreatingRankedMatchTypeId(0);
		}
	}

	/// <summary>
	/// Runs on every list update after the one-shot handler above, because it was subscribed later.
	/// It redraws the slots, then looks for a turn that was cut off.
	/// </summary>
	private void OnMatchListDataChanged()
	{
		this.VersusGameListMenu.DisplayAllSlots();

		this.HandleInterruptedMatch();
	}
	
	/// <summary>
	/// Reads the saved in-progress match id. An empty id means nothing was interrupted. The
	/// creation marker counts as a ranked loss. A match that can no longer be found just clears the
	/// id. A known match uses up one retry: a count of 0 or more offers a resume, while -1 leaves
	/// the match and counts a ranked loss.
	/// </summary>
	private void HandleInterruptedMatch()
	{
		string lastPlayedMatchId = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetVersusMatchInProgressId();

		if (lastPlayedMatchId.Length > 0)
		{
			// If it's the special id we wrote because we were trying to find/join a random match, treat as DNF
			if (lastPlayedMatchId == "NewRankedMatch")
			{
				RankedPlayDataSettings.Instance.ApplyDefeat();

				UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);
				ShowMatchAbortedPopup("DNF Creating New Random match", null);
			}
			else
			{
				WWWPlayer.TurnBasedMatch match = UnityService<TurnBasedMatchManager>.Instance.GetMatch(lastPlayedMatchId);
				if (match == null)
				{
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);
				}
				else
				{
					int numRetriesLeft = UnityService<PersistentManager>.Instance.ProfilePlayerStats.DecrementVersusTurnRetriesLeft(match.Id);
					if (numRetriesLeft >= 0)
					{
						ShowMatchDisconnectedWarningPopup(match);
					}
					else
					{
						UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(lastPlayedMatchId);
						ShowMatchAbortedPopup("DNF while playing turn", match);
						
						if (match.IsRankedMatch())
						{
							RankedPlayDataSettings.Instance.ApplyDefeat();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Counts the abort and logs the detail text. With a match, the popup names its game type; with
	/// null, a generic aborted message is shown.
	/// </summary>
	private static void ShowMatchAbortedPopup(string abortedDetail, WWWPlayer.TurnBasedMatch match)
	{
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterVersusGamesAborted();
		UnityService<MarketingServices>.Instance.LogVersusGameAborted(abortedDetail);
		
		if (match != null)
		{
			string gameTypeName = VersusGameDataSettings.Instance.GetNameForGameType(match.GameTypeId);
			string popupMessage = string.Format(Localization.instance.Get("id_versus_disconnectedNoRetry"), gameTypeName);
			MessagePopup.Instance.Show(popupMessage,
			                           Localization.instance.Get("id_common_ok"));
		}
		else
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_versus_match_aborted"),
			                           Localization.instance.Get("id_common_ok"));
		}
	}
	
	/// <summary>
	/// Counts and logs a ranked win by cancellation, then shows the timeout message. The given
	/// callback runs when the popup closes.
	/// </summary>
	private static void ShowRankedMatchWonByCancellationPopup(string cancellationDetail, MessagePopup.OnButtonClickHandler acceptCallback = null)
	{
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterRankedGameWonbyCancellation();
		UnityService<MarketingServices>.Instance.LogRankedGameWonByCancellation(cancellationDetail);
		
		MessagePopup.Instance.Show(Localization.instance.Get("id_versus_ranked_match_timedout"),
		                           Localization.instance.Get("id_common_ok"),
		                           acceptCallback);
	}
	
	/// <summary>
	/// Clears the saved in-progress id first, so the same interruption is not handled twice. Stores
	/// the match id for the popup callback.
	/// </summary>
	private void ShowMatchDisconnectedWarningPopup(WWWPlayer.TurnBasedMatch match)
	{
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);
		
		this._retryPopupMatchId = match.Id;
		
		string gameTypeName = VersusGameDataSettings.Instance.GetNameForGameType(match.GameTypeId);
		string popupMessage = string.Format(Localization.instance.Get("id_versus_disconnectedCanRetry"), gameTypeName);
		
		MessagePopup.Instance.Show(popupMessage,
		                           Localization.instance.Get("id_versus_resumeNow"),
		                           Localization.instance.Get("id_versus_resumeLater"),
		                           this.OnMatchDisconnectedWarningPopupCallback,
		                           string.Empty,
		                           true);
	}
	
	/// <summary>
	/// Button 0 is resume now. It looks up the slot for the match; -1 means the match is no longer
	/// in a slot, so the retry is dropped. Any other button also drops the retry.
	/// </summary>
	private void OnMatchDisconnectedWarningPopupCallback(int buttonIndex, string buttonText)
	{
		if(buttonIndex == 0)
		{
			this._selectedSlot = UnityService<TurnBasedMatchManager>.Instance.GetSlotNumFromMatchId(this._retryPopupMatchId);
			if (this._selectedSlot == -1)
			{
				this._retryPopupMatchId = string.Empty;
			}
			else
			{
				this.PlayMatch(this._retryPopupMatchId);
			}
		}
		else
		{
			this._retryPopupMatchId = string.Empty;
		}
	}

	/// <summary>
	/// Does nothing unless the match data is already cached. It selects the match, picks Friendly
	/// or Ranked mode, and finds the next level without touching transient data. Built-in levels
	/// start at once. Other levels are downloaded first, and the match id is kept in
	/// _currentMatchId for the completion handler.
	/// </summary>
	private void ProceedToLoadGame(string matchId)
	{
		if (UnityService<TurnBasedMatchManager>.Instance.HasMatchData(matchId))
		{
			UnityService<TurnBasedMatchManager>.Instance.SelectMatch(matchId);
			UnityService<TransientDataManager>.Instance.CurrentVersusMode = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.IsFriendlyMatch() ? TransientDataManager.VersusMode.Friendly : TransientDataManager.VersusMode.Ranked;
			
			int nextLevelNumber;
			LevelInfo nextLevelInfo;
			this.RetrieveNextLevelInfo(false, matchId, out nextLevelNumber, out nextLevelInfo);
			
			if (UnityService<LevelDownloader>.Instance.IsBuiltInLevel(nextLevelInfo))
			{
				this.StartGame(matchId);
			}
			else
			{
				this._currentMatchId = matchId;
				UnityService<LevelDownloader>.Instance.OnDownloadCompleted += this.OnDownloadCompleted;
				
				UnityService<LevelDownloader>.Instance.DownloadLevel(nextLevelInfo);
			}
		}
	}
	
	/// <summary>
	/// Detaches itself so each download starts at most one game. A failed download leaves the
	/// player on this menu.
	/// </summary>
	private void OnDownloadCompleted(DownloadResult result)
	{
		UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= this.OnDownloadCompleted;
		if (result == DownloadResult.Succeeded)
		{
			this.StartGame(this._currentMatchId);
		}
	}
	
	/// <summary>
	/// Reads the replay from the manager's current match data, not from matchId, so the wanted
	/// match must already be selected; ProceedToLoadGame selects it first. Only when
	/// updateTransientData is true does it set Replay or Versus mode and store the replay.
	/// </summary>
	private void RetrieveNextLevelInfo(bool updateTransientData, string matchId, out int nextLevelNumber, out LevelInfo nextLevelInfo)
	{
		if (UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.LastLevelReplayDeflatedInBase64.Length > 0)
		{
			LevelReplay nextLevelReplay = ReplayDataUtils.GetReplayFromDeflatedBase64(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.LastLevelReplayDeflatedInBase64);
			nextLevelNumber = nextLevelReplay.LevelNum;
			
			if (updateTransientData)
			{
				UnityService<TransientDataManager>.Instance.CurrentLevelReplay = nextLevelReplay;
				UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Replay;
			}
		}
		else
		{
			nextLevelNumber = UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(matchId, WWWCache.Instance.LoginUserId);
			
			if (updateTransientData)
			{
				UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
			}
		}
		
		nextLevelInfo = GameProgressionMapSettings.Instance.GetLevelInfoByLevelNumber(nextLevelNumber);
	}

	/// <summary>
	/// Puts the game type, level, course and slot settings into transient data and tells the game
	/// flow to return here. The match is flagged in progress unless it is complete. The game then
	/// goes to Loading when the manager reports no next level (-1), otherwise to GearUp.
	/// </summary>
	public void StartGame(string matchId)
	{
		int nextLevelNumber;
		LevelInfo nextLevelInfo;
		this.RetrieveNextLevelInfo(true, matchId, out nextLevelNumber, out nextLevelInfo);
		
		UnityService<TransientDataManager>.Instance.CurrentGameTypeId = UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId).GameTypeId;
		UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo(nextLevelInfo);
		UnityService<TransientDataManager>.Instance.CurrentCourseIndex = GameProgressionMapSettings.Instance.GetCourseIndexByLevelNumber(nextLevelInfo.LevelNumber);
		UnityService<TransientDataManager>.Instance.CurrentCourseInfo = GameProgressionMapSettings.Instance.GetCourseInfoByCourseIndex(
			UnityService<TransientDataManager>.Instance.CurrentCourseIndex);

		UnityService<TurnBasedMatchManager>.Instance.ConfigureLevelWithCurrentSlotSettings(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
				
		UnityService<TransientDataManager>.Instance.PreviousContextID = GameFlowContextGroup.ContextID.VersusBettingMain;
		
		// In replay mode, the level being replayed is remembered as well.
		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
		{
			UnityService<TransientDataManager>.Instance.ReplayedLevelNumber = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber;
		}
		
		if (UnityService<TurnBasedMatchManager>.Instance.GetMatchState(matchId) != TurnBasedMatchManager.MatchState.GameComplete)
		{
			UnityService<TransientDataManager>.Instance.MatchIdToSetInProgress = matchId;
		}
		
		if (UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId) == -1)
		{
			this.RequestContextTransition(GameFlowContextGroup.ContextID.Loading);
		}
		else
		{
			this.RequestContextTransition(GameFlowContextGroup.ContextID.GearUp);
		}
	}
	
	public void OnCurrencySelected()
	{
		this.RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
	}
	
	/// <summary>
	/// A ranked match scores a victory, and the match is finished only after the popup is
	/// dismissed, using _currentMatchId. A friendly match is finished right away with the
	/// opponent-error flag set.
	/// </summary>
	private void HandleOpponentLeftMatch(string matchId)
	{
		// Being it betting or not, you win if your opponent left the game.
		if (UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId).IsRankedMatch())
		{
			RankedPlayDataSettings.Instance.ApplyVictory();

			this._currentMatchId = matchId;
			ShowRankedMatchWonByCancellationPopup("opponent gave up", OnMatchWonPopupDismissed);
		}
		else
		{
			this.CompleteDoneMatch(matchId, true);
		}
	}

	/// <summary>
	/// Same as the opponent-left case, but the popup shows the opponent-timeout text and does not
	/// count a win by cancellation.
	/// </summary>
	private void HandleOpponentTimedOut(string matchId)
	{
		// Being it betting or not, you win if your opponent timed out.
		if (UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId).IsRankedMatch())
		{
			RankedPlayDataSettings.Instance.ApplyVictory();

			this._currentMatchId = matchId;
			MessagePopup.Instance.Show(Localization.instance.Get("id_versus_opponentTimedoutDetails"),
			                           Localization.instance.Get("id_common_ok"),
			                           OnMatchWonPopupDismissed);
		}
		else
		{
			this.CompleteDoneMatch(matchId, true);
		}
	}
	
	private void OnMatchWonPopupDismissed(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 0)
		{
			this.CompleteDoneMatch(this._currentMatchId, true);
		}
	}

	/// <summary>
	/// When the opponent caused the end, the versus bonus job is completed: the tutorial job if
	/// that job is active, otherwise the regular checks. The finish request is recorded and then
	/// sent. The return flag is set and the view moves to the active list.
	/// </summary>
	private void CompleteDoneMatch(string matchId, bool completeOnOpponentError = false)
	{
		if (completeOnOpponentError)
		{
			if (NFtueManager.Instance.InFtue && 
				UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentFTUEJobIndex == (int)BonusJobsManager.FTUEJobType.CompleteVersusGame)
			{
				UnityService<BonusJobsManager>.Instance.CompleteFTUEBonusJob(BonusJobsManager.FTUEJobType.CompleteVersusGame, true);
			}
			else
			{
				// Force complete the versus game job if it's the current jobs
				UnityService<BonusJobsManager>.Instance.CheckForcingVersusGameResult();
				UnityService<BonusJobsManager>.Instance.CheckForBonusJobsPopupGameResult();
			}
		}

		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingFinishRequest(matchId, WWWCache.Instance.LoginUserId);
		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendFinishRequest(matchId);
		
		UnityService<TransientDataManager>.Instance.ReturnToVersusActiveGames = true;
		this.GoToActiveGameListMenu();
	}

	/// <summary>
	/// A ranked match scores a defeat, and the match is left only after the popup is dismissed. A
	/// friendly match is left right away.
	/// </summary>
	private void HandlePlayerTimedOut(string matchId)
	{
        // Being it betting or not, you lose if you timed out
        if (UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId).IsRankedMatch())
        {
			RankedPlayDataSettings.Instance.ApplyDefeat();
			
			this._currentMatchId = matchId;
			MessagePopup.Instance.Show(Localization.instance.Get("id_versus_youTimedOutDetails"),
			                           Localization.instance.Get("id_common_ok"),
			                           OnPlayerTimedOutPopupDismissed);
        }
        else
        {
			this.CompletePlayerTimedOutMatch(matchId);
        }
	}
	
	private void OnPlayerTimedOutPopupDismissed(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 0)
		{
			this.CompletePlayerTimedOutMatch(this._currentMatchId);
		}
	}
	
	/// <summary>
	/// Leaves the match, sets the return flag and shows the active list.
	/// </summary>
	private void CompletePlayerTimedOutMatch(string matchId)
	{
		UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(matchId);
		UnityService<TransientDataManager>.Instance.ReturnToVersusActiveGames = true;
		this.GoToActiveGameListMenu();
	}
	
	/// <summary>
	/// Resets ranked and one-vs-one badges as they arrive while this menu is open, and syncs
	/// matches so the lists show the change.
	/// </summary>
	private void OnNewBadgeCallback(BadgeCategory category, int newCount, IDictionary payload)
	{
		if(category == BadgeCategory.Ranked)
		{
			// Clear badges while this menu is shown
			UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Ranked);
		}
		else if (category == BadgeCategory.OneVSOne)
		{
			// Clear badges while this menu is shown
			UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.OneVSOne);
		}

		if (category == BadgeCategory.OneVSOne || category == BadgeCategory.Ranked)
		{
			UnityService<TurnBasedMatchManager>.Instance.SyncMatches();
		}
	}
	
	/// <summary>
	/// Updates the changed match in the list. Before the active list has been visited, a match
	/// whose turn is now this player's opens that list automatically.
	/// </summary>
	private void OnMatchScoresChanged(WWWPlayer.TurnBasedMatch receivedMatch)
	{ 
		this.VersusGameListMenu.UpdateMatchInfo(receivedMatch);
		if(!this._hasGoneToActiveGameList && UnityService<TurnBasedMatchManager>.Instance.GetMatchState(receivedMatch.Id) == TurnBasedMatchManager.MatchState.MyTurn)
		{
			this.GoToActiveGameListMenu();
		}
	}
    
	/// <summary>
	/// Leaves the loading screen for the new-game list once match info has arrived. Any other
	/// screen stays as it is.
	/// </summary>
	private void OnMatchInfoRequestFinished()
	{
		if (this.CurrentSubMenu == VersusMenuType.Loading)
		{
			this.GoToNewGameListMenu();
		}
	}
	
	private void OnScheduledNotificationReady()
	{
		this.UpdateTotalNotificationsWidget();
	}
	
	private void OnScheduledNotificationUnreadChanged(ScheduledNotification.Identifier id)
	{
		this.UpdateTotalNotificationsWidget();
	}
	
	/* VERSUS BADGE MANAGEMENT */
	private void SetupNotificationListeners()
	{
		UnityService<MenuBadgeManager>.Instance.OnNewBadge += this.OnNewBadge;
        UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged += this.OnBadgeCountChanged;
    }
    
	private void UnsetupNotificationListeners()
	{
		UnityService<MenuBadgeManager>.Instance.OnNewBadge -= this.OnNewBadge;
		UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged -= this.OnBadgeCountChanged;
	}
    
    
	/// <summary>
	/// Only receives the new-badge event; the widget total is updated through the count-changed
	/// event instead.
	/// </summary>
	private void OnNewBadge(BadgeCategory category, int badgeCount, IDictionary data)
	{
		if (data != null)
		{
		}
	}
    
    /// <summary>
	/// Notification of badge count change event.
    /// </summary>
    /// <param name="category">Category.</param>
	/// <param name="newCount">New count.</param>
	private void OnBadgeCountChanged(BadgeCategory category, int newCount)
    {
        this.UpdateTotalNotificationsWidget();
    }
    
    /// <summary>
    /// Removes outstanding notifications from previous usage of this menu.
    /// </summary>
    private void InitBadges()
    {
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.None);
		UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Other);
        this.UpdateTotalNotificationsWidget();
    }
    
    /// <summary>
    /// Adds five counts into one number: the one-vs-one and ranked badges plus three groups of
    /// unread scheduled notifications. For example, 2 + 1 + 0 + 3 + 0 gives 6. Both list menus show
    /// the same total.
    /// </summary>
    private void UpdateTotalNotificationsWidget()
    {
        int badgeCount = 0;
		
		badgeCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.OneVSOne);
		badgeCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.Ranked);
		badgeCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kMyGolferIds);
		badgeCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kDailyMapNotificationIds);
		badgeCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kNewJobsIds);
        
		this.VersusNewGameMenu.UpdateNotification(badgeCount);
		this.VersusGameListMenu.UpdateNotification(badgeCount);
	}
	
	/// <summary>
	/// OnFirstMatchListDataChanged is added before OnMatchListDataChanged on the same event, so on
	/// the first update the screen choice is made before the slots are redrawn.
	/// </summary>
	private void RegisterMatchCallbacks()
	{
		UnityService<TurnBasedMatchManager>.Instance.MatchListDataChanged += this.OnFirstMatchListDataChanged;
		UnityService<TurnBasedMatchManager>.Instance.MatchListDataChanged += this.OnMatchListDataChanged;
		UnityService<TurnBasedMatchManager>.Instance.MatchScoresChanged += this.OnMatchScoresChanged;
		UnityService<TurnBasedMatchManager>.Instance.RankedMatchFound += this.OnAvailableRankedMatchFound;
		
		UnityService<TurnBasedMatchManager>.Instance.MatchDataReceived += this.OnMatchDataRetrieved;
		UnityService<TurnBasedMatchManager>.Instance.JoinRequestCompleted += this.OnJoinRequestCompleted;
		
		UnityService<TurnBasedMatchManager>.Instance.ExpiredWaitingMatchRemoved += this.OnExpiredWaitingMatchRemoved;

		UnityService<TurnBasedMatchManager>.Instance.MatchListFailed += this.OnMatchListFailed;
		UnityService<TurnBasedMatchManager>.Instance.MatchInfoRequestFinished += this.OnMatchInfoRequestFinished;
	}

	/// <summary>
	/// Also detaches the legacy-removal handler that InitMenu may have attached, so OnDestroy
	/// clears it even if the cleanup never reported back.
	/// </summary>
	private void UnregisterMatchCallbacks()
	{
		UnityService<TurnBasedMatchManager>.Instance.MatchListDataChanged -= this.OnFirstMatchListDataChanged;
		UnityService<TurnBasedMatchManager>.Instance.MatchListDataChanged -= this.OnMatchListDataChanged;
		UnityService<TurnBasedMatchManager>.Instance.MatchScoresChanged -= this.OnMatchScoresChanged;
		UnityService<TurnBasedMatchManager>.Instance.RankedMatchFound -= this.OnAvailableRankedMatchFound;
		
		UnityService<TurnBasedMatchManager>.Instance.MatchDataReceived -= this.OnMatchDataRetrieved;
		UnityService<TurnBasedMatchManager>.Instance.JoinRequestCompleted -= this.OnJoinRequestCompleted;
		
		UnityService<TurnBasedMatchManager>.Instance.LegacyMatchRemoved -= this.OnLegacyMatchRemoved;
		
		UnityService<TurnBasedMatchManager>.Instance.ExpiredWaitingMatchRemoved -= this.OnExpiredWaitingMatchRemoved;
		
		UnityService<TurnBasedMatchManager>.Instance.MatchListFailed -= this.OnMatchListFailed;
		UnityService<TurnBasedMatchManager>.Instance.MatchInfoRequestFinished -= this.OnMatchInfoRequestFinished;
	}
	
	/// <summary>
	/// Active only while ghost matches are processed; it replaces the normal match callbacks for
	/// that time.
	/// </summary>
	private void RegisterGhostMatchCallbacks()
	{
		UnityService<TurnBasedMatchManager>.Instance.GhostMatchesProcessed += OnGhostMatchesProcessed;
	}
	
	private void UnregisterGhostMatchCallbacks()
	{
		UnityService<TurnBasedMatchManager>.Instance.GhostMatchesProcessed -= OnGhostMatchesProcessed;
	}
}
