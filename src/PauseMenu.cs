/*
 * Pause menu shown during play. Awake chooses which sections and buttons exist for the game mode
 * and tutorial state. OnEnable loads settings into the sliders, the slider handlers write the
 * settings back and mark them dirty, and ClosePauseMenu saves the settings profile once if
 * anything changed. OnApplicationPause opens the menu automatically. Exit and restart go through
 * MessagePopup confirmations, whose callbacks treat button index 0 as yes. RequestOpened and
 * _onCompleteOpen gate reopening and the Escape key.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseMenu : SlidingMenu<PauseMenu>
{
    /// <summary>
    /// Values run from 0 to 2, matching positions in the objective arrays.
    /// </summary>
    public enum Objective
    {
        FirstObjective  = 0,
        SecondObjective = 1,
        ThirdObjective  = 2,
    }

    /// <summary>
    /// Alpha applied to the text of objectives that are already earned.
    /// </summary>
    private const float kGreyOutAlpha = 0.5f;

    #region Public member variable
    public string LevelToLoad;
    
    public UISlider SoundSlider;
    public UISlider MusicSlider;
    /// <summary>
    /// A value of 1 means metric and 0 means US units.
    /// </summary>
    public UISlider DistanceUnitSlider;
    public UISlider NotificationSlider;

    public GameObject ObjectivesRootObject;
    /// <summary>
    /// These five arrays are indexed together by objective position.
    /// </summary>
    public UILabel[] ObjectiveTextLabels;
    public UILabel[] ObjectiveCurrencyLabels;
    public UISprite[] ObjectiveCurrencyIcons;
    public UISprite[] FullStars;
    public UISprite[] Checkmarks;
    public CourseTextureSwitcher CourseTexture;
    public GameObject RestartButton;
    public GameObject QuitButton;
    #endregion

    #region Private member variable
    /// <summary>
    /// The child named "Objectives", which is separate from ObjectivesRootObject; ShowObjectives
    /// toggles only this group.
    /// </summary>
    private GameObject  _objectivesGroup;
    /// <summary>
    /// Set by the slider handlers, cleared in OnEnable, and checked in ClosePauseMenu to decide
    /// whether the settings profile is saved.
    /// </summary>
    private bool        _settingDirty;
    /// <summary>
    /// Ensures the course texture is requested at most once for the life of this menu.
    /// </summary>
    private bool        _loadedCourseTexture;
    /// <summary>
    /// True only between the end of the open transition and ClosePauseMenu; Update reads it to
    /// allow Escape.
    /// </summary>
    private bool        _onCompleteOpen;
    #endregion

    /// <summary>
    /// Set when an open starts and cleared when it completes or the menu closes; while set,
    /// OnApplicationPause won't start another open.
    /// </summary>
    public bool RequestOpened { get; set; }

    #region Private/Protected methods
    protected override void Awake()
    {
        base.Awake();
        _onCompleteOpen = false;

        _objectivesGroup = this.gameObject.FindChild("Objectives").gameObject;

        // Versus and replay modes have no objectives to show.
        if (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus || TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
        {
            ObjectivesRootObject.SetActive(false);
        }

        // Restart is offered only after the tutorial and outside daily, versus and replay modes.
        if (PersistentManager.Instance.ProfilePlayerStats.HasCompletedFtue 
            && TransientDataManager.Instance.CurrentGameMode != TransientDataManager.GameMode.Daily 
            && TransientDataManager.Instance.CurrentGameMode != TransientDataManager.GameMode.Versus 
            && TransientDataManager.Instance.CurrentGameMode != TransientDataManager.GameMode.Replay)
        {
            RestartButton.SetActive(true);
        }
        else
        {
            RestartButton.SetActive(false);
        }

        QuitButton.SetActive(PersistentManager.Instance.ProfilePlayerStats.HasCompletedFtue);
    }

    protected override void OnDestroy()
    {
        // Base cleanup runs first, then the serialized references are dropped.
        base.OnDestroy();

        SoundSlider = null;
        MusicSlider = null;
        DistanceUnitSlider = null;
        NotificationSlider = null;

        if(ObjectiveCurrencyIcons != null)
        {
            for(int i=0 ; i<ObjectiveCurrencyIcons.Length ; ++i)
            {
                ObjectiveCurrencyIcons[i] = null;
            }
        }

        if(FullStars != null)
        {
            for(int i=0 ; i<FullStars.Length ; ++i)
            {
                FullStars[i] = null;
            }
        }

        if(Checkmarks != null)
        {
            for(int i=0 ; i<Checkmarks.Length ; ++i)
            {
                Checkmarks[i] = null;
            }
        }

        CourseTexture = null;
    }

    private void Update()
    {
        // Escape acts only once the menu is fully open and no message popup is up, so a second
        // press doesn't stack confirmations; before the tutorial is done it does nothing.
        if (_onCompleteOpen && Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing())
        {
            if (PersistentManager.Instance.ProfilePlayerStats.HasCompletedFtue)
            {
                OnExitButtonClick();
            }
        }
    }

    protected override void OnCompleteOpen()
    {
        base.OnCompleteOpen();

        _onCompleteOpen = true;
        RequestOpened = false;
    }

    private void OnEnable()
    {
        // Sliders are resynced from the saved profile every time the menu is enabled, and the
        // dirty flag is reset because nothing has changed yet.
        if(PersistentManager.Instance.ProfileSetting != null)
        {
            SoundSlider.sliderValue = PersistentManager.Instance.ProfileSetting.SoundVolume;
            MusicSlider.sliderValue = PersistentManager.Instance.ProfileSetting.MusicVolume;
            DistanceUnitSlider.sliderValue = UnitConvertor.IsMetric() ? 1.0f : 0.0f;
            NotificationSlider.sliderValue = PersistentManager.Instance.ProfileSetting.Notifications ? 1.0f : 0.0f;

            _settingDirty = false;
        }
    }

    public void OnSoundSliderChange(float sliderValue)
    {
        if(PersistentManager.Instance.ProfileSetting != null)
        {
            PersistentManager.Instance.ProfileSetting.SetSoundVolumeSetting(sliderValue);

            _settingDirty = true;
            MenuSoundHelper.PlaySelectSFX();
        }
    }

    public void OnMusicSliderChange(float sliderValue)
    {
        if(PersistentManager.Instance.ProfileSetting != null)
        {
            PersistentManager.Instance.ProfileSetting.SetMusicVolumeSetting(sliderValue);

            _settingDirty = true;
            MenuSoundHelper.PlaySelectSFX();
        }
    }

    public void OnDistanceSliderChange(float sliderValue)
    {
        if(PersistentManager.Instance.ProfileSetting != null)
        {
            // Only exactly 0 selects US units; any other value, such as 0.5, selects metric.
            if(sliderValue == 0.0f)
            {
                PersistentManager.Instance.ProfileSetting.SetDistanceUnitSetting(Setting.DistanceUnitValues.US);
            }
            else
            {
                PersistentManager.Instance.ProfileSetting.SetDistanceUnitSetting(Setting.DistanceUnitValues.Metric);
            }

            // Marks the HUD wind speed as dirty, since its display depends on the distance unit.
            HUDController.Instance.SetWindSpeedDirty();

            _settingDirty = true;
            MenuSoundHelper.PlaySelectSFX();
        }
    }

    public void OnNotificationSliderChange(float sliderValue)
    {
        if(PersistentManager.Instance.ProfileSetting != null)
        {
            // Uses the same zero versus nonzero rule as the distance slider, but plays no select
            // sound.
            if(sliderValue == 0.0f)
            {
                PersistentManager.Instance.ProfileSetting.SetNotificationSetting(false);
            }
            else
            {
                PersistentManager.Instance.ProfileSetting.SetNotificationSetting(true);
            }

            _settingDirty = true;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Does not show pause menu on TallyMenu and some other screens
        if (TallyMenu.InTallyScreen || GameFlowService.Instance.GetCurrentContextUid(0u) == 4u || GameFlowService.Instance.GetCurrentContextUid(0u) == 15u ||
            TransientDataManager.Instance.IsReplay() || TransientDataManager.Instance.DuringLevelLoading || RequestOpened || !pause || IsOpened)
        {
            return;
        }
        if (SoundController.Instance.IsPlaying("MenuMusic"))
        {
            // Menu music is paused only if it is playing.
            SoundController.Instance.PauseSound("MenuMusic");
        }
        HUDController.Instance.HideFeedbackPopup();
        // Calls OnOpen directly, so the power-up menu handoff below applies here too.
        OnOpen();
    }

    protected override void OnOpen()
    {
        // If the power-up menu is open, this call only queues the pause menu as its NextMenu,
        // closes it and returns without opening.
        if(PowerUpMenu.Instance != null)
        {
            if (PowerUpMenu.Instance.IsOpened)
            {
                PowerUpMenu.Instance.NextMenu = this;
                PowerUpMenu.Instance.Close();

                IgnoreInputs = false;       // Enable the ignore input here when transition between menu, otherwise in order to open the powerup menu, you would have to click twice

                return;
            }
            else
            {
                // Cleared so that no earlier handoff stays recorded on the power-up menu.
                PowerUpMenu.Instance.NextMenu = null;
            }
        }

        // Objectives are rebuilt on every open, but only after the tutorial and when level info
        // exists.
        if(TransientDataManager.Instance.CurrentLevelInfo != null && PersistentManager.Instance.ProfilePlayerStats.HasCompletedFtue)
        {
            UpdateObjectivesList(TransientDataManager.Instance.CurrentLevelInfo);
        }

        // Daily mode hides the objectives group on every open.
        if (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            ShowObjectives(false);
        }

        if (!_loadedCourseTexture)
        {
            if (CourseTexture != null)
            {
                CourseTexture.SetCourseTexture("GUI/Texture/ScreenCourseSmall_", TransientDataManager.Instance.CurrentCourseIndex, false, true, true);
            }
            _loadedCourseTexture = true;
        }

        // Set before base.OnOpen, so a pause arriving during the transition won't trigger a second
        // open.
        RequestOpened = true;
        base.OnOpen();

		MarketingServices.Instance.LogVisitMenu("Pause");
    }

    public void OnExitButtonClick()
    {
        // Inputs stay blocked while a confirmation is pending; OnQuitGame re-enables them on No or
        // on a ranked quit.
        IgnoreInputs = true;

        // The forfeit warning appears for a friendly match with a stored match id, or for any
        // ranked versus match.
        if (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus && ((TransientDataManager.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Friendly && PersistentManager.Instance.ProfilePlayerStats.GetVersusMatchInProgressId().Length > 0) || TransientDataManager.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Ranked))
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_pauseMenu_quit_forfeit_warning"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), OnQuitGame, string.Empty);
        }
        else if (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay && TransientDataManager.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Ranked)
        {
            // A ranked replay is stopped at once, with no confirmation popup.
            ReplayManager.Instance.StopReplay();
        }
        else if (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && DailyManager.Instance.CurrentDaily != null)
        {
            // Expired and active dailies get different warning texts but share the same OnQuitGame
            // callback.
            if (DailyManager.Instance.CurrentDaily.IsExpired())
            {
                MessagePopup.Instance.Show(Localization.instance.Get("id_daily_leave_popup_warning"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), OnQuitGame, string.Empty);
            }
            else
            {
                MessagePopup.Instance.Show(Localization.instance.Get("id_daily_leave_popup_warning2"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), OnQuitGame, string.Empty);
            }
        }
        else if (PersistentManager.Instance.ProfilePlayerStats.HasCompletedFtue)
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_pauseMenu_quit_hole"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), OnQuitGame, string.Empty);
        }
        else
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_pauseMenu_quit_tutorial"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), OnQuitGame, string.Empty);
        }
    }

    // For back button/esc button quit
    public void ForceQuitGame()
    {
        // Skips the confirmation by passing button index 0, the same path as choosing yes.
        OnQuitGame(0, string.Empty);
    }

    private void OnQuitGame(int buttonIndex, string buttonText)
    {
        // Index 0 is the first button, labelled yes in every Show call here.
        if (buttonIndex == 0)
        {
            if (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer)
            {
                TransientDataManager.Instance.OnQuitSinglePlayerHole = true;
            }
            if (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus && TransientDataManager.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Friendly && PersistentManager.Instance.ProfilePlayerStats.GetVersusMatchInProgressId().Length > 0)
            {
                // The friendly match is left by the current match id, and the common quit steps
                // below still run.
                TurnBasedMatchManager.Instance.LeaveMatch(TurnBasedMatchManager.Instance.CurrentTurnBasedMatch.Id);
            }
            else if(TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus && TransientDataManager.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Ranked)
            {
                // A ranked quit closes the menu and requests a game-flow transition. It returns
                // early and skips UserQuit, the logging and the objective reset below.
                IgnoreInputs = false;
                ClosePauseMenu();

                GameFlowService.Instance.RequestTransition(0u, 6u, 0u, true);
                return;
            }
            else if(TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && DailyManager.Instance.CurrentDaily != null)
            {
                // The daily is reset for retry, and the common quit steps still follow.
                DailyManager.Instance.CurrentDaily.RetryDaily();
            }

            SimulationStats.Instance.UserQuit = true;

            if (PersistentManager.Instance.ProfilePlayerStats.HasCompletedFtue)
            {
                // Players who finished the tutorial get a failed-level log; others are routed to
                // FtueManager instead.
                MarketingServices.Instance.LogLevelFailed(TransientDataManager.Instance.CurrentLevelInfo.LevelNumber);
            }
            else
            {
                FtueManager.Instance.OnQuitGame();
            }

            ObjectiveEventManager.ResetSubObjective(TransientDataManager.Instance.CurrentLevelInfo);
            FeedbackManager.Instance.OnQuitGame();
        }
        else
        {
            // Choosing No closes the whole pause menu, not only the popup.
            IgnoreInputs = false;
            ClosePauseMenu();
        }
    }

    public void OnResumeButtonClick()
    {
        ClosePauseMenu();
    }

    private void ClosePauseMenu()
    {
        // Both flags are cleared before Close, so Escape and OnApplicationPause treat the menu as
        // closed from here on.
        RequestOpened = false;
        _onCompleteOpen = false;

        Close();

        // Settings are saved at most once per close, and only if a slider changed them.
        if(_settingDirty)
        {
            PersistentManager.Instance.Profile.FlagForSave(ProfileName.Setting);
        }
    }

    public void ShowObjectives(bool show)
    {
        _objectivesGroup.SetActive(show);
    }

    private void OnRestartBtnClick()
    {
        MessagePopup.Instance.Show(Localization.instance.Get("id_pauseMenu_restartPopup"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), this.OnRestartGame, string.Empty);
    }

    private void OnRestartGame(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 0)
        {
            // Order on yes: close the menu, restore input, restart with a fade, then reset the
            // sub-objectives for the current level.
            ClosePauseMenu();
            IgnoreInputs = false;

            SimulationManager.Instance.RestartWithFade();

            ObjectiveEventManager.ResetSubObjective(TransientDataManager.Instance.CurrentLevelInfo);
        }
        else
        {
            IgnoreInputs = false;
        }
    }

    private void UpdateObjectivesList(LevelInfo levelInfo)
    {
        List<ObjectiveData> swingObjectivesList = levelInfo.ObjectivesForCurrentHole();

        if (swingObjectivesList != null)
        {
            // The list is filled only when there are more than two objectives.
            if (swingObjectivesList.Count > 2)
            {
                // The loop runs over the stored earned flags for the level and uses the same index
                // into the objective list and every UI array, so those must be at least as long.
                for (int i = 0; i < PersistentManager.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(levelInfo.LevelNumber).Count; i++)
                {
                    ObjectiveTextLabels[i].text = swingObjectivesList[i].Description;
                    ObjectiveCurrencyLabels[i].text = string.Empty;
                    ObjectiveCurrencyIcons[i].gameObject.SetActive(false);

                    // A star means the objective is earned neither in the saved profile nor this
                    // level. Saved [true,false,false] and this level [false,true,false] give
                    // checkmarks at 0 and 1 and a star at 2.
                    if (!PersistentManager.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(levelInfo.LevelNumber)[i] && !TransientDataManager.Instance.EarnedObjectivesThisLevel[i])
                    {
                        FullStars[i].gameObject.SetActive(true);
                        Checkmarks[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        FullStars[i].gameObject.SetActive(false);
                        Checkmarks[i].gameObject.SetActive(true);
                        ObjectiveTextLabels[i].alpha = kGreyOutAlpha;
                    }
                }
            }
        }
    }
    #endregion
}
