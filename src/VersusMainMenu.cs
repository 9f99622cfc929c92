/*
 * Runs the versus match menu: it checks the server connection, shows either the player's
 * turn-based match list or a not-connected panel, and routes a chosen match into gameplay. Awake
 * subscribes to match manager, login and badge events, and OnDestroy removes each of them. Event
 * callbacks only set dirty flags, and Update applies those flags once per frame according to the
 * current sub-menu. A chosen match goes through slot lookup, timeout handling and an optional
 * join, then ProceedToLevelInfoMenu, an optional level download and StartGame. _selectedSlot,
 * _pendingSlotNum and _ignoreInputs carry the selection and the input lock between these steps and
 * the popup callbacks.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class VersusMainMenu : BaseMenu
{
	/// <summary>
	/// None lasts until the opening tween finishes. Update and OnBackSelected only act in Main or
	/// StrokesGame, so the back key does nothing during that first transition.
	/// </summary>
	public enum SubMenu
	{
		None,
		Main,
		StrokesGame
	}
	
	/// <summary>
	/// Update wraps _syncTimer back to zero once it passes this many seconds.
	/// </summary>
	private const float _timeBetweenMatchSyncs = 15f;
	private const float _rankedMatchOpponentTurnTimeOut = 1;
	
	/// <summary>
	/// Holds -1 when no match is selected. Every lookup through GetSlotNumFromMatchId is checked
	/// against -1 before the slot is used.
	/// </summary>
	private int _selectedSlot;
	/// <summary>
	/// Copied from _selectedSlot when a confirmation popup opens, so the Yes callback acts on the
	/// slot that was selected when the question was asked.
	/// </summary>
	private int _pendingSlotNum;
	
	private SubMenu _currentSubMenu;
	public float TransitionTime = 0.5f;
	public float MaxNamePixelWidth = 450f;
	
	/// <summary>
	/// Set by event callbacks and cleared by Update, so several list changes in one frame lead to a
	/// single rebuild, and only while the Main sub-menu is active.
	/// </summary>
	private bool _gameListDirty;
	/// <summary>
	/// Stays set until the sub-menu is StrokesGame, so data that arrives during a transition is
	/// applied once the detail panel is current.
	/// </summary>
	private bool _strokesGameDisplayDirty;
	/// <summary>
	/// The match shown in the stroke detail panel. It is only assigned when the menu is reopened
	/// after gameplay.
	/// </summary>
	private WWWPlayer.TurnBasedMatch _strokesMatch = null;
	private float _syncTimer;
	/// <summary>
	/// A join arms _connectingPopupTimer with this delay, and the popup appears only if the join is
	/// still pending when it runs out. For example, a join that completes after 0.1 s zeroes the
	/// timer, so the popup is never shown.
	/// </summary>
	private float _delayBeforeShowingConnectingPopup = 0.25f;
	private float _connectingPopupTimer = 0f;
	/// <summary>
	/// Stays empty until the connecting popup is actually shown, and OnJoinRequestCompleted hides
	/// the popup only when this is non-empty.
	/// </summary>
	private string _connectingPopupId = string.Empty;
	/// <summary>
	/// Set when the user presses the connecting popup's button. The next join completion is then
	/// dropped and this flag is cleared.
	/// </summary>
	private bool _cancelledJoin = false;
	private Transform _accessingLabelCachedTransform = null;
	/// <summary>
	/// True from TestConnection until OnGameListGenerated. While true, both new-game buttons do
	/// nothing.
	/// </summary>
	private bool _fetchingMatches = false;
	private bool _displayingStrokesResultsAfterReturnFromGameplay = false;
	/// <summary>
	/// The match offered for resume after an interrupted session. OnRetryMatchDataReceived proceeds
	/// only for this id.
	/// </summary>
	private string _pendingRetryMatchId;
	
    public VersusGameListDisplay GameListDisplay = null;
    public VersusStrokeGameDisplay StrokeGameDisplay = null;
    
    public UILabel AccessingLabel = null;
    public UILabel Title = null;
    
    public GameObject FacebookButton = null;
    public GameObject PlayButton = null;
    public GameObject DoneButton = null;
    public GameObject BackButton = null;
    public GameObject NextButton = null;
    
    public GameObject RankedButton = null;
    public GameObject FriendlyButton = null;
    /// <summary>
    /// Off-screen offset for panel slides, equal to Screen.width plus this gap. On a
    /// 1024-pixel-wide screen the default gives 1074.
    /// </summary>
    public int MenuPositionGap = 50;
    public EaseType SubMenuEaseInTransition = EaseType.EaseOutCubic;
    public EaseType SubMenuEaseOutTransition = EaseType.EaseInCubic;
    public Color TextGreenColor = new Color(.31f, .92f, .28f);
    public Color TextRedColor = new Color(.88f, .22f, .22f);
    public Color TextBlueColor = new Color(.2f, .5f, 1.0f);
    
	public GameObject NotConnectedObject = null;
	public UILabel NotConnectedLabel = null;
	public UITexture NotConnectedTexture = null;
	public Material RankedTexture = null;
	public Material FriendlyTexture = null;
    
    /// <summary>
    /// Both flags are computed in Start from CurrentVersusMode, so both stay false for any other
    /// mode.
    /// </summary>
    private bool _isRankedMode;
    private bool _isFriendlyMode;
	private FacebookLoginButton _cacheFacebookLoginButton = null;
    
    #region Unity Callbacks
    
    public void Awake()
    {
		UnityService<MarketingServices>.Instance.LogVisitMenu("Versus");
		
		_currentSubMenu = SubMenu.None;
		_selectedSlot = -1;
		
		// Any mode other than Friendly gets the ranked title.
		Title.text = Localization.instance.Get(UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Friendly ? "id_title_friendly" : "id_title_ranked");
		
		// Each of these handlers is removed in OnDestroy; a handler left attached would keep
		// calling into a destroyed menu.
		UnityService<TurnBasedMatchManager>.Instance.MatchListDataChanged += OnMatchListDataChanged;
		UnityService<TurnBasedMatchManager>.Instance.MatchScoresChanged += OnMatchScoresChanged;
		UnityService<TurnBasedMatchManager>.Instance.JoinRequestCompleted += OnJoinRequestCompleted;
		UnityService<TurnBasedMatchManager>.Instance.MatchDataReceived += OnRetryMatchDataReceived;
        ListenPushNotifications();
		
		GameListDisplay.SetNoGameMaterial(RankedTexture, FriendlyTexture);
		// The list stays hidden until the connection check or a Facebook login decides to show it.
		GameListDisplay.DisplayGameList(false);
		
		// The component is cached so that OnDestroy removes the handler from the same instance it
		// was added to.
		_cacheFacebookLoginButton = FacebookButton.GetComponent<FacebookLoginButton>();
		_cacheFacebookLoginButton.OnFacebookLoginSuccess += FacebookLoginSuccess;
		
		_accessingLabelCachedTransform = AccessingLabel.transform;
    }
	
	/// <summary>
	/// After a Facebook login the full match list is requested. The results come back through
	/// MatchListDataChanged and mark the list dirty.
	/// </summary>
	private void FacebookLoginSuccess()
	{
		UnityService<TurnBasedMatchManager>.Instance.GetAllMatches();
		NotConnectedObject.SetActive(false);
		GameListDisplay.DisplayGameList(true);
		AccessingLabel.gameObject.SetActive(false);
	}
    
    public void Start()
    {
		_syncTimer = 0;
		
		// When returning from a versus game, the menu starts in StrokesGame with the detail panel
		// centred and the list parked off-screen to the left. OnAnimTweenInFinished then fills the
		// panel.
		if (UnityService<TransientDataManager>.Instance.ReturnToVersusGameScore)
		{
			_currentSubMenu = SubMenu.StrokesGame;
			// The slot is looked up from the match that was just played, so the detail panel's
			// buttons act on that match.
			_selectedSlot = UnityService<TurnBasedMatchManager>.Instance.GetSlotNumFromMatchId(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id);
			StrokeGameDisplay.gameObject.SetActive(true);
			StrokeGameDisplay.CachedTransform.localPosition = Vector3.zero;
			GameListDisplay.CachedTransform.localPosition = new Vector3(-(Screen.width + MenuPositionGap), 0, 0);
			// The accessing label is moved with the list so that it stays hidden together with it.
			_accessingLabelCachedTransform.localPosition = GameListDisplay.CachedTransform.localPosition;
		}
		
		_isRankedMode = (UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Ranked);
		_isFriendlyMode = (UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Friendly);
		RankedButton.gameObject.SetActive(_isRankedMode);
		// The mode button is activated at zero scale, so it stays invisible until something scales
		// it up.
		RankedButton.transform.localScale = Vector3.zero;
		FriendlyButton.gameObject.SetActive(_isFriendlyMode);
		FriendlyButton.transform.localScale = Vector3.zero;
		
		NotConnectedObject.SetActive(false);
		
		// Opening the menu clears the badge count for the current mode's category.
		if (_isRankedMode)
		{
			UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Ranked);
		}
		if (_isFriendlyMode)
		{
			UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.OneVSOne);
		}
    }
    
    public void OnDestroy()
    {
        UnlistenPushNotifications();
		_cacheFacebookLoginButton.OnFacebookLoginSuccess -= FacebookLoginSuccess;
		
		UnityService<TurnBasedMatchManager>.Instance.MatchListDataChanged -= OnMatchListDataChanged;
		UnityService<TurnBasedMatchManager>.Instance.MatchScoresChanged -= OnMatchScoresChanged;
		UnityService<TurnBasedMatchManager>.Instance.JoinRequestCompleted -= OnJoinRequestCompleted;
		UnityService<TurnBasedMatchManager>.Instance.MatchDataReceived -= OnRetryMatchDataReceived;
		// Also detaches a download handler that may still be pending; removing a delegate that was
		// never added has no effect in C#.
		UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= OnDownloadCompleted;
		
		// The material is cleared before the texture reference is dropped, while the texture can
		// still be reached.
		NotConnectedTexture.material = null;
		NotConnectedTexture = null;
		RankedTexture = null;
		FriendlyTexture = null;
		NotConnectedObject = null;
		GameListDisplay = null;
		StrokeGameDisplay = null;
		
		AccessingLabel = null;
		Title = null;
		
		FacebookButton = null;
		PlayButton = null;
		DoneButton = null;
		NextButton = null;
    }
    
    protected override void Update()
    {
        base.Update();
        
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // The escape key acts as back only when no popup is open, so it cannot also close or
            // bypass a dialog.
            if(!MessagePopup.Instance.IsShowing())
            {
				OnBackSelected();
			}
		}
		
		// Once the player has both a valid cookie and a Facebook login, the Facebook button is
		// hidden every frame.
		if (WWWCache.Instance.IsCookieValid && FacebookManager.Instance.IsLoggedIn())
		{
			FacebookButton.SetActive(false);
		}
		
		_syncTimer += Time.deltaTime;
		
		if (_syncTimer > _timeBetweenMatchSyncs)
		{
			_syncTimer = 0f;
		}
		
		// A timer of zero means disarmed. The popup is shown only on the frame when an armed timer
		// crosses zero, so it appears at most once per join.
		if (_connectingPopupTimer > 0f)
		{
			_connectingPopupTimer -= Time.deltaTime;
			if (_connectingPopupTimer <= 0f)
			{
				_connectingPopupId = MessagePopup.Instance.Show(Localization.instance.Get("id_common_accessing"), Localization.instance.Get("id_common_cancel"), ConnectionPopupCallback, string.Empty, false);
			}
		}
		
		// The list is rebuilt only while Main is active, and its timers tick every frame there.
		if (_currentSubMenu == SubMenu.Main)
		{
			if (_gameListDirty)
			{
				_gameListDirty = false;
				UpdateGameListUI();
			}
			GameListDisplay.UpdateGameListTimers();
		}
		
		if (_strokesGameDisplayDirty)
		{
			if (_currentSubMenu == SubMenu.StrokesGame)
			{
				_strokesGameDisplayDirty = false;
				StrokeGameDisplay.UpdateGameData(_strokesMatch, _displayingStrokesResultsAfterReturnFromGameplay);
			}
		}
    }
    #endregion

	private bool _ignoreInputs = false;
    
    #region Connection Methods
    
	/// <summary>
	/// Either button press counts as cancelling the pending join.
	/// </summary>
	private void ConnectionPopupCallback (int buttonIndex, string buttonText)
	{
		_cancelledJoin = true;
	}
	
	/// <summary>
	/// Reports the result of the join started in OnPlayGameSelected. On success it continues with
	/// the slot stored in _selectedSlot.
	/// </summary>
	private void OnJoinRequestCompleted(WWWPlayer.TurnBasedMatch receivedMatch)
	{
		// The cancelled case returns before the timer is reset. This is consistent because the
		// popup could only have been shown after the timer had already expired.
		if (_cancelledJoin)
		{
			_cancelledJoin = false;
			return;
		}
		
        if (!string.IsNullOrEmpty(_connectingPopupId))
		{
        	MessagePopup.Instance.Hide(_connectingPopupId);
		}
		_connectingPopupTimer = 0f;
        if (receivedMatch != null)
        {
			ProceedToLevelInfoMenu();
        }
        else 
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_error_ConnectionFailed"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
		}
	}

    /// <summary>
    /// The interrupted-session check runs before the list is marked dirty, because the check needs
    /// the freshly loaded matches to look up the stored match.
    /// </summary>
    private void OnMatchListDataChanged()
	{
		HandleInterruptedMatch();
		
		_gameListDirty = true;
	}
	
	/// <summary>
	/// Returns true when either side has timed out, after applying the ranked result, finishing the
	/// match and telling the user. Callers stop on true, so a timed-out match never reaches
	/// gameplay.
	/// </summary>
	private bool HandleTimedOutMatch(string matchId)
	{
		bool doNotProceed = false;
		if (UnityService<TurnBasedMatchManager>.Instance.GetMatchState(matchId) == TurnBasedMatchManager.MatchState.ITimedOut)
		{
			doNotProceed = true;
			ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.ApplyDefeat();
			UnityService<TurnBasedMatchManager>.Instance.FinishMatch(matchId);
			MessagePopup.Instance.Show(Localization.instance.Get("id_versus_youTimedOutDetails"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
		}
		else if (UnityService<TurnBasedMatchManager>.Instance.GetMatchState(matchId) == TurnBasedMatchManager.MatchState.OpponentTimedOut)
		{
			doNotProceed = true;
			ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.ApplyVictory();
			UnityService<TurnBasedMatchManager>.Instance.FinishMatch(matchId);
			MessagePopup.Instance.Show(Localization.instance.Get("id_versus_opponentTimedoutDetails"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
		}
		return doNotProceed;
	}
	
	/// <summary>
	/// StartGame stores the id of a ranked replay that is about to start, and
	/// ShowMatchDisconnectedWarningPopup clears it. A non-empty id found here therefore means
	/// gameplay was left without that clearing. The sentinel "NewRankedMatch" counts as an
	/// immediate defeat. An id that is no longer in the match list is simply cleared. Otherwise one
	/// retry is used up for that match.
	/// </summary>
	private void HandleInterruptedMatch()
	{
		string inProgressMatchId = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetVersusMatchInProgressId();
		if (inProgressMatchId.Length > 0)
		{
			if (inProgressMatchId == "NewRankedMatch")
			{
				ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.ApplyDefeat();
				UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);
				ShowRankedMatchAbortedPopup("P1 DNF", null);
			}
			else
			{
				WWWPlayer.TurnBasedMatch matchInProgress = UnityService<TurnBasedMatchManager>.Instance.GetMatch(inProgressMatchId);
				if (matchInProgress == null)
				{
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);
				}
				else if (matchInProgress.IsRankedMatch())
				{
					// A retry count of 0 returned after decrementing still allows a resume, and
					// only -1 or lower ends the match. For example, if the decrement returns 0,
					// the player can still resume once more.
					int retriesLeft = UnityService<PersistentManager>.Instance.ProfilePlayerStats.DecrementVersusTurnRetriesLeft(matchInProgress.Id);
					if (retriesLeft >= 0)
					{
						ShowMatchDisconnectedWarningPopup(matchInProgress);
					}
					else
					{
						AbandonRankedMatch(matchInProgress);
					}
				}
				else
				{
					int retriesLeft = UnityService<PersistentManager>.Instance.ProfilePlayerStats.DecrementVersusTurnRetriesLeft(matchInProgress.Id);
					if (retriesLeft >= 0)
					{
						// Allow retry
						ShowMatchDisconnectedWarningPopup(matchInProgress);
						
					}
					else
					{
						// The number of retries to finish this match has been spent, remove match
						UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(inProgressMatchId);
						MessagePopup.Instance.Show(Localization.instance.Get("id_versus_friendly_match_aborted"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
					}
				}
			}
		}
	}
	
	private static void AbandonRankedMatch(WWWPlayer.TurnBasedMatch matchInProgress)
	{
	}
	
	/// <summary>
	/// Handles the two terminal ranked states. If the opponent left, the match is cancelled and
	/// counted as a win. If the game is complete, only the player who does not own the match marks
	/// it finished, so the match is finished from just one side.
	/// </summary>
	private void CheckForRankedMatchTerminalConditions(WWWPlayer.TurnBasedMatch rankedMatch)
	{
		if (rankedMatch.IsRankedMatch())
		{
			TurnBasedMatchManager.MatchState matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(rankedMatch.Id);
			if (matchState == TurnBasedMatchManager.MatchState.OpponentLeft)
			{
				UnityService<TurnBasedMatchManager>.Instance.CancelMatch(rankedMatch.Id);
				ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.ApplyVictory();
				ShowRankedMatchWonByCancellationPopup("too many opponents joined");
			} 
			else if (matchState == TurnBasedMatchManager.MatchState.GameComplete)
			{
				if (rankedMatch.GetMatchOwnerPlayerId() != WWWCache.Instance.LoginUserId) // Only challenged player needs to mark Ranked match as finished
				{
					UnityService<TurnBasedMatchManager>.Instance.FinishMatch(rankedMatch.Id);
				}
			}
		}
	}
	
	/// <summary>
	/// Counts the abort and logs the detail. If a match is given, the message names its game type;
	/// otherwise a generic aborted message is shown.
	/// </summary>
	private static void ShowRankedMatchAbortedPopup(string abortedDetail, WWWPlayer.TurnBasedMatch match)
	{
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterRankedGamesAborted();
		UnityService<MarketingServices>.Instance.LogRankedGameAborted(abortedDetail);
		if (match != null)
		{
			string gameName = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetNameForGameType(match.GameTypeId);
			string popupMessage = string.Format(Localization.instance.Get("id_versus_disconnectedNoRetry"), gameName);
			MessagePopup.Instance.Show(popupMessage, Localization.instance.Get("id_common_ok"), null, string.Empty, false);
		}
		else 
		{
			MessagePopup.Instance.Show(Localization.instance.Get("id_versus_ranked_match_aborted"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
		}
	}
	
	private static void ShowRankedMatchWonByCancellationPopup(string cancellationDetail)
	{
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterRankedGameWonbyCancellation();
		UnityService<MarketingServices>.Instance.LogRankedGameWonByCancellation(cancellationDetail);
		MessagePopup.Instance.Show(Localization.instance.Get("id_versus_ranked_match_timedout"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
	}
    
    /// <summary>
    /// Clearing the stored id here stops the same interruption from being handled again on the next
    /// list change, whatever button the player picks.
    /// </summary>
    private void ShowMatchDisconnectedWarningPopup(WWWPlayer.TurnBasedMatch match)
    {
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty); // Clear flag to allow future continues of this game
        _pendingRetryMatchId = match.Id;
		string gameName = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetNameForGameType(match.GameTypeId);
		string popupMessage = string.Format(Localization.instance.Get("id_versus_disconnectedCanRetry"), gameName);
		MessagePopup.Instance.Show(popupMessage, Localization.instance.Get("id_versus_resumeNow"), Localization.instance.Get("id_versus_resumeLater"), OnMatchDisconnectedWarningPopupCallback, string.Empty, false);
    }
    
    /// <summary>
    /// Button 0 is resume. The stored match id is resolved to a slot again, because the list may
    /// have changed while the popup was open.
    /// </summary>
    private void OnMatchDisconnectedWarningPopupCallback(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 0) // Resume button
        {
        	_selectedSlot = UnityService<TurnBasedMatchManager>.Instance.GetSlotNumFromMatchId(_pendingRetryMatchId);
			if (_selectedSlot == -1)
			{
				_pendingRetryMatchId = string.Empty;
				return;
			}
			
			if (HandleTimedOutMatch(_pendingRetryMatchId))
			{
				_pendingRetryMatchId = string.Empty;
				return;
			}
			// If the slot's data has not been loaded yet, it is requested, and
			// OnRetryMatchDataReceived continues when it arrives. Otherwise the level starts now.
			if (!UnityService<TurnBasedMatchManager>.Instance.HasMatchData(_selectedSlot))
						UnityService<TurnBasedMatchManager>.Instance.GetMatchData(_selectedSlot);
			else
				ProceedToLevelInfoMenu();
        }
        else
        {
        	_pendingRetryMatchId = string.Empty;
        }
    }
    
    /// <summary>
    /// MatchDataReceived fires for any match. Only data for the match awaiting resume moves on to
    /// the level.
    /// </summary>
    private void OnRetryMatchDataReceived(string matchId)
    {
        if (!string.IsNullOrEmpty(_pendingRetryMatchId))
        {
            if (matchId == _pendingRetryMatchId)
            {   
            	ProceedToLevelInfoMenu();
            }
        }
    }
	
	private void OnMatchScoresChanged(WWWPlayer.TurnBasedMatch receivedMatch)
	{
	}
	
	private void UpdateGameListUI()
	{
		GameListDisplay.UpdateGameSlotList();
	}
    #endregion
	
	/// <summary>
	/// After the opening tween, a return from gameplay clears the return flag and queues the detail
	/// panel for the match just played. Any other opening enters Main. Both paths then request the
	/// friends list, reset the refreshed-match state and start the connection ping.
	/// </summary>
	protected override void OnAnimTweenInFinished()
	{
		base.OnAnimTweenInFinished();
		
		if (UnityService<TransientDataManager>.Instance.ReturnToVersusGameScore)
		{
			UnityService<TransientDataManager>.Instance.ReturnToVersusGameScore = false;
			_displayingStrokesResultsAfterReturnFromGameplay = true;
			_strokesGameDisplayDirty = true;
			_strokesMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
		}
		else
		{
			_currentSubMenu = SubMenu.Main;
		}
		
		GetFriendsRequest getFriendRequest = new GetFriendsRequest();
		getFriendRequest.SetupRequest(ProfileName.PlayerStats);
		getFriendRequest.OnCompleted += OnGetFriendsRequestComplete;
		UnityService<WWWManager>.Instance.Commit(getFriendRequest);

		UnityService<TurnBasedMatchManager>.Instance.ResetRefreshedMatches();
		
		AccessingLabel.gameObject.SetActive(true);
		TestConnection();
	}
	
	/// <summary>
	/// Only a successful request that returns at least one friend marks the list dirty. An empty or
	/// failed result changes nothing.
	/// </summary>
	void OnGetFriendsRequestComplete(RequestResult result, GetFriendsRequest request)
	{
		if (result == RequestResult.Succeeded)
		{
			if (request.RequestFriendsList != null)
			{
				if (request.RequestFriendsList.Result.Count > 0 )
				{
					_gameListDirty = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Marks matches as being fetched, which blocks new-game buttons, then pings the server. The
	/// result arrives in OnConnectionCheckComplete.
	/// </summary>
	private void TestConnection()
	{
		_fetchingMatches = true;
		AccessingLabel.text = Localization.instance.Get("id_common_accessing");
		PingRequest pingRequest = new PingRequest();
		pingRequest.SetupRequest();
		pingRequest.OnCompleted += OnConnectionCheckComplete;
		UnityService<WWWManager>.Instance.Commit(pingRequest);
	}
	
	/// <summary>
	/// After a successful ping, Game Center and Google Play accounts always see their matches.
	/// Ninja accounts need a valid cookie, and friendly mode also needs a Facebook login. Any other
	/// case shows the not-connected panel with a mode-specific message and texture, plus the
	/// Facebook button. A failed ping hides the list and shows the could-not-reach-server text.
	/// </summary>
	private void OnConnectionCheckComplete(RequestResult result, PingRequest request)
	{
		if (result == RequestResult.Succeeded)
		{
			NotConnectedObject.SetActive(false);
			if (LoginCache.ActiveAccountProvider == AccountProvider.GameCenter || LoginCache.ActiveAccountProvider == AccountProvider.GooglePlay)
			{
				ShowMatches();
			}
			else
			{
		        if (_isRankedMode && WWWCache.Instance.IsCookieValid && LoginCache.ActiveAccountProvider == AccountProvider.Ninja)
		        {
					ShowMatches();
		        }
		        else if (_isFriendlyMode && FacebookManager.Instance.IsLoggedIn() && WWWCache.Instance.IsCookieValid && LoginCache.ActiveAccountProvider == AccountProvider.Ninja)
		        {
					ShowMatches();
		        }
		        else
		        {
					AccessingLabel.gameObject.SetActive(false);
					GameListDisplay.DisplayGameList(false);
					string errorMessage = Localization.instance.Get("id_versus_connection_check_failed");
					if (_isRankedMode)
					{
						errorMessage = Localization.instance.Get("id_versus_connection_check_failed_ranked_android");
						NotConnectedTexture.material = RankedTexture;
					}
					else if (_isFriendlyMode)
					{
						errorMessage = Localization.instance.Get("id_versus_connection_check_failed_friendly_android");
						NotConnectedTexture.material = FriendlyTexture;
					}
					NotConnectedLabel.text = errorMessage;
					NotConnectedObject.SetActive(true);
					FacebookButton.SetActive(true);
		        }
			}
		}
		else
		{
			NotConnectedObject.SetActive(false);
			AccessingLabel.gameObject.SetActive(true);
			GameListDisplay.DisplayGameList(false);
			AccessingLabel.text = Localization.instance.Get("id_bundle_failToReachServer");
		}
	}
	
	/// <summary>
	/// The list is shown before the fetch starts. The fetched data arrives through
	/// MatchListDataChanged.
	/// </summary>
	private void ShowMatches()
	{
		NotConnectedObject.SetActive(false);
		AccessingLabel.gameObject.SetActive(false);
		GameListDisplay.DisplayGameList(true);
		UnityService<TurnBasedMatchManager>.Instance.GetAllMatches();
	}
    #region Button Handlers
    
    /// <summary>
    /// Only records the selection; the action buttons use _selectedSlot afterwards. An unknown
    /// match leaves -1, and a timed-out match is resolved here and goes no further.
    /// </summary>
    public void OnSlotSelected(string matchId)
    {
        if(_ignoreInputs)
        return;
        
		_selectedSlot = UnityService<TurnBasedMatchManager>.Instance.GetSlotNumFromMatchId(matchId);
		if (_selectedSlot == -1)
		{
			return;
		}
		if (HandleTimedOutMatch(matchId))
		{
			return;
		}
    }
    
    /// <summary>
    /// The join result arrives in OnJoinRequestCompleted.
    /// </summary>
    public void OnJoinGameSelected(int slotNum)
    {
    	UnityService<TurnBasedMatchManager>.Instance.JoinMatch(slotNum);
    }
    
    public void OnDeclineGameSelected()
    {
        _pendingSlotNum = _selectedSlot;
        MessagePopup.Instance.Show(Localization.instance.Get("id_versus_decline_game_question"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), DeclinePopupCallback, string.Empty, false);
    }
    
    /// <summary>
    /// Button 0 is Yes. The decline uses the slot copied when the popup opened, and closes the
    /// detail panel with the list scroll reset.
    /// </summary>
    public void DeclinePopupCallback(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 0)
		{
			UnityService<TurnBasedMatchManager>.Instance.DeclineMatch(_pendingSlotNum);
			CloseSubMenu(true);
		}
	}
    
    public void OnCancelGameSelected()
    {
    	if(_ignoreInputs)
			return;
    }

    public void CancelPopupCallback (int buttonIndex, string buttonText)
	{
	}
    
    
    public void OnLeaveGameSelected()
    {
    	if(_ignoreInputs)
    	return;
    	
        _pendingSlotNum = _selectedSlot;
        MessagePopup.Instance.Show(Localization.instance.Get("id_versus_cancel_game_question"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), LeavePopupCallback, string.Empty, false);
    }
    
    /// <summary>
    /// Button 0 is Yes. The leave uses the slot copied when the popup opened, and closes the detail
    /// panel with the list scroll reset.
    /// </summary>
    public void LeavePopupCallback(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 0)
		{
			UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(_pendingSlotNum);
			CloseSubMenu(true);
		}
	}
    
    public void OnFinishGameSelected()
    {
        _pendingSlotNum = _selectedSlot;
        MessagePopup.Instance.Show(Localization.instance.Get("id_versus_finish_game_question"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), FinishPopupCallback, string.Empty, false);
    }
    
    public void FinishPopupCallback(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 0)
		{
			// Only non-ranked matches log the friendly-completed event. The slot number indexes
			// TurnBasedMatches directly.
			if (!UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches[_pendingSlotNum].IsRankedMatch())
			{
				UnityService<MarketingServices>.Instance.LogFriendlyGameCompleted();
			}
			UnityService<TurnBasedMatchManager>.Instance.FinishMatch(_pendingSlotNum);
			CloseSubMenu(true);
		}
	}
    
    /// <summary>
    /// An invitation must be joined before it can be played, and joining uses a friendly slot, so a
    /// full set of friendly slots blocks it. Any other state goes straight to the level.
    /// </summary>
    public void OnPlayGameSelected()
    {
        if(_ignoreInputs)
        return;
     
		if (UnityService<TurnBasedMatchManager>.Instance.GetMatchState(_selectedSlot) == TurnBasedMatchManager.MatchState.IAmInvited)
		{
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFriendlyInviteAccepted();
			if (GameListDisplay.GetNumUsedFriendlySlots() >= GameListDisplay.GetMaxFriendlySlots())
			{
				MessagePopup.Instance.Show(Localization.instance.Get("id_versus_cannot_create_room_slot"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
				return;
			}
			
			// Arms the delayed connecting popup and forgets any older popup id before the join
			// request goes out.
			_connectingPopupTimer = _delayBeforeShowingConnectingPopup;
			_connectingPopupId = string.Empty;
			UnityService<TurnBasedMatchManager>.Instance.JoinMatch(_selectedSlot);
			_cancelledJoin = false;
		}
		else
		{
			ProceedToLevelInfoMenu();
		}
    }
    
    /// <summary>
    /// Does nothing until the slot has match data. Inputs stay disabled from here, so a second tap
    /// cannot start the level twice; only the invalid-match popup and a download that does not
    /// succeed turn them back on.
    /// </summary>
    private void ProceedToLevelInfoMenu()
    {
		if (UnityService<TurnBasedMatchManager>.Instance.HasMatchData(_selectedSlot))
		{
        	DisableInputs();
			UnityService<TurnBasedMatchManager>.Instance.SelectMatch(_selectedSlot);
			int nextLevelNumber;
			LevelInfo nextLevelInfo;
			RetrieveNextLevelInfo(false, _selectedSlot, out nextLevelNumber, out nextLevelInfo);
			if (UnityService<LevelDownloader>.Instance.IsBuiltInLevel(nextLevelInfo))
			{
				StartGame(_selectedSlot);
			}
			else
			{
				// Subscribes for one completion; OnDownloadCompleted unsubscribes itself.
				UnityService<LevelDownloader>.Instance.OnDownloadCompleted += OnDownloadCompleted;
				UnityService<LevelDownloader>.Instance.DownloadLevel(nextLevelInfo);
			}
		}
    }
    
    /// <summary>
    /// Removes its own handler first, so each download leads to one call. On failure, input is
    /// re-enabled so the player can try again.
    /// </summary>
    private void OnDownloadCompleted(DownloadResult result)
    {
       UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= OnDownloadCompleted;
       if ( result == DownloadResult.Succeeded )
       {
		    StartGame( _selectedSlot );
       }
       else
       {
		    EnableInputs();
       }
    }
    
    /// <summary>
    /// Reads the currently selected match's full game data, so callers must call SelectMatch for
    /// the slot first. A stored last-level replay decides the level and, when updating, switches to
    /// Replay mode. Otherwise the next level for the logged-in user is used with Versus mode.
    /// Passing false only looks up the level without touching transient state.
    /// </summary>
    private void RetrieveNextLevelInfo(bool updateTransientData, int slotNum, out int nextLevelNumber, out LevelInfo nextLevelInfo)
    {
		if (UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.LastLevelReplayDeflatedInBase64.Length > 0)
		{
			LevelReplay replay = ReplayDataUtils.GetReplayFromDeflatedBase64(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.LastLevelReplayDeflatedInBase64);
			nextLevelNumber = replay.LevelNum;
			if (updateTransientData)
			{
				UnityService<TransientDataManager>.Instance.CurrentLevelReplay = replay;
				UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Replay;
			}
		}
		else
		{
			nextLevelNumber = UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(slotNum, WWWCache.Instance.LoginUserId);
			
			if (updateTransientData)
				UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
		}
		nextLevelInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(nextLevelNumber);
    }
	
	
	/// <summary>
	/// Copies the level info instead of storing the shared instance, then derives the course index
	/// and course info from its level number. The slot's settings are then applied to that copy.
	/// </summary>
	public void StartGame(int slotNum)
	{
		UnityService<TurnBasedMatchManager>.Instance.SelectMatch(slotNum);
		
		int nextLevelToPlay;
		LevelInfo newLevelInfo;
		RetrieveNextLevelInfo(true, slotNum, out nextLevelToPlay, out newLevelInfo);
		UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo(newLevelInfo);
		UnityService<TransientDataManager>.Instance.CurrentCourseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(newLevelInfo.LevelNumber);
		UnityService<TransientDataManager>.Instance.CurrentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(UnityService<TransientDataManager>.Instance.CurrentCourseIndex);
		
		UnityService<TurnBasedMatchManager>.Instance.ConfigureLevelWithSlotSettings(slotNum, UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
		UnityService<TransientDataManager>.Instance.PreviousContextID = GameFlowContextGroup.ContextID.VersusMain;
	    
		// A versus turn goes through GearUp. A replay needs a match id, and for a ranked replay
		// that id is stored first so a crash can be detected by HandleInterruptedMatch.
		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
		{
			RequestContextTransition(GameFlowContextGroup.ContextID.GearUp);
		}
		else
		{
			WWWPlayer.TurnBasedMatch match = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
			if (!string.IsNullOrEmpty(match.Id))
			{
				if (match.IsRankedMatch())
				{
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(match.Id); // Mark match so it can be recovered on the event of crash
				}
				UnityService<TransientDataManager>.Instance.ReplayedLevelNumber = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber;
				RequestContextTransition(GameFlowContextGroup.ContextID.Loading);
			}
			else
			{
				MessagePopup.Instance.Show(Localization.instance.Get("id_versus_match_invalid_info"), Localization.instance.Get("id_common_ok"),
					delegate(int buttonIndex, string buttonText){EnableInputs();}, string.Empty, false);
			}
		}
	}
    
    /// <summary>
    /// In Main, back resets to single-player mode, deselects the match with -1 and leaves the menu.
    /// In StrokesGame it only closes the detail panel and keeps the list scroll. In None it does
    /// nothing.
    /// </summary>
    private void OnBackSelected()
    {
		if(InputSelected != null)
		{
			if(!_ignoreInputs)
			{
				switch(_currentSubMenu)
				{
					case SubMenu.Main:
					{
						UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
						UnityService<TurnBasedMatchManager>.Instance.SelectMatch(-1);
						RequestBackTransition();
						break;
					}
					case SubMenu.StrokesGame:
					{
						CloseSubMenu(false);
						break;
					}
				}
			}
		}
    }
    
    private void OnMyTurnSelected()
    {
		if(InputSelected != null)
		{
			if (!_ignoreInputs)
			{
				// Only the MyTurn and IAmInvited states lead to play, and -1 is rejected before a
				// state is looked up.
				if (_selectedSlot != -1 && (UnityService<TurnBasedMatchManager>.Instance.GetMatchState(_selectedSlot) == TurnBasedMatchManager.MatchState.MyTurn
												|| UnityService<TurnBasedMatchManager>.Instance.GetMatchState(_selectedSlot) == TurnBasedMatchManager.MatchState.IAmInvited))
				{
					OnPlayGameSelected();
					return;
				}
				TurnBasedMatchManager.MatchState matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(_selectedSlot);
			}
		}
    }
    
	/// <summary>
	/// Blocked while matches are still loading or input is locked, and also when every friendly
	/// slot is in use.
	/// </summary>
	public void OnNewGameSelected()
    {
    	if (!_fetchingMatches && !_ignoreInputs)
    	{
	    	if (GameListDisplay.GetNumUsedFriendlySlots() >= GameListDisplay.GetMaxFriendlySlots())
	    	{
				MessagePopup.Instance.Show(Localization.instance.Get("id_versus_not_enough_slots"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
				return;
			}
		    if(InputSelected != null)
		    {
		        RequestContextTransition(GameFlowContextGroup.ContextID.VersusNew);
		    }
    	}
    }
    
	/// <summary>
	/// Same checks as the friendly path but against ranked slots. It also resets the refreshed
	/// matches and goes straight to GearUp.
	/// </summary>
	public void OnNewRankedGameSelected()
    {
    	if (!_fetchingMatches && !_ignoreInputs)
    	{
	    	if (GameListDisplay.GetNumUsedRankedSlots() >= GameListDisplay.GetMaxRankedSlots())
	    	{
				MessagePopup.Instance.Show(Localization.instance.Get("id_versus_not_enough_slots_ranked"), Localization.instance.Get("id_common_ok"), null, string.Empty, false);
				return;
			}
			
		    if(InputSelected != null)
		    {
		    	UnityService<TransientDataManager>.Instance.PreviousContextID = GameFlowContextGroup.ContextID.VersusMain;
			    UnityService<TurnBasedMatchManager>.Instance.ResetRefreshedMatches();
			    RequestContextTransition(GameFlowContextGroup.ContextID.GearUp);
		    }
    	}
    }
    #endregion
    
    #region Submenu Methods
    
    /// <summary>
    /// Only the StrokesGame sub-menu has anything to close. Clearing _selectedSlot here keeps later
    /// buttons from acting on the closed match.
    /// </summary>
    private void CloseSubMenu(bool resetMainScrollPosition)
    {
        switch(_currentSubMenu)
        {
        	case SubMenu.StrokesGame:
        	{
				_selectedSlot = -1;
				if (resetMainScrollPosition)
					GameListDisplay.ResetDraggablePanelPosition();
				ShowStrokeGameDisplay(false);
				break;
			}
		}
    }
	
	/// <summary>
	/// Showing places the panel one screen width plus the gap to the right, then slides it to the
	/// centre while the list slides left by the same amount; hiding reverses both slides.
	/// _currentSubMenu changes only in the completion callback, so during the slide the previous
	/// sub-menu's rules still apply.
	/// </summary>
	private void ShowStrokeGameDisplay(bool show)
	{
		if (show)
		{
			StrokeGameDisplay.gameObject.SetActive(true);
			StrokeGameDisplay.ClearDisplay();
			StrokeGameDisplay.CachedTransform.localPosition = new Vector3((Screen.width + MenuPositionGap), 0, 0);
			_strokesGameDisplayDirty = true;
			_accessingLabelCachedTransform.localPosition = StrokeGameDisplay.CachedTransform.localPosition;
			_displayingStrokesResultsAfterReturnFromGameplay = false;
			NextButton.SetActive(false);
			// With a known match, the panel is filled immediately and the dirty flag is cleared so
			// Update does not fill it a second time.
			if (_strokesMatch != null)
			{
				StrokeGameDisplay.ResetButtons();
				StrokeGameDisplay.UpdateGameData(_strokesMatch, _displayingStrokesResultsAfterReturnFromGameplay, false);
				_strokesGameDisplayDirty = false;
			}
			
			HOTween.To(StrokeGameDisplay.transform, TransitionTime, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(SubMenuEaseInTransition).OnComplete(() => OnStrokeGameDisplayTweenFinished(true)));
			HOTween.To(GameListDisplay.transform, TransitionTime, new TweenParms().Prop("localPosition", new Vector3(-(Screen.width + MenuPositionGap), 0, 0)).Ease(SubMenuEaseOutTransition));
		}
		else
		{
			HidePlayButton(false);
			HideDoneButton(false);
			NextButton.SetActive(false);
			
			HOTween.To(StrokeGameDisplay.transform, TransitionTime, new TweenParms().Prop("localPosition", new Vector3((Screen.width + MenuPositionGap), 0, 0)).Ease(SubMenuEaseOutTransition).OnComplete(() => OnStrokeGameDisplayTweenFinished(false)));
			HOTween.To(GameListDisplay.transform, TransitionTime, new TweenParms().Prop("localPosition", new Vector3(0, 0, 0)).Ease(SubMenuEaseInTransition));
		}
	}
	
	/// <summary>
	/// After hiding, the panel is cleared and deactivated, and the connection check runs again,
	/// which refetches the match list before Main becomes active.
	/// </summary>
	private void OnStrokeGameDisplayTweenFinished(bool show)
	{
		if (show)
		{
			StrokeGameDisplay.UpdateButtons(_strokesMatch, _displayingStrokesResultsAfterReturnFromGameplay);
			_currentSubMenu = SubMenu.StrokesGame;
		}
		else
		{
			_accessingLabelCachedTransform.localPosition = Vector3.zero;
			StrokeGameDisplay.ClearDisplay();
			StrokeGameDisplay.gameObject.SetActive(false);
			TestConnection();
			_currentSubMenu = SubMenu.Main;
			BackButton.SetActive(true);
		}
	}
	
	/// <summary>
	/// Passing true shows the button at full scale. The default false hides it and sets its scale
	/// to zero.
	/// </summary>
	public void HidePlayButton(bool reverse = false)
	{
		PlayButton.SetActive(reverse);
		PlayButton.transform.localScale = (reverse ? Vector3.one : Vector3.zero );
	}
	
	public void HideDoneButton(bool reverse = false)
	{
		DoneButton.SetActive(reverse);
		DoneButton.transform.localScale = (reverse ? Vector3.one : Vector3.zero );
	}
	
	public string GetRelativeScoreString(string matchId)
	{
		return string.Empty;
	}
	
	public Color GetMatchStatusColor(string matchId)
	{
		return Color.white;
	}
	
	/// <summary>
	/// Winning is green, losing is red and tied is blue. Any other result gets white.
	/// </summary>
	public Color GetMatchRelativeScoreColor(string matchId)
	{
		switch (UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(matchId))
		{
			case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
			{
				return TextGreenColor;
			}
			case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
			{
				return TextRedColor;
			}
			case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
			{
				return TextBlueColor;
			}
		}
		return Color.white;
	}
	
	public void OnCurrencySelected()
	{
		if (!_ignoreInputs)
		{
	        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
	    }
	}
	
	/// <summary>
	/// Clearing this flag re-enables both new-game buttons.
	/// </summary>
	public void OnGameListGenerated()
	{
		_fetchingMatches = false;
	}
    #endregion
	
    #region CloudDataEvents
    private void ListenPushNotifications()
    {
        UnityService<MenuBadgeManager>.Instance.OnNewBadge += OnNewBadgeCallback;
    }
    
    private void UnlistenPushNotifications()
    {
        UnityService<MenuBadgeManager>.Instance.OnNewBadge -= OnNewBadgeCallback;
    }
    
    /// <summary>
    /// A badge for the mode on screen is cleared at once, because the player is already looking at
    /// those matches. A badge for either versus category triggers a match sync whatever the mode.
    /// </summary>
    private void OnNewBadgeCallback(BadgeCategory category, int newCount, IDictionary payload)
    {
		if (_isRankedMode && category == BadgeCategory.Ranked)
		{
			UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Ranked);
		}
		else if (_isFriendlyMode && category == BadgeCategory.OneVSOne)
		{
			UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.OneVSOne);
		}
		
		if (category == BadgeCategory.OneVSOne || category == BadgeCategory.Ranked)
		{
			UnityService<TurnBasedMatchManager>.Instance.SyncMatches();
		}
    }
	
	/// <summary>
	/// While set, play, leave, back, new-game and shop inputs are ignored. EnableInputs clears it
	/// after a failed download or an invalid replay.
	/// </summary>
	private void DisableInputs()
	{
		_ignoreInputs = true;
	}
	
	private void EnableInputs()
	{
		_ignoreInputs = false;
	}
    #endregion
}
