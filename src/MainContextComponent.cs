/*
 * Drives the main menu context. Enter records whether the player came back in Versus or Daily
 * mode, then either reopens the menu left from an earlier visit (restoring colliders, popups, FTUE
 * locks and the character) or loads its scenes. Each frame, Run fades in once the menu exists and,
 * when a return flag is set, requests VersusBettingMain or DailyMain and clears the flag so the
 * request is made once. Leave unbinds the character creation callback that Run binds.
 */
#region

using UnityEngine;

#endregion

public class MainContextComponent : TopContextComponent
{
    /// <summary>
    /// Set in Enter from the current game mode and cleared in Run right after the forward
    /// transition is requested.
    /// </summary>
    private bool _returnToVersus;
    private bool _returnToDaily;

    public MainContextComponent(string sceneName, System.Collections.Generic.List<string> additionalSceneNames,
        float transitionTime, Vector3 openedPosition, Vector3 closedPosition, bool isPersistent = false)
        : base(sceneName, additionalSceneNames, transitionTime, openedPosition, closedPosition, isPersistent)
    {
    }

    /// <summary>
    /// base.Enter re-subscribes menu events, resets replay and restart state and marks the menu
    /// persistent; its handle is ignored and Domain.DoneTaskHandle is returned instead.
    /// </summary>
    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        base.Enter(aActionTaskUid);
        // Any mode other than Versus or Daily is forced to SinglePlayer; the return flags are only
        // ever set here, never cleared.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
            _returnToVersus = true;
        else if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
            _returnToDaily = true;
        else
            UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;

        // A loaded menu with input off is the persistent menu from an earlier visit, so it is
        // reused instead of reloading the scene; it is snapped to closed so the open tween slides
        // it in.
        if (IsMenuLoaded() && !InputAvailable)
        {
            // set to closed position immediately
            _menuGameObject.transform.localPosition = _closedPosition;

            if (_topMenu != null)
            {
                // During the BreakCareerLock or BreakJobsLock FTUE stages only the bottom
                // colliders are enabled, otherwise all colliders are; Run repeats the same check.
                if (NFtueManager.Instance.InFtue &&
                    (NFtueManager.Instance.GetTagId == FtueProgress.FtueStage.BreakCareerLock.ToString() ||
                     NFtueManager.Instance.GetTagId == FtueProgress.FtueStage.BreakJobsLock.ToString()))
                {
                    ((MainMenu) _topMenu).EnableBottomButtonColliders();
                }
                else
                {
                    ((MainMenu) _topMenu).EnableAllButtonCollider();
                    ((MainMenu) _topMenu).EnableBottomButtonColliders();
                }
                ((MainMenu) _topMenu).PingServer();
            }

            if (_topMenu != null)
            {
                var mainMenu = (MainMenu) _topMenu;

                if (!mainMenu.CheckWeekCompleted)
                    mainMenu.CheckWeekCompleted = true;

                //State before entering : Course Select Popup is opened
                if (mainMenu.IsCourseSelectMenuPopupOpen)
                    ((MainMenu) _topMenu).EnableCourseSelectPopupMenu(true);

                if (mainMenu.IsCaddyPopupOpen)
                    CaddyPopup.Instance.ShowVisual();

                // Course select buttons are re-enabled only when the previous context was
                // DownloadCourse.
                if (mainMenu.CourseSelectPopup != null
                    && (UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) ==
                        (uint) GameFlowContextGroup.ContextID.DownloadCourse))
                    mainMenu.CourseSelectPopup.EnableAllButtonsInMenu(true);

                if (!NFtueManager.Instance.InFtue)
                    mainMenu.DisableAllLock();

                if (NFtueManager.Instance.InFtue)
                    mainMenu.CheckForBonusJobFlashingFX();

                mainMenu.RefreshFacebookLoginBtn();
            }

            // On a Versus or Daily return the open tween is skipped and OnAnimTweenInFinished is
            // sent directly, because Run moves on to another context right away.
            if (_returnToVersus || _returnToDaily)
            {
                if (_topMenu != null)
                    _topMenu.EnableSettingsButton(true, 0.01f);

                _menuGameObject.SendMessage("OnAnimTweenInFinished");
            }
            else
            {
                ProcessMenuLoadedOnEnter();
            }

            DisplayCharacter();

            _topMenu.ShowDarkPanel(false, 0, 0.30f);

            InputAvailable = true;
        }
        else
        {
            // Loads the scenes and clears InputAvailable, so the loaded-menu branch above runs on
            // the next visit.
            ProcessMenuNotLoadedOnEnter();
        }
        return Domain.DoneTaskHandle;
    }

    /// <summary>
    /// Hands the character held by a CustomizationMenu in the scene to the main menu; does nothing
    /// when there is no CustomizationMenu or its character is null.
    /// </summary>
    private void DisplayCharacter()
    {
        var mainMenu = _menuGameObject.GetComponent<MainMenu>();
        var customizationMenu = GameObject.FindObjectOfType<CustomizationMenu>();

        if ((customizationMenu != null) && (customizationMenu.CharacterDisplay.Character != null))
            mainMenu.OnCharacterReadyHandlerCB(customizationMenu.CharacterDisplay.Character);
    }

    protected override void Run(float aDeltaTime)
    {
        // base.Run only calls InitializeVars until initialized, which is what finds the menu
        // object checked below.
        base.Run(aDeltaTime);

        // Binding repeats each frame while _fadeOnce is true; on a Versus or Daily return the
        // flags clear at the end of this Run, so the fade-in happens on a later frame.
        if (IsMenuLoaded() && _fadeOnce)
        {
            var mainMenu = _menuGameObject.GetComponent<MainMenu>();
            mainMenu.BindCharacterCreationCallback();

            if (!_returnToDaily && !_returnToVersus)
            {
                if (NFtueManager.Instance.InFtue &&
                    (NFtueManager.Instance.GetTagId == FtueProgress.FtueStage.BreakCareerLock.ToString() ||
                     NFtueManager.Instance.GetTagId == FtueProgress.FtueStage.BreakJobsLock.ToString()))
                {
                    ((MainMenu) _topMenu).EnableBottomButtonColliders();
                }
                else
                {
                    ((MainMenu) _topMenu).EnableAllButtonCollider();
                    ((MainMenu) _topMenu).EnableBottomButtonColliders();
                }
                Fader.FadeIn(0.3f);
                _fadeOnce = false;
            }
        }

        // The flag is cleared after the request, so the transition is requested once per entry.
        if (_returnToVersus)
        {
            ((MainMenu) _topMenu).RemovingCharacterFromMainMenu();
            _topMenu.ShowDarkPanel(true, 0, 0.30f);
            UnityService<GameFlowService>.Instance.RequestTransition(
                GameFlowContextGroup.kContextGroupID,
                (uint) GameFlowContextGroup.ContextID.VersusBettingMain
                );
            _returnToVersus = false;
        }

        if (_returnToDaily)
        {
            WWWPlayer.Daily dailyCurrent = UnityService<DailyManager>.Instance.CurrentDaily;
            // A completed daily is marked, saved and announced by popup before leaving; the
            // DailyMain transition is requested either way.
            if (dailyCurrent.CurrentState == WWWPlayer.Daily.State.Completed)
            {
                dailyCurrent.IsAlreadyCompleted = true;
                UnityService<DailyManager>.Instance.SaveDaily();
                var dailyCompletedPopup = new MessagePopup.OnButtonClickHandler(DailyCompletedPopupCallback);
                MessagePopup.Instance.ShowDailyPopup(dailyCurrent, dailyCompletedPopup);
            }
            ((MainMenu) _topMenu).RemovingCharacterFromMainMenu();
            _topMenu.ShowDarkPanel(true, 0, 0.30f);
            UnityService<GameFlowService>.Instance.RequestTransition(
                GameFlowContextGroup.kContextGroupID,
                (uint) GameFlowContextGroup.ContextID.DailyMain
                );
            _returnToDaily = false;
        }
    }

    protected override GameFlowSystem.TaskHandle Leave(uint aActionTaskUid)
    {
        // Unbinding is skipped when the menu object was never found.
        if (_menuGameObject != null)
        {
            var mainMenu = _menuGameObject.GetComponent<MainMenu>();
            mainMenu.UnbindCharacterCreationCallback();
        }

        return base.Leave(aActionTaskUid);
    }


    private void DailyCompletedPopupCallback(int buttonIndex, string buttonText)
    {
        // Only button 0 acts, clearing the week-over flag, switching to Daily mode and marking the
        // top UI dirty; other buttons do nothing.
        if (buttonIndex == 0)
        {
            UnityService<TransientDataManager>.Instance.LastDailyCompletedDuringWeekIsOver = false;
            UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Daily;
            Utilities.SetTopUIDirty();
        }
    }
}
