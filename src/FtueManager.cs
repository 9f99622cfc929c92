/*
 * Drives the first-time tutorial hole through a lazily created singleton that gameplay code
 * notifies at each stage. The stages are entering play, drive ready/wait/pull, aim, ball stopped,
 * putt ready/wait/pull/shoot, hole complete and quit. OnEnterPlay decides from the saved profile
 * whether the tutorial is active, and every other hook does nothing unless it is. A set of flags
 * records progress: drive-phase prompts stop once a drive lands on the fairway, and the putting
 * prompt runs once. Completing the hole or quitting grants one-time rewards. Destroy discards the
 * instance, while Reset clears its state.
 */
using System.Collections.Generic;

public class FtueManager
{
    private enum FirstDriveResult
    {
        /// <summary>
        /// This is the enum's zero value, so it is the starting state of a new instance and the
        /// state Reset restores.
        /// </summary>
        DriveNotTaken,
        DriveMissed,
        DriveSuccessful
    }

    /// <summary>
    /// Set only in OnEnterPlay from the profile's HasCompletedFtue. It gates every tutorial hook.
    /// </summary>
    private bool _isFtueActive;
    private bool _hasLandedOnFairway;
    private bool _hasLandedOnGreen;
    private bool _hasPutted;
    /// <summary>
    /// Guards GiveFtueCompletionRewards so that hole completion and quit cannot both grant rewards.
    /// </summary>
    private bool _isFtueRewardsGiven;
    private FirstDriveResult _firstDriveResult;

    private FtueManager() {}

    private static FtueManager _instance = null;
    public static FtueManager Instance
    {
        get
        {
            // Not thread-safe. It creates a fresh instance, with all flags false, on first access
            // after Destroy.
            if(_instance == null)
                _instance = new FtueManager();

            return _instance;
        }
    }

    public static void Destroy()
    {
        _instance = null;
    }

    public void OnEnterPlay()
    {
        _isFtueActive = !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue;

        if(_isFtueActive)
        {
            // The power-up button and the pause menu's objectives are hidden for the tutorial.
            ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
            ManagerSingleton<PauseMenu>.Instance.ShowObjectives(false);

            // Missed aims are routed to OnBallAimMissed, which shows the tap reminder.
            ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent += OnBallAimMissed;
        }
    }

    public void OnDriveReady()
    {
        if(_isFtueActive && !_hasLandedOnFairway)
        {
            switch(_firstDriveResult)
            {
                case FirstDriveResult.DriveNotTaken:
                // The default case shares the first-attempt prompt, so any unlisted result is
                // treated as not taken.
                default :
                    CaddyPopup.Instance.ShowMessage("id_ftue_pull_aim_fairway", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.3f);
                    UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.3_pull_back");
                    break;
                case FirstDriveResult.DriveMissed:
                    CaddyPopup.Instance.ShowMessage("id_ftue_fairway_try_again", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
                    break;
                case FirstDriveResult.DriveSuccessful:
                    CaddyPopup.Instance.ShowMessage("id_ftue_keep_going", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
                    UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.5_keep_going");
                    // From here on, the drive-phase hooks (OnDriveWait, OnBallAim, OnBallAimGood,
                    // OnBallStopped) and this branch stop acting.
                    _hasLandedOnFairway = true;
                    break;
            }
        }
        else if (UnityService<TransientDataManager>.Instance.CurrentCourseIndex == 0 && UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber == 3 && NFtueManager.Instance.InFtue)
        {
            // Also reached while the tutorial is active once the fairway drive succeeded. It then
            // runs only on course index 0, level number 3, while NFtueManager reports InFtue.
            NFtueManager.Instance.ExecuteTutorial(new string[] { "PowerupsExplanation" });
        }
    }

    public void OnDriveWait()
    {
        if(_isFtueActive && !_hasLandedOnFairway)
        {
            ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(true);
        }
    }

    public void OnDrivePull()
    {
        if(_isFtueActive)
        {
            ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(false);
        }
    }

    public void OnBallAim()
    {
        if(_isFtueActive && !_hasLandedOnFairway)
        {
            ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(true);
            ManagerSingleton<HUDController>.Instance.SetFtueInputBlocker(true);
        }
    }

    public void OnBallAimGood()
    {
        if(_isFtueActive && !_hasLandedOnFairway)
        {
            // The aim is paused so the contact-ring prompt and tap indicator can be shown before
            // the player taps.
            ManagerSingleton<BallAimCtrl>.Instance.PauseForFtue();

            ManagerSingleton<HUDController>.Instance.SetFtueInputBlocker(false);
            CaddyPopup.Instance.ShowMessage("id_ftue_contact_ring", CaddyPopup.DisplayHeightPosition.MiddleTop);
            UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.4_tap_ball");
            ManagerSingleton<HUDController>.Instance.ShowTapIndicator(true);
        }
    }

    public void OnBallAimPress()
    {
        if(_isFtueActive)
        {
            ManagerSingleton<HUDController>.Instance.ShowTapIndicator(false);
        }
    }

    public void OnBallAimMissed()
    {
        if(_isFtueActive)
        {
            CaddyPopup.Instance.ShowMessage("id_ftue_remember_tap", CaddyPopup.DisplayHeightPosition.MiddleTop);
        }
    }

    public void OnBallStopped(TerrainManager.GroundType groundType)
    {
        if(_isFtueActive && !_hasLandedOnFairway)
        {
            if(groundType == TerrainManager.GroundType.Fairway)
            {
                _firstDriveResult = FirstDriveResult.DriveSuccessful;
            }
            else if(groundType != TerrainManager.GroundType.Green)
            {
                _firstDriveResult = FirstDriveResult.DriveMissed;
                // Setting ShotsForLevel back to LastShotsForLevel keeps a missed tutorial drive
                // from counting as a shot.
                UnityService<ScoreManager>.Instance.ShotsForLevel =  UnityService<ScoreManager>.Instance.LastShotsForLevel;

                ManagerSingleton<SimulationStats>.Instance.ResetEndPositionThisShot();
            }
        }
    }

    public void OnPuttReady()
    {
        if(_isFtueActive && !_hasLandedOnGreen)
        {
            // Set right away so the putting prompt appears only for the first putt ready.
            _hasLandedOnGreen = true;

            // Both branches show the same message. The putting step is logged only when the ball
            // lies 1.0 or more from the hole.
            if(ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot >= 1.0f)
            {
                CaddyPopup.Instance.ShowMessage("id_ftue_pull_use_grid", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
                UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.6_putting");
            }
            else
            {
                CaddyPopup.Instance.ShowMessage("id_ftue_pull_use_grid", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.6f);
            }
        }
    }

    public void OnPuttWait()
    {
        if(_isFtueActive && !_hasPutted)
        {
            ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(true);
        }
    }

    public void OnPuttPull()
    {
        if(_isFtueActive)
        {
            ManagerSingleton<HUDController>.Instance.ShowPullBackIndicator(false);
        }
    }

    public void OnPuttShooting()
    {
        if(_isFtueActive)
        {
            _hasPutted = true;
        }
    }

    public void OnHoleComplete()
    {
        if(_isFtueActive)
        {
            CaddyPopup.Instance.ShowMessage("id_ftue_tutorial_complete", CaddyPopup.DisplayHeightPosition.Center, true, 0.3f);

            Dictionary<string, string> customData = new Dictionary<string, string>();
            // The final score for the level is sent as custom data with the sunk-ball event.
            customData.Add("gameplay.tutorial.sunk_ball", UnityService<ScoreManager>.Instance.FinalScoreForLevel.ToString());
            UnityService<MarketingServices>.Instance.LogFtue("gameplay.tutorial.7_sunk", customData);

            GiveFtueCompletionRewards();
        }
    }

    public void OnQuitGame()
    {
        if(_isFtueActive)
        {
            // Quitting an active tutorial still grants the completion rewards.
            GiveFtueCompletionRewards();
        }
    }

    public void LoadTutorialLevel()
    {
        if(!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
        {
            UnityService<TransientDataManager>.Instance.SetupLevel(ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetFtueLevelInfo(), TransientDataManager.GameMode.SinglePlayer);

            // Transition requested from context 0 to context 5. This happens only when the profile
            // has not completed the tutorial.
            uint toContextUid = 5u;
            UnityService<GameFlowService>.Instance.RequestTransition(0u, toContextUid, 0, true);
        }
    }

    private void GiveFtueCompletionRewards()
    {
        if(!_isFtueRewardsGiven)
        {
            _isFtueRewardsGiven = true;

            // The 1500 soft currency is deposited only when the balance is exactly zero.
            if(UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency) == 0)
            {
                UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, 1500, "Tutorial");
            }

            // This increment raises an FTUE AchievementCompleted event that FeedbackManager's
            // handler deliberately skips.
            UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.FTUE.ToString(), 1);

            // Adds one of each power-up whose enum value is 0 through 5, cast from the loop index.
            for(int i = 0; i < 6; ++i)
            {
                UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Add((PowerUpType)i, 1);
            }

            // Both profiles are flagged because the loop changed the power-up inventory and the
            // deposit may have changed the wallet.
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PowerUpInventory);
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
        }
    }

    public void Reset()
    {
        // Clears progress only. It leaves the singleton instance and the BallAimCtrl subscription
        // made in OnEnterPlay untouched.
        _isFtueActive = false;
        _hasLandedOnFairway = false;
        _hasLandedOnGreen = false;
        _hasPutted = false;
        _isFtueRewardsGiven = false;
        _firstDriveResult = FirstDriveResult.DriveNotTaken;
    }
}
