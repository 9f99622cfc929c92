using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the player's login at start-up through LogInStateMachine: the Google Play sign-in is
/// awaited first, then the player signs in as a guest on the game server, the profile is loaded and
/// resolved against the online one, and IsDone tells the logo screen the login has ended. It also
/// shows the login's popups for its states.
/// </summary>
public class LogInManager : UnityService<LogInManager>
{
    private const string kGuestWarningTextId = "id_login_guestWarning";
    private const string kOkTextId = "id_common_ok";

    /// <summary>
    /// How the player is signed in.
    /// </summary>
    public enum LogInState
    {
        NotLoggedIn = 0,
        LoggedInAsGuest
    }

    /// <summary>
    /// What the save-choice popup shows of one profile.
    /// </summary>
    public class SaveGameData
    {
        public bool IsLocal { get; private set; }
        public string Name { get; private set; }
        public DateTime LastSaveTime { get; private set; }
        public int Level { get; private set; }
        public int Stars { get; private set; }
        public int SoftCash { get; private set; }

        /// <summary>
        /// Reads the profile's rank, stars and soft cash, and its latest save time (MinValue when
        /// none of its parts was ever saved).
        /// </summary>
        public SaveGameData(bool isLocal, string name, IDictionary<ProfileName, BaseProfileData> profile)
        {
            IsLocal = isLocal;
            Name = name;
            LastSaveTime = DateTime.MinValue;
            foreach (BaseProfileData data in profile.Values)
            {
                if (data.LastSaveTime > LastSaveTime)
                {
                    LastSaveTime = data.LastSaveTime;
                }
            }

            BaseProfileData part;
            if (profile.TryGetValue(ProfileName.PlayerStats, out part))
            {
                Level = ((PlayerStats)part).RankLevel;
            }
            if (profile.TryGetValue(ProfileName.PlayerScore, out part))
            {
                Stars = ((PlayerScore)part).GetTotalObjectivesEarned();
            }
            if (profile.TryGetValue(ProfileName.Wallet, out part))
            {
                SoftCash = ((Wallet)part).GetValue(WalletName.SoftCurrency);
            }
        }
    }

    private LogInStateMachine _stateMachine;
    private LogInState _logInState = LogInState.NotLoggedIn;
    private bool _logInStarted;
    private bool _waitingForPlatform;
    private bool _isDone;
    private readonly LoginStatistics _loginStats = new LoginStatistics();

    /// <summary>
    /// How the last login ended.
    /// </summary>
    public LoginStatistics LoginStats
    {
        get { return _loginStats; }
    }

    /// <summary>
    /// True until LogInUser has started the login.
    /// </summary>
    public bool IsReadyToLogIn
    {
        get { return _stateMachine != null && !_logInStarted; }
    }

    /// <summary>
    /// True once the login has ended and the profile is loaded.
    /// </summary>
    public bool IsDone
    {
        get { return _isDone; }
    }

    /// <summary>
    /// Sets up the login's state machine, idle until LogInUser.
    /// </summary>
    public void Init()
    {
        if (_stateMachine == null)
        {
            _stateMachine = gameObject.AddComponent<LogInStateMachine>();
            _stateMachine.StartStateMachine();
        }
    }

    /// <summary>
    /// Makes the login ready to run again from the start.
    /// </summary>
    public void Reset()
    {
        _logInStarted = false;
        _waitingForPlatform = false;
        _isDone = false;
        _logInState = LogInState.NotLoggedIn;
        _loginStats.Reset();
        if (_stateMachine != null)
        {
            _stateMachine.ChangeState(LogInStateMachine.States.LogInIdle);
        }
    }

    /// <summary>
    /// Starts the login: the Google Play sign-in (once per reset of the platform services) is
    /// awaited, then the guest sign-in state runs.
    /// </summary>
    public void LogInUser()
    {
        _logInStarted = true;
        if (GamePlatformServicesManager.Instance.HasNeverAuthenticated)
        {
            GamePlatformServicesManager.Instance.AuthenticatePlayer();
        }
        _waitingForPlatform = true;
    }

    public override void Update()
    {
        if (_waitingForPlatform && GamePlatformServicesManager.Instance.IsAuthenticateDone)
        {
            _waitingForPlatform = false;
            _stateMachine.ChangeState(LogInStateMachine.States.StateLogInMirrorsGuest);
        }
    }

    /// <summary>
    /// Records how the player is signed in.
    /// </summary>
    public void SetState(LogInState state)
    {
        _logInState = state;
        Debug.Log("LogInManager - " + _logInState);
    }

    /// <summary>
    /// Called by LogInComplete: the login has ended. A Facebook login from then on may bring an
    /// online profile that conflicts with the local one.
    /// </summary>
    public void SetDone()
    {
        _isDone = true;
        UserLogin.Instance.OnLoginCompleted -= OnLaterLoginCompleted;
        UserLogin.Instance.OnLoginCompleted += OnLaterLoginCompleted;
    }

    private void OnLaterLoginCompleted(bool succeeded, UserLogin.ErrorCode errorCode)
    {
        if (succeeded && LoginCache.ActiveAccountProvider == AccountProvider.Facebook)
        {
            _stateMachine.ChangeState(LogInStateMachine.States.StateResolveConflictsOnUpdate);
        }
    }

    /// <summary>
    /// Tells the player, the first time, that the game is played as a guest; the callback runs when
    /// the player answers, or at once when the player has a guest account already.
    /// </summary>
    public void ShowGuestWarningPopup(MessagePopup.OnButtonClickHandler callback)
    {
        if (LoginCache.HasGuestAccount())
        {
            callback(0, string.Empty);
            return;
        }
        MessagePopup.Instance.Show(Localization.instance.Get(kGuestWarningTextId), Localization.instance.Get(kOkTextId), callback);
    }

    /// <summary>
    /// Asks the player to choose between the local profile (first slot) and the online one read by
    /// the resolution; the callback takes true for the local one.
    /// </summary>
    public void ShowOnlineOrLocalPopup(Action<bool> callback)
    {
        PersistentManager persistentManager = UnityService<PersistentManager>.Instance;
        Dictionary<ProfileName, BaseProfileData> local = new Dictionary<ProfileName, BaseProfileData>();
        local[ProfileName.PlayerStats] = persistentManager.ProfilePlayerStats;
        local[ProfileName.PlayerScore] = persistentManager.ProfilePlayerScore;
        local[ProfileName.Wallet] = persistentManager.ProfileWallet;

        SaveGameData localData = new SaveGameData(true, persistentManager.Players.ActivePlayer.Name, local);
        SaveGameData onlineData = new SaveGameData(false, WWWCache.Instance.LoginUserName, persistentManager.Profile.OnlineProfiles);
        MessagePopup.Instance.ShowSaveGameDataPopup(localData, onlineData, (int buttonIndex, string buttonText) => callback(buttonIndex == 0));
    }
}
