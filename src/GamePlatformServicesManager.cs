/*
 * Keeps a single Google Play Games session alive across scenes: sign-in, achievement posting,
 * leaderboard score requests and a server revision check. Sign-in starts in AuthenticatePlayer. It
 * then runs through platform callbacks: device accounts loaded, connection result, player
 * identity, OAuth token and friend list. Every path ends in
 * AuthenticateCompletedAndSendNotification, which raises OnAuthenticateCompleted. Update runs each
 * frame; it gives up on a stalled connection and, while the player is logged, drives the
 * achievement and score timers and flushes sends deferred until login. Achievements wait in a
 * queue and go out one per platform response, each OnAchievementUpdated callback starting the next
 * send.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnionAssets.FLE;

/// <summary>
/// Kept on its own GameObject that survives scene loads; Instance creates that object on first
/// access when no instance exists yet.
/// </summary>
public class GamePlatformServicesManager : MonoBehaviour
{
	//Interval time to ask for each message.
	private const float _kAchievementsRetryTime = 10f;
	private const float _kLeaderboardsRetryTime = 10f;
	/// <summary>
	/// Delay in seconds before UpdateScores may ask again once _askScoresTime is pushed forward
	/// after a failed score request.
	/// </summary>
	private const float _kScoresRetryTime = 5f;
	
	private const float TotalCheckConnectionTimer = 5f;

	/// <summary>
	/// Seconds Update waits after a connection result other than success or sign-in-required before
	/// calling PlayerDidNotLogin. The test is strictly greater, so a timer at 5.01 trips it and one
	/// at exactly 5 does not.
	/// </summary>
	private const float MaximumConnectionTimer = 5f;
	
	/// <summary>
	/// RetrieveAllLeaderboardScores queues one request per scope for every configured leaderboard.
	/// </summary>
	public enum LeaderboardScopes
    {
		Global,
		Friends
	}
	
	/// <summary>
	/// Unknown is the value after a reset. IsPlayerAuthenticated counts both Online and Offline as
	/// success.
	/// </summary>
	public enum AuthenticateResult
	{
		Unknown = -1,
		
		Online, //Authentication successfully connected to the external provider.
		Offline, //Authentication completed not connected but use a cached ID.
		NotConnected, //Authentication failed. Not connected and could not use a cached ID.
	}
	
	/// <summary>
	/// Only AuthenticatePlayer moves the state to InProgress, and only
	/// AuthenticateCompletedAndSendNotification moves it to Complete; ResetAuthenticatePlayer
	/// returns it to None.
	/// </summary>
	public enum AuthenticateState
	{
		None = -1, //Authentication has not been attempted; no external interactions.
		InProgress, //Waiting for a response from an external provider
		Complete, //Authentication result is known; ID property will be populated if authentication is successful.
	}
	
	/// <summary>
	/// Value type of the dictionary handed to OnAchievementDescriptionsLoaded.
	/// </summary>
	public class GPSMAchievementText
	{
		public string Title;
		public string AchievedDescription;
		public string UnachievedDescription;
	}
	
	/// <summary>
	/// Value type of the dictionary handed to OnAchievementProgressLoaded.
	/// </summary>
	public class GPSMAchievementProgress
	{
		public int ProgressSteps;
		public DateTime LastReported;
	}

	/// <summary>
	/// PlayerPrefs flag that PlayerDidNotLogin sets to 1. Once it is set, AuthenticatePlayer skips
	/// the account lookup and reports NotConnected at once. Nothing in this class sets it back to
	/// 0.
	/// </summary>
	public const string kAttemptedGooglePlayLoginKey = "AttemptedGooglePlayLoginKey";
	
    /// <summary>
    /// Subscribers get null instead of a dictionary when the description request fails.
    /// </summary>
    public System.Action<Dictionary<string, GPSMAchievementText>> OnAchievementDescriptionsLoaded;
    public System.Action<Dictionary<string, GPSMAchievementProgress>> OnAchievementProgressLoaded;
    public System.Action OnScoresLoaded;
    /// <summary>
    /// Static, so subscribers stay attached whatever happens to the instance. Exceptions thrown by
    /// handlers of both static events are caught and dropped.
    /// </summary>
    public static Action OnAuthenticateCompleted;
    public static Action OnLogoutCompleted;
    public Action<Texture2D> OnFriendImageLoaded;

    private bool _useReleaseIDs = false;

    /// <summary>
    /// Time.time after which UpdatePlayer asks for the profile; float.MaxValue stops further asks.
    /// </summary>
    private float _askPlayerProfileTime = 0;
    /// <summary>
    /// Loaded from Resources in Awake. It is null if the asset is missing or has another type, and
    /// the leaderboard lookups then find nothing.
    /// </summary>
    private GamePlatformServicesData _gamePlatformServicesData;
    /// <summary>
    /// Null until InitializeAchievementPlatformData runs. Its UseReleaseIDs flag decides which of
    /// two IDs every achievement and leaderboard lookup returns.
    /// </summary>
    private AchievementPlatformData _achievementPlatformData;

    /// <summary>
    /// Cache of leaderboards keyed by platform ID; GetLeaderboardById adds entries on demand.
    /// </summary>
    private List<GamePlatformLeaderboard> _leaderboards = new List<GamePlatformLeaderboard>();
    /// <summary>
    /// Starts at float.MaxValue, so no score request runs until a retrieve call finds the queue
    /// empty and sets it to 0.
    /// </summary>
    private float _askScoresTime = float.MaxValue;
    
	/// <summary>
	/// Requests are taken from the end of the list, so the last one added is served first.
	/// </summary>
	private List<ScoreRequest> _wantedLeaderboardScores = new List<ScoreRequest>();

    private Dictionary<string, GPSMAchievementText> _achievementDescriptions;
    private Dictionary<string, GPSMAchievementProgress> _achievementProgress;
    /// <summary>
    /// Maps platform achievement ID to completion fraction in 0..1. ReportAchievementCounter only
    /// ever raises a stored value, and entries leave once the platform confirms them or after three
    /// failed attempts.
    /// </summary>
    private Dictionary<string, float> _achievementsToPost = new Dictionary<string, float>();
    /// <summary>
    /// Maps leaderboard ID to the best score reported since the last SendScores.
    /// </summary>
    private Dictionary<string, long> _scoresToPost = new Dictionary<string, long>();
	
    /// <summary>
    /// 0 means ask on the next logged frame; float.MaxValue means no request is scheduled.
    /// </summary>
    private float _askAchievementsDescriptionTime = 0;
    /// <summary>
    /// Progress is requested only after descriptions have arrived; see UpdateAchievements.
    /// </summary>
    private bool _receivedAchievementsDescription = false;
    private float _askAchievementsProgressTime = 0;
    
	/// <summary>
	/// Set when a send is asked for while logged out; Update performs the send once after login and
	/// clears the flag.
	/// </summary>
	private bool _sendAchievementsOnNextLogin = false;
	private bool _sendScoresOnNextLogin = false;
	public bool SendAchievementsOnNextLogin { get { return _sendAchievementsOnNextLogin; } set { _sendAchievementsOnNextLogin = value; } }
	public bool SendScoresOnNextLogin { get { return _sendScoresOnNextLogin; } set { _sendScoresOnNextLogin = value; } }
	
	private AuthenticateInfo _authenticate = new AuthenticateInfo();

	private GooglePlayLocalPlayerInfo _googlePlayLocalPlayerInfo;
	/// <summary>
	/// Holds the last non-success connection result, which Update reads while the connection timer
	/// runs; cleared on success.
	/// </summary>
	private GooglePlayConnectionResult _lastConnectionResult;
	
	/// <summary>
	/// True only between a failed connection result and either a later success or
	/// PlayerDidNotLogin.
	/// </summary>
	private bool _checkConnectionTimer = false;
	private float _currentCheckConnectionTimer = 0f;

	private static GamePlatformServicesManager _sInstance = null;
	
	/// <summary>
	/// Static, so it keeps its value when the component is destroyed and recreated; Reset clears
	/// it.
	/// </summary>
	private static bool _hasDetectVersionOnce = false;
	private bool _revisionCheckFailed = false;
	/// <summary>
	/// Set by OnRevisionCheckComplete whatever the outcome; CheckCompatibleRevision is meant to run
	/// only after this is true.
	/// </summary>
	private bool _revisionCheckCompleted = false;
	private bool _revisionCheckPass = false;
    private string _revisionStatus = string.Empty;
	private bool _deprecatedPopUpIsShown = false;
	
	private bool _authenticateOnUnpauseEnabled = false;
	
	/// <summary>
	/// True from account selection until the sign-in flow ends or fails. Only the public property
	/// reads it here.
	/// </summary>
	private bool _ignoreRedoAuthenticatePauseUnpause = false;

	/// <summary>
	/// Static count of consecutive failed updates for the achievement at the head of the queue.
	/// SendAchievements drops that entry when the count reaches 3.
	/// </summary>
	private static int retry = 0;

	private static Dictionary<string, int> ui;
	
	public List<GamePlatformLeaderboard> Leaderboards
	{
		get
		{
			return _leaderboards;
		}
	}
	
	public bool HasDetectVersionOnce
	{
		get { return _hasDetectVersionOnce; }
		set { _hasDetectVersionOnce = value; }
	}
	
	public bool RevisionCheckPass
	{
		get { return _revisionCheckPass;}
	}
	
	public bool RevisionCheckCompleted
	{
		get { return _revisionCheckCompleted; }
	}

	public bool DeprecatedPopUpIsShown
	{
		get { return _deprecatedPopUpIsShown;}
	}

	public bool AchievementPlatformDataInitialized
	{
		get { return _achievementPlatformData != null; }
	}

	public bool IsAuthenticateOnUnpauseEnabled
	{
		get { return _authenticateOnUnpauseEnabled;	}
	}

	// Auth
	//If the user is logged in and that nothing changed in the login info, the player is considered as logged.
	public bool IsLogged
	{
		// Offline with a cached ID also counts as logged, so Update drives achievement and score
		// work in that case too.
		get { return !string.IsNullOrEmpty(_authenticate.PlayerID) && IsPlayerAuthenticated; }
	}

	//Is the player logged without taking in consideration for nor if the login information were changed?
	public bool IsPlayerAuthenticated
	{
		get { return _authenticate.IsAuthenticatedSucceeded(); }
	}

	public bool HasNeverAuthenticated
	{
		get { return _authenticate.State == AuthenticateState.None; }
	}
	
	public bool IsAuthenticateDone
	{
		// Also true after 10 seconds InProgress, so callers can move on while the platform flow
		// may still be running.
		get { return _authenticate.IsCompleted() || _authenticate.HasExceededMaxInProgressDuration(); }
	}
	
	public bool IsAuthenticateTimeOut
	{
		// True once authentication has stayed InProgress for more than 60 real seconds.
		get { return _authenticate.HasExceededMaxWaitForResponseDuration(); }
	}
	
	public bool HasKnownAuthenticateResult
	{
		get { return _authenticate.Result != AuthenticateResult.Unknown; }
	}
	
	public AuthenticateResult CurrentAuthenticateResult { get { return _authenticate.Result; } }
	
	public AuthenticateState CurrentAuthenticateState { get { return _authenticate.State; } }
	
	/// <summary>
	/// Set on each completion by comparing the new ID with the previous one.
	/// ResetAuthenticatePlayer empties the cached ID, so the next completion with a non-empty ID
	/// reports a change.
	/// </summary>
	public bool HasAuthenticatePlayerIDChanged { get { return _authenticate.PlayerIDChanged; } }
	
	public bool IgnoreRedoAuthenticatePauseUnpause
	{
		get { return _ignoreRedoAuthenticatePauseUnpause; }
		set { _ignoreRedoAuthenticatePauseUnpause = value; }
	}
	
	public void ResetAuthenticatePlayer()
	{
		_authenticate.Reset();
	}

	public GooglePlayLocalPlayerInfo LocalPlayerInfo
	{
		get { return _googlePlayLocalPlayerInfo; }
		set { 	_googlePlayLocalPlayerInfo = value; } 
	}

	/// <summary>
	/// AddComponent runs Awake at once, and Awake already stores the new component as _sInstance
	/// before the assignment here.
	/// </summary>
	public static GamePlatformServicesManager Instance
	{
		get
		{
			if (_sInstance == null)
			{
				GameObject go = new GameObject(typeof(GamePlatformServicesManager).Name);
				_sInstance = go.AddComponent<GamePlatformServicesManager>();
			}
			
			return _sInstance;
		}
	}

	/// <summary>
	/// Has no body; a call such as Instance.Create() only forces the lazy creation in Instance.
	/// </summary>
	public void Create() {}
	
	/// <summary>
	/// The first instance to wake becomes the singleton. Every instance still loads its data,
	/// clears revision state and registers the platform callbacks.
	/// </summary>
	void Awake()
	{
		if (_sInstance == null)
		{
			_sInstance = this;
		}
		DontDestroyOnLoad(gameObject);
		
		_gamePlatformServicesData = Resources.Load("GamePlatformServicesData") as GamePlatformServicesData;

		_revisionCheckPass = false;
		_revisionCheckCompleted = false;
        _revisionCheckFailed = false;
		_deprecatedPopUpIsShown = false;
        _revisionStatus = string.Empty;

		// Notifications
		InitCallbacks();
	}
	
	/// <summary>
	/// Detaches the achievement handler so the static GooglePlayManager event no longer points at a
	/// destroyed component.
	/// </summary>
	void OnDestroy()
	{
		GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
	}

	public void EnableAuthenticateOnUnpause(bool enabled)
	{
		_authenticateOnUnpauseEnabled = enabled;
	}
	
	/// <summary>
	/// Leaves authentication state alone; it only clears the static version flag and turns off
	/// authentication on unpause.
	/// </summary>
	public void Reset()
	{
		_hasDetectVersionOnce = false;
		EnableAuthenticateOnUnpause(false);
	}
	
	/// <summary>
	/// Clears every revision result first, so RevisionCheckCompleted stays false until the new
	/// response arrives in OnRevisionCheckComplete.
	/// </summary>
	public void StartRevisionCheck()
	{
		// Reset
		_revisionCheckPass = false;
		_revisionCheckCompleted = false;
        _revisionCheckFailed = false;
		_deprecatedPopUpIsShown = false;
        _revisionStatus = string.Empty;

		// Create request
		RevisionCheckRequest request = new RevisionCheckRequest();
		request.SetupRequest();
        request.OnCompleted += OnRevisionCheckComplete;

		// Add request to wwwmanager
        UnityService<WWWManager>.Instance.Commit(request);
	}
	
	private void OnRevisionCheckComplete(RequestResult result, RevisionCheckRequest request)
	{
		_revisionCheckCompleted = true;
		
		if (result == RequestResult.Succeeded)
		{
            // A response without this key gives an empty string, which CheckCompatibleRevision
            // treats like "OK".
            _revisionStatus = request.ResponseBody.GetString("revisionStatus", string.Empty);
		}
		else
		{
			_revisionCheckFailed = true;			
		}
	}

	/// <summary>
	/// A failed request counts as a pass, and so does any unrecognised status, including the empty
	/// status left when this runs before the check completes. "DEPRECATED" shows a popup with
	/// update and later buttons. "INVALID" shows only an update button, so it never sets the pass
	/// flag.
	/// </summary>
	public void CheckCompatibleRevision()
	{
		if (_revisionCheckFailed)
		{
            _revisionCheckPass = true;  
		}
		else
		{
			switch (_revisionStatus)
			{
				case "DEPRECATED":
					MessagePopup.OnButtonClickHandler depOnButtonDelegate = new MessagePopup.OnButtonClickHandler(DeprecatedPopupCallback);
					MessagePopup.Instance.Show(Localization.instance.Get("id_revision_check_deprecated_description"), Localization.instance.Get("id_revision_check_update_button"), Localization.instance.Get("id_revision_check_later_button"), depOnButtonDelegate, Localization.instance.Get("id_revision_check_title"), false);
                    // Both popups set this flag; the button callbacks clear it only when they send
                    // the player to the store.
                    _deprecatedPopUpIsShown = true;
					break;
				
				case "INVALID":
					MessagePopup.OnButtonClickHandler invOnButtonDelegate = new MessagePopup.OnButtonClickHandler(InvalidPopupCallback);
					MessagePopup.Instance.Show(Localization.instance.Get("id_revision_check_invalid_description"), Localization.instance.Get("id_revision_check_update_button"), invOnButtonDelegate, Localization.instance.Get("id_revision_check_title"), false);
                    _deprecatedPopUpIsShown = true;
					break;
				
				case "OK":
				default:
					_revisionCheckPass = true;
					break;
			}
		}
	}
	
	/// <summary>
	/// Button 0 (update) opens the store and clears the popup flag without passing the check.
	/// Button 1 (later) passes the check and leaves the flag set. Any other index changes nothing.
	/// </summary>
	private void DeprecatedPopupCallback(int buttonIndex, string buttonText)
	{ 
		if (buttonIndex == 0)
		{
			OpenAppStore();
			_deprecatedPopUpIsShown = false;
		}
        else if (buttonIndex == 1)
        {
            _revisionCheckPass = true;
        }
    }

    /// <summary>
    /// Whatever button is pressed, the player is sent to the store and the check stays unpassed.
    /// </summary>
    private void InvalidPopupCallback(int buttonIndex, string buttonText)
    {
        OpenAppStore();
        _deprecatedPopUpIsShown = false;
    }
	
	public void OpenAppStore()
	{        
        string updateUrl = string.Empty;
		
        // The dictionary indexer throws KeyNotFoundException if the config has no entry for this
        // key.
        updateUrl = ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.Config.UpgradeAppUrl["AndroidGoogle"];
		
		Application.OpenURL(updateUrl);
	}
	
	/// <summary>
	/// Inits the callbacks.
	/// </summary>
	public void InitCallbacks()
	{
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += OnDeviceAccountsLoaded;
        GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;

        // assign global event handlers
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnGooglePlayPlayerConnected);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnGooglePlayPlayerDisconnected);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("connection_result_received", OnGooglePlayConnectionResult);

        SA_Singleton<GooglePlayConnection>.instance.disconnect(); // Remove the selected choice to connect to Google Play
    }
    
    
    //One point of entry for all authenticate process.
	public void AuthenticatePlayer()
	{
		// Records the start time that the 10 and 60 second limits of IsAuthenticateDone and
		// IsAuthenticateTimeOut are measured from.
		_authenticate.SetToInProgress();

        // After one failed attempt, later calls finish NotConnected at once without contacting the
        // platform.
        bool hasAttemptedLoginBefore = PlayerPrefs.GetInt(kAttemptedGooglePlayLoginKey, 0) == 1;
        if (hasAttemptedLoginBefore == true)
        {
            PlayerDidNotLogin();
        }
        else
        {
            // The answer arrives through ActionAvailableDeviceAccountsLoaded in
            // OnDeviceAccountsLoaded.
            SA_Singleton<GooglePlayManager>.instance.RetrieveDeviceGoogleAccounts();
        }
    }

    // Only callded on disconnect
    private void OnGooglePlayPlayerDisconnected()
    {
        // Exceptions from logout subscribers are swallowed so they cannot escape into the platform
        // event dispatch.
        try
        {
            if (OnLogoutCompleted != null)
            {
                OnLogoutCompleted();
            }
        }
        catch (Exception)
        {
        }
    }

    private void OnGooglePlayPlayerConnected()
    {
    }

    /// <summary>
    /// On success the connection timer stops and the identity, token and friends chain begins.
    /// SIGN_IN_REQUIRED leaves the timer as it is. Any other code starts the timer, and Update
    /// gives up after 5 seconds unless a success arrives first. The timer value itself is reset in
    /// OnAccountSelectionPopupCallback, not here.
    /// </summary>
    private void OnGooglePlayConnectionResult(CEvent e)
	{
        GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;
        
        _lastConnectionResult = result;

        if (result.code == GP_ConnectionResultCode.SUCCESS)
		{
			_checkConnectionTimer = false;
			_currentCheckConnectionTimer = 0;
			_lastConnectionResult = null;

			AuthenticatePlayerCompleted(true);
			// Achievements are loaded right after a successful connection, alongside the identity
			// chain.
			SA_Singleton<GooglePlayManager>.instance.LoadAchievements();
		}
		else
		{
            if (result.code != GP_ConnectionResultCode.SIGN_IN_REQUIRED)
            {
                _checkConnectionTimer = true;
            }
        }
    }
		
	/// <summary>
	/// The accounts list is only used to check whether the remembered account is still on the
	/// device. If the auto-connect setting does not exist yet it is created as allowed (1). If it
	/// is 0, authentication completes NotConnected without a connection attempt.
	/// </summary>
	private void OnDeviceAccountsLoaded(List<string> accountsName)
	{
        for (int i = 0; i < accountsName.Count; ++i)
        {
        }

        bool canAutoConnect = true;

        if (AppSettingsBinding.IsCanConnectToGooglePlayKeyExist())
        {
            if (AppSettingsBinding.GetCanConnectToGooglePlay() == 0)
            {
                canAutoConnect = false;
            }
        }
        else
        {
            AppSettingsBinding.SetCanConnectToGooglePlay(1);
        }

		if (canAutoConnect)
		{
			// Reuse the last selected account if it is still on the device
			if (AppSettingsBinding.IsCurrentUserGooglePlayAccountKeyExist() && AppSettingsBinding.GetCurrentUserGooglePlayAccount() != string.Empty)
			{
				bool hasLast = false;
				
				for (int i = 0; i < accountsName.Count; i++)
				{
					if (AppSettingsBinding.GetCurrentUserGooglePlayAccount() == accountsName[i])
					{
						hasLast = true;
					}
				}
				
				if (hasLast)
				{
					// The button index is ignored by the callback, so 0 is only a placeholder
					// argument.
					OnAccountSelectionPopupCallback(0, AppSettingsBinding.GetCurrentUserGooglePlayAccount());
				}
				else
				{
					AppSettingsBinding.ResetCurrentUserGooglePlayAccount();
					// The remembered account is gone from the device, so it is forgotten and the
					// connection uses the system default account.
					OnAccountSelectionPopupCallback(0, string.Empty);
				}
			}
			else
			{
				OnAccountSelectionPopupCallback(0, string.Empty);
			}
		}
		else
		{
			_authenticate.SetResult(AuthenticateResult.NotConnected, string.Empty);
			AuthenticateCompletedAndSendNotification();
		}
    }

    private void SelectUserAccountOption(List<string> accountsName)
    {
        if (accountsName.Count > 1)
        {
            MessagePopup.Instance.ShowAccountsGameDataPopup(accountsName, OnAccountSelectionPopupCallback);
        }
        else if (accountsName.Count == 1)
        {
            OnAccountSelectionPopupCallback(0, accountsName[0]);
        }
        else
        {
            OnAccountSelectionPopupCallback(0, string.Empty);
        }
    }

    /// <summary>
    /// The button index is never read. The chosen account is saved and auto-connect turned on
    /// before connecting. A live connection is dropped first so the new choice takes effect. The
    /// outcome comes back through the connection_result_received listener.
    /// </summary>
    private void OnAccountSelectionPopupCallback(int buttonIndex, string accountName)
    {
		_ignoreRedoAuthenticatePauseUnpause = true;

        AppSettingsBinding.SetCanConnectToGooglePlay(1);
        AppSettingsBinding.SetCurrentUserGooglePlayAccount(accountName);

        if ((GPConnectionState)GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            SA_Singleton<GooglePlayConnection>.instance.disconnect(); // Remove the previous choice to connect to Google Play
        }

        _currentCheckConnectionTimer = 0; // reset timer.

        if (string.IsNullOrEmpty(accountName))
        { 
            // No account selected: use the system default.
            SA_Singleton<GooglePlayConnection>.instance.connect();
        }
        else
        {
            // Insert the selected choice to connect to Google Play.
            SA_Singleton<GooglePlayConnection>.instance.connect(accountName);
        }
    }
        
    /// <summary>
    /// Success continues into the identity and token chain. Failure ends authentication at once as
    /// NotConnected.
    /// </summary>
    private void AuthenticatePlayerCompleted(bool succeeded)
    {
        if (succeeded)
        {
            GetGooglePlayLocalPlayerIdentityInfo();
        }
        else
        {
			_ignoreRedoAuthenticatePauseUnpause = false;
			
            _authenticate.SetResult(AuthenticateResult.NotConnected, string.Empty);
            AuthenticateCompletedAndSendNotification();
        }
    }
    
    /// <summary>
    /// With Cheats.EmulateProviderDown set, the state stays InProgress and no event fires.
    /// IsAuthenticateDone then turns true only through the 10 second limit, and
    /// IsAuthenticateTimeOut after 60.
    /// </summary>
    private void AuthenticateCompletedAndSendNotification()
	{
        if (Cheats.EmulateProviderDown)
            return;

        _authenticate.SetToComplete();

        try
        {
            if (OnAuthenticateCompleted != null) OnAuthenticateCompleted();
        }
        catch (Exception)
        {
        }
    }
    
    // Only player name and id. Not in depth.
    public void GetGooglePlayLocalPlayerIdentityInfo()
    {
        if (SA_Singleton<GooglePlayManager>.instance.player != null && !string.IsNullOrEmpty(SA_Singleton<GooglePlayManager>.instance.player.playerId))
        {
            _googlePlayLocalPlayerInfo = new GooglePlayLocalPlayerInfo(SA_Singleton<GooglePlayManager>.instance.player.playerId, SA_Singleton<GooglePlayManager>.instance.player.name, string.Empty, string.Empty);

            // Subscribed just before LoadToken; the handler removes itself, so each load delivers
            // one callback.
            GooglePlayManager.ActionOAuthTokenLoaded += ActionOAuthTokenLoaded;

            SA_Singleton<GooglePlayManager>.instance.LoadToken();
        }
        else
        {
			_ignoreRedoAuthenticatePauseUnpause = false;
			
            GetGooglePlayLocalPlayerInfoCompleted(false, false);
        }
    }

    /// <summary>
    /// Stores the token that SignOut later invalidates, then chains to the friend list.
    /// </summary>
    private void ActionOAuthTokenLoaded(string token)
    {
        GooglePlayManager.ActionOAuthTokenLoaded -= ActionOAuthTokenLoaded;
        _googlePlayLocalPlayerInfo.Token = token;

        GooglePlayManager.ActionFriendsListLoaded += OnFriendListLoaded;
        SA_Singleton<GooglePlayManager>.instance.LoadFriends();
    }

    /// <summary>
    /// Both branches unsubscribe and finish authentication as Online. A failed friend load only
    /// leaves FriendsId as the empty list from the constructor.
    /// </summary>
    private void OnFriendListLoaded(GooglePlayResult result)
    {
        _ignoreRedoAuthenticatePauseUnpause = false;

        if (result.isSuccess)
        {
            GooglePlayManager.ActionFriendsListLoaded -= OnFriendListLoaded;
            _googlePlayLocalPlayerInfo.FriendsId = SA_Singleton<GooglePlayManager>.instance.friendsList;
            _googlePlayLocalPlayerInfo.ShowPlayerInfo();
            GetGooglePlayLocalPlayerInfoCompleted(true, true);
        }
        else
        {
            GooglePlayManager.ActionFriendsListLoaded -= OnFriendListLoaded;
            GetGooglePlayLocalPlayerInfoCompleted(true, true);
        }
    }

    /// <summary>
    /// The offline branch reads the platform player again. It returns Offline when that player
    /// still has an ID and NotConnected otherwise, also when reading it throws. Every path ends in
    /// the completion notification, so authentication never stays InProgress from here.
    /// </summary>
    private void GetGooglePlayLocalPlayerInfoCompleted(bool succeeded, bool tryOfflineIfFailed)
    {
        //Process info.
        if (succeeded)
        {
            _authenticate.SetResult(AuthenticateResult.Online, _googlePlayLocalPlayerInfo.PlayerID);
        }
        else
        {
            if (tryOfflineIfFailed)
            {
                try
                {
                    GooglePlayerTemplate gpTemplate = SA_Singleton<GooglePlayManager>.instance.player;

                    if (!string.IsNullOrEmpty(gpTemplate.playerId))
                    {
                        _googlePlayLocalPlayerInfo = new GooglePlayLocalPlayerInfo(gpTemplate.playerId, gpTemplate.name, null, null);
                        _authenticate.SetResult(AuthenticateResult.Offline, _googlePlayLocalPlayerInfo.PlayerID);
                    }
                    else
                    {
                        _authenticate.SetResult(AuthenticateResult.NotConnected, string.Empty);
                    }
                }
                catch (Exception)
                {
                    //If we don't exit the authenticate if it should fail, we stay Authenticateing status for always and exit the app.
                    _authenticate.SetResult(AuthenticateResult.NotConnected, string.Empty);
                }
            }
            else
            {
                _authenticate.SetResult(AuthenticateResult.NotConnected, string.Empty);
            }
        }

        AuthenticateCompletedAndSendNotification();
    }

    /// <summary>
    /// Invalidates the token only when one was loaded, then clears the default account and
    /// disconnects. The disconnect listener raises OnLogoutCompleted. Authentication state is left
    /// as it is; ResetAuthenticatePlayer clears it.
    /// </summary>
    public void SignOut()
    {
        if (_googlePlayLocalPlayerInfo != null && !string.IsNullOrEmpty(_googlePlayLocalPlayerInfo.Token))
        {
            SA_Singleton<GooglePlayManager>.instance.InvalidateToken(_googlePlayLocalPlayerInfo.Token);
        }
        
        SA_Singleton<GooglePlusAPI>.instance.ClearDefaultAccount();
        SA_Singleton<GooglePlayConnection>.instance.disconnect();
    }

	/// <summary>
	/// Runs every frame, first the connection timeout and then either logged-in work or the profile
	/// request.
	/// </summary>
	public void Update()
	{
        if (_checkConnectionTimer)
        {
            _currentCheckConnectionTimer += Time.deltaTime;

            // Example: a failed result arrives and 5.02 seconds of frame time pass with no
            // success, so PlayerDidNotLogin ends the attempt. A success in between sets the timer
            // flag false and this branch stops.
            if (_currentCheckConnectionTimer > MaximumConnectionTimer && _lastConnectionResult.code != GP_ConnectionResultCode.SUCCESS)
            {
                PlayerDidNotLogin();
            }
        }

        if (IsLogged)
		{
			UpdateAchievements();
            UpdateScores();

			// Deferred sends run after the timers, once per login, because each flag is cleared
			// right after its send.
			if (_sendAchievementsOnNextLogin == true)
			{
				SendAchievements();
				_sendAchievementsOnNextLogin = false;
			}
			
			if (_sendScoresOnNextLogin == true)
			{
				SendScores();
				_sendScoresOnNextLogin = false;
			}
		}
        else
        {
            UpdatePlayer();
        }
    }

    /// <summary>
    /// Resets the timer and forgets the chosen account before failing authentication. The
    /// PlayerPrefs flag is written after OnAuthenticateCompleted has fired, so handlers still see
    /// it unset.
    /// </summary>
    private void PlayerDidNotLogin()
    {
        _checkConnectionTimer = false;
        _currentCheckConnectionTimer = 0;
        _ignoreRedoAuthenticatePauseUnpause = false;

        AppSettingsBinding.SetCurrentUserGooglePlayAccount(string.Empty);

        AuthenticatePlayerCompleted(false);

        PlayerPrefs.SetInt(kAttemptedGooglePlayLoginKey, 1);
    }

	/// <summary>
	/// Asks once: the time is pushed to float.MaxValue before the request goes out.
	/// </summary>
	public void UpdatePlayer()
	{
		if (Time.time > _askPlayerProfileTime)
		{
			_askPlayerProfileTime = float.MaxValue; // Prevent other sendings.
			DoRetrievePlayerProfile();
		}
    }
    
    private void DoRetrievePlayerProfile()
	{
    }
    
    public void GetGCFriendList()
    {
    }

    /// <summary>
    /// If the queue was empty, scores are asked for on the next logged frame; otherwise the
    /// existing schedule is kept. The queue is then replaced with a Friends and a Global request
    /// per leaderboard. Example: leaderboards A and B give [A Friends, A Global, B Friends, B
    /// Global], and B Global is served first.
    /// </summary>
    public void RetrieveAllLeaderboardScores()
    {
        if (_wantedLeaderboardScores.Count == 0)
        {
            _askScoresTime = 0;
        }

        _wantedLeaderboardScores.Clear();
        foreach (GamePlatformServicesData.Leaderboard leaderboardInfo in _gamePlatformServicesData.Leaderboards)
        {
            _wantedLeaderboardScores.Add(new ScoreRequest(leaderboardInfo.Type, LeaderboardScopes.Friends));
            _wantedLeaderboardScores.Add(new ScoreRequest(leaderboardInfo.Type, LeaderboardScopes.Global));
        }
    }

    /// <summary>
    /// Adds the pair only if that type and scope are not queued yet. The new entry sits at the end,
    /// so it is the next one served.
    /// </summary>
    public void RetrieveLeaderboardScores(string type, LeaderboardScopes scope)
    {
        if (_wantedLeaderboardScores.Count == 0)
        {
            _askScoresTime = 0;
        }

        ScoreRequest request = _wantedLeaderboardScores.Find((ScoreRequest l) => { return (l.LeaderboardType == type) && (l.Scope == scope); });
        
		if (request == null)
        {
            _wantedLeaderboardScores.Add(new ScoreRequest(type, scope));
        }
    }

    private void DoRetrieveLeaderboardScores(string type, LeaderboardScopes scope)
    {
        string id;
        
		GetLeaderboardInfoFromType(type, out id);
    }

    /// <summary>
    /// Reverse lookup from platform ID to type. It reads _achievementPlatformData.UseReleaseIDs, so
    /// InitializeAchievementPlatformData must have run before it finds a match.
    /// </summary>
    public bool GetLeaderboardInfoFromId(string id, out string type)
    {
        if (_gamePlatformServicesData != null)
        {
            foreach (GamePlatformServicesData.Leaderboard leaderboardInfo in _gamePlatformServicesData.Leaderboards)
            {
                if (id == leaderboardInfo.GetId(_achievementPlatformData.UseReleaseIDs))
                {
                    type = leaderboardInfo.Type;
                    return true;
                }
            }
        }
        
		type = string.Empty;
        return false;
    }

    /// <summary>
    /// The first leaderboard with a matching type wins. It returns false with an empty ID when no
    /// data is loaded or the type is unknown, and it also needs the achievement data for its ID
    /// choice.
    /// </summary>
    public bool GetLeaderboardInfoFromType(string type, out string id)
    {
        if (_gamePlatformServicesData != null)
        {
            foreach (GamePlatformServicesData.Leaderboard leaderboardInfo in _gamePlatformServicesData.Leaderboards)
            {
                if (leaderboardInfo.Type == type)
                {
                    id = leaderboardInfo.GetId(_achievementPlatformData.UseReleaseIDs);
                    return true;
                }
            }
        }
        
		id = string.Empty;
        return false;
    }

    /// <summary>
    /// Returns null only for an unknown type; a known type always yields a leaderboard, created
    /// empty if not cached yet.
    /// </summary>
    public GamePlatformLeaderboard GetLeaderboard(string type)
    {
        string id;
        if (GetLeaderboardInfoFromType(type, out id))
        {
            return GetLeaderboardById(id);
        }
        
		return null;
    }

    /// <summary>
    /// Creates and caches an empty leaderboard on a miss, so each ID maps to exactly one object.
    /// </summary>
    private GamePlatformLeaderboard GetLeaderboardById(string id)
    {
        GamePlatformLeaderboard leaderboard = _leaderboards.Find((GamePlatformLeaderboard l) => { return l.LeaderboardId == id; });
        
		if (leaderboard == null)
        {
            leaderboard = new GamePlatformLeaderboard();
            leaderboard.LeaderboardId = id;
            _leaderboards.Add(leaderboard);
        }
        
		return leaderboard;
    }

    private void OnRetrieveLeaderboardsSuccessCallback()
    {
    }

    private void OnRetrieveLeaderboardsFailedCallback(string message)
    {
        Debug.Log("GamePlatformServicesManager - OnLeaderboardsFailedCallback:" + message);
    }

    /// <summary>
    /// Asks once per scheduled time; the time goes to float.MaxValue before asking, so nothing
    /// repeats until something schedules it again.
    /// </summary>
    public void UpdateScores()
    {
        if (Time.time > _askScoresTime)
        {
            _askScoresTime = float.MaxValue; // Prevent other sendings.

            if (_wantedLeaderboardScores.Count > 0)
            {
                RetrieveNextLeaderboardScores();
            }
        }
    }

    /// <summary>
    /// Reads the last entry without removing it; the entry stays queued after the request.
    /// </summary>
    private bool RetrieveNextLeaderboardScores()
    {
        if (_wantedLeaderboardScores.Count > 0)
        {
            DoRetrieveLeaderboardScores(_wantedLeaderboardScores[_wantedLeaderboardScores.Count - 1].LeaderboardType, _wantedLeaderboardScores[_wantedLeaderboardScores.Count - 1].Scope);
            return true;
        }
        
		return false;
    }

    /// <summary>
    /// When logged, empties the pending score map; otherwise it sets the flag so Update calls this
    /// again after the next login.
    /// </summary>
    public void SendScores()
    {
        if (IsLogged)
        {
            _scoresToPost.Clear();
        }
        else
        {
            _sendScoresOnNextLogin = true;
        }
    }

    public void ShowLeaderboardScreen(string type)
    {
        string id;
        GetLeaderboardInfoFromType(type, out id);
    }

    /// <summary>
    /// Keeps only the highest score per leaderboard ID. Example: reporting 100 then 80 leaves 100;
    /// reporting 120 after that stores 120. Unknown types and empty IDs are ignored.
    /// </summary>
    public void ReportScore(string type, long score)
    {
        string id;
        if (GetLeaderboardInfoFromType(type, out id))
        {
			if (!string.IsNullOrEmpty(id))
            {
				if ((!_scoresToPost.ContainsKey(id) == true) ||
				    (score > _scoresToPost[id]))
				{
					_scoresToPost[id] = score;
				}
			}
        }
    }

    private void OnRetrieveScoresSuccessCallback()
    {
        if (_wantedLeaderboardScores.Count > 0)
        {
            _wantedLeaderboardScores.RemoveAt(_wantedLeaderboardScores.Count - 1);
        }

        RetrieveNextLeaderboardScores();

        if (OnScoresLoaded != null)
        {
            OnScoresLoaded();
        }
    }

    private void OnRetrieveScoresFailedCallback(string message)
    {
        Debug.Log("GamePlatformServicesManager - OnRetrieveScoresFailedCallback:" + message);

        _askScoresTime = Time.time + _kScoresRetryTime;
    }

    /// <summary>
    /// Descriptions are asked for first; progress waits until descriptions have been received. Both
    /// need the achievement platform data. Each timer moves to float.MaxValue once its request goes
    /// out.
    /// </summary>
    private void UpdateAchievements()
    {
        if (Time.time > _askAchievementsDescriptionTime && _achievementPlatformData != null)
        {
            DoRetrieveAchievementDescriptions();
            _askAchievementsDescriptionTime = float.MaxValue;
        }

        if (Time.time > _askAchievementsProgressTime && _receivedAchievementsDescription && _achievementPlatformData != null)
        {
            DoRetrieveAchievementProgression();
            _askAchievementsProgressTime = float.MaxValue;
        }
    }

    public void ResetGameCenter()
    {
    }

    private void HandleAchievementReset(bool status)
    {
    }
    
	/// <summary>
	/// Schedules descriptions for the next frame on which the player is logged.
	/// </summary>
	public void RetrieveAchievementDescriptions()
	{
		_askAchievementsDescriptionTime = 0;
	}

    private void DoRetrieveAchievementDescriptions()
    {
    }

    /// <summary>
    /// Asks for descriptions too when they have not arrived yet; progress then waits for them
    /// inside UpdateAchievements.
    /// </summary>
    public void RetrieveAchievementProgression()
    {
        if (!_receivedAchievementsDescription)
        {
            RetrieveAchievementDescriptions();
        }
        _askAchievementsProgressTime = 0;
    }

    private void DoRetrieveAchievementProgression()
    {
    }

    /// <summary>
    /// Sends one queued achievement per call, the first in the dictionary's enumeration order.
    /// OnAchievementUpdated calls this again after each platform response, so the queue drains one
    /// entry per response. An entry that needs no update is removed and the next is tried at once.
    /// </summary>
    public void SendAchievements()
    {
        if (IsLogged)
		{
            if (_achievementsToPost.Count > 0)
            {
                var pair = _achievementsToPost.First();
                string id = pair.Key;
                float progress = pair.Value;

                // After three failed updates for the head entry, that entry is dropped, the
                // counter reset and the next entry sent.
                if(retry == 3)
                {
                    _achievementsToPost.Remove(id);
                    retry = 0;
                    SendAchievements();
                    return;
                }

                GPAchievement achievement = SA_Singleton<GooglePlayManager>.instance.GetAchievement(id);

                // Achievements whose type converts to 0 are unlocked whole once progress reaches
                // 1; all others go through the step arithmetic below.
                if((int)achievement.type == 0 && progress >= 1)
                {
                    SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(id);
                }
                else
                {
                    // Example: progress 0.5, 10 total steps, 3 already done: Round(5) - 3 = 2
                    // steps sent. With 6 already done the result is -1, so nothing is sent and the
                    // entry is removed.
                    int stepsToIncrement = (int)Math.Round(progress * achievement.totalSteps) - achievement.currentSteps;

                    if (stepsToIncrement > 0)
                    {
                        SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(id, stepsToIncrement);
                    }
                    else
                    {
                        // Nothing to add, proceed with the next queued achievement.
                        _achievementsToPost.Remove(id);
                        SendAchievements();
                    }
                }
                
            }
		}
		else
		{
			_sendAchievementsOnNextLogin = true; // Send after successful login.
		}
    }

    public void ShowAchievementsScreen()
    {
        SA_Singleton<GooglePlayManager>.instance.showAchievementsUI();
    }

    /// <summary>
    /// Turns a step count into a 0..1 fraction and queues it only if it beats the stored value.
    /// Example: 3 of 4 steps gives 0.75; 5 of 4 clamps to 1. An identifier with no platform entry
    /// yields an empty ID and is ignored.
    /// </summary>
    public void ReportAchievementCounter(string identifier, int progressSteps)
    {
        string id;
		int stepsToCompletion;
        
		GetAchievementInfoFromIdentifier(identifier, out id, out stepsToCompletion);

        if (!string.IsNullOrEmpty(id))
        {
			float progress;
			
			// Completed
			if (progressSteps == stepsToCompletion)
			{
				// An exact match is set straight to 1 so a finished achievement is not left just
				// under 1 by float division.
				progress = 1;
			}
			else
			{
            	progress = Mathf.Clamp((float)progressSteps / (float)stepsToCompletion, 0, 1);
			}
            
			if ((!_achievementsToPost.ContainsKey(id) == true) ||
			    (progress > _achievementsToPost[id]))
			{
            	_achievementsToPost[id] = progress;
            }
        }
    }
    
    /// <summary>
    /// Needed before any achievement or leaderboard lookup returns an ID and before
    /// UpdateAchievements requests anything.
    /// </summary>
    public void InitializeAchievementPlatformData(AchievementPlatformData data)
    {
        _achievementPlatformData = data;
    }

    /// <summary>
    /// Leaves an empty ID and 0 steps when no data is loaded or the identifier is unknown; callers
    /// test the ID for emptiness.
    /// </summary>
    public void GetAchievementInfoFromIdentifier(string identifier, out string id, out int stepsToCompletion)
    {
        id = string.Empty;
        stepsToCompletion = 0;
        
		if (_achievementPlatformData != null)
        {
            AchievementPlatformData.APDAchievement achievement = _achievementPlatformData.GetAchievement(identifier);
            if (achievement != null)
            {
                id = achievement.GetId(_achievementPlatformData.UseReleaseIDs);
                stepsToCompletion = achievement.StepsToCompletion;
            }
        }
    }

    private void OnRetrieveAchievementDescriptionsSuccessCallback()
    {
        _receivedAchievementsDescription = true;

        if (OnAchievementDescriptionsLoaded != null)
        {
            OnAchievementDescriptionsLoaded(_achievementDescriptions);
        }
    }

    private void OnRetrieveAchievementDescriptionsFailedCallback(string message)
    {
        _askAchievementsDescriptionTime = Time.time + _kAchievementsRetryTime;

        if (OnAchievementDescriptionsLoaded != null)
        {
            OnAchievementDescriptionsLoaded(null);
        }
    }

    private void OnRetrieveAchievementProgressSuccessCallback()
    {
        if (OnAchievementProgressLoaded != null)
        {
            OnAchievementProgressLoaded(_achievementProgress);
        }
    }

    private void OnRetrieveAchievementProgressFailedCallback(string message)
    {
        _askAchievementsProgressTime = Time.time + _kAchievementsRetryTime;
    }
    
    private DateTime GetDateTimeFromGoogleTimeStamp(long timestamp)
    {
        if (timestamp == -1)
        {
            return new DateTime();
        }
        
        return new DateTime(timestamp * TimeSpan.TicksPerMillisecond);
    }

    /// <summary>
    /// On success the achievement leaves the queue and the retry count resets. On failure the count
    /// goes up and the same entry is sent again. Either way SendAchievements continues the queue.
    /// </summary>
    private void OnAchievementUpdated(GP_GamesResult result)
    {
        string res = result.response.ToString();
        string id = result.achievementId;

        if(result.isSuccess)
        {
            _achievementsToPost.Remove(id);
            
            retry = 0;
            SendAchievements();
        }
		else
		{
            retry++;
            SendAchievements();
		}
    }

    /// <summary>
    /// Requests are matched by leaderboard type and scope together when RetrieveLeaderboardScores
    /// checks for duplicates.
    /// </summary>
    private class ScoreRequest
    {
        public string LeaderboardType;
        public LeaderboardScopes Scope;

        public ScoreRequest(string leaderboardType, LeaderboardScopes scope)
        {
            LeaderboardType = leaderboardType;
            Scope = scope;
        }
    }
    
        /// <summary>
    /// Wraps a google user wth id and names as well as friends collection.
    /// </summary>
    public class GooglePlayLocalPlayerInfo
    {
        /// <summary>
        /// NonSerialized keeps these fields out of Unity serialization, so Unity does not save them
        /// with the object.
        /// </summary>
        [System.NonSerialized]
        public string PlayerID;

        [System.NonSerialized]
        public string PlayerName;

        [System.NonSerialized]
        public string Email;

        [System.NonSerialized]
        public string Token;

        [System.NonSerialized]
        public List<string> FriendsId;

        /// <summary>
        /// FriendsId always starts as an empty list; OnFriendListLoaded replaces it when the friend
        /// list loads.
        /// </summary>
        public GooglePlayLocalPlayerInfo(string playerID, string playerName, string email, string token)
        {
            PlayerID = playerID;
            PlayerName = playerName;
            Email = email;
            Token = token;
            FriendsId = new List<string>();
        }

        public void ShowPlayerInfo()
        {
            for (int i = 0; i < FriendsId.Count; ++i)
            {
            }
        }
    }
    
	//Encapsulates the different states of the authenticate process.
	private class AuthenticateInfo
	{
		/// <summary>
		/// Durations are measured with Time.realtimeSinceStartup, so Time.timeScale and paused game
		/// time do not slow them.
		/// </summary>
		private const float kMaxInProgressDuration = 10f;
		private const float kMaxWaitForResponseDuration = 60f;
		
		public AuthenticateState State { get; private set; }
		public AuthenticateResult Result { get; private set; }

		public string PlayerID { get; private set; }
		public bool PlayerIDChanged { get; private set; }
		public string CachedPlayerID { get; private set; }

		public float InProgressStartTime { get; private set; } // time in seconds
		
		public AuthenticateInfo()
		{
			Reset();
		}
		
		/// <summary>
		/// PlayerIDChanged is not cleared here; it keeps its last value until the next completion.
		/// </summary>
		public void Reset()
		{
			State = AuthenticateState.None;
			Result = AuthenticateResult.Unknown;
			PlayerID = string.Empty;
			CachedPlayerID = string.Empty;
			InProgressStartTime = 0;
		}
		
		private void SetState(AuthenticateState newState)
		{
			State = newState;
		}
		
		/// <summary>
		/// Changes only result and ID; the state moves separately through SetToComplete.
		/// </summary>
		public void SetResult(AuthenticateResult newResult, string playerId)
		{
			Result = newResult;
			PlayerID = playerId;
		}
		
		public void SetToInProgress()
		{
			SetState(AuthenticateState.InProgress);
			InProgressStartTime = Time.realtimeSinceStartup;
		}
		
		/// <summary>
		/// The cached ID is compared before the start time is cleared, so PlayerIDChanged reflects
		/// this completion against the previous one.
		/// </summary>
		public void SetToComplete()
		{
			SetState(AuthenticateState.Complete);
			UpdateCachedPlayerID();
			InProgressStartTime = 0;
		}
		
		public bool IsCompleted()
		{
			return State == AuthenticateState.Complete;
		}
		
		public bool HasExceededMaxInProgressDuration()
		{
			return State == AuthenticateState.InProgress && GetInProgressDuration() > kMaxInProgressDuration;
		}
		
		public bool HasExceededMaxWaitForResponseDuration()
		{
			return State == AuthenticateState.InProgress && GetInProgressDuration() > kMaxWaitForResponseDuration;
		}
		
		public float GetInProgressDuration() // returns time in seconds
		{
			// A start time of 0 means no attempt is running, so the duration reads 0 and neither
			// time limit can trip.
			return InProgressStartTime == 0 ? 0 : Time.realtimeSinceStartup - InProgressStartTime;
		}
		
		public bool IsAuthenticatedSucceeded()
		{
			return Result == AuthenticateResult.Online || Result == AuthenticateResult.Offline;
		}
		
		private void UpdateCachedPlayerID()
		{
			// Example: cached "A", new ID "B" gives true and caches "B"; a later completion with
			// "B" gives false.
			PlayerIDChanged = CachedPlayerID != PlayerID;
			CachedPlayerID = PlayerID;
		}
	}
}
