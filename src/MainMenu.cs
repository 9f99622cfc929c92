using System;
using UnityEngine;

/// <summary>
/// The hub of the game: its buttons lead to Career (the course select popup, then the map), Jobs
/// (the bonus jobs popup), My Golfer, Versus and Daily, and along the bottom bar to the settings,
/// the shop and the clubhouse leaderboard. During the tutorial the hub buttons are locked until
/// NFtueManager unlocks them; the button indices are NFtueManager's (jobs, versus, daily, career,
/// my golfer). The menu lives on across contexts; MainContextComponent restores it on each return.
/// </summary>
public class MainMenu : TopMenu
{
    #region Button indices
    private const int kJobsBtn = 0;
    private const int kVersusBtn = 1;
    private const int kDailyBtn = 2;
    private const int kCareerBtn = 3;
    private const int kMyGolferBtn = 4;
    #endregion

    /// <summary>
    /// The widgets of one hub button, dimmed while the tutorial keeps it locked.
    /// </summary>
    [Serializable]
    public class FtueDisabledButton
    {
        public UIWidget[] Widgets;
    }

    #region Inspector
    /// <summary>
    /// Collider of each hub button, by button index.
    /// </summary>
    public Collider[] ButtonColliders;
    /// <summary>
    /// Colliders of the bottom bar (settings, shop, leaderboard...).
    /// </summary>
    public Collider[] BottomButtonColliders;
    /// <summary>
    /// Blink played on a hub button when the tutorial unlocks it, by button index.
    /// </summary>
    public Animation[] FtueBlinkingButtons;
    /// <summary>
    /// Lock icon of each hub button, by button index.
    /// </summary>
    public Animation[] FtueLockIcons;
    /// <summary>
    /// Widgets of each hub button, by button index.
    /// </summary>
    public FtueDisabledButton[] FtueDisabledButtons;
    /// <summary>
    /// Hand and arrow pointing at each hub button during the tutorial, by button index.
    /// </summary>
    public GameObject[] FtueFocusOnButtons;
    /// <summary>
    /// Alpha of the widgets of a locked hub button.
    /// </summary>
    public float FadeAlpha = 0.4f;

    public CourseSelectPopup CourseSelectPopup;
    public BonusJobsPopup BonusJobsPopup;
    /// <summary>
    /// Flashes on the Jobs button while a new bonus job waits.
    /// </summary>
    public GameObject BonusJobFlashingFX;
    public FacebookLoginButton FacebookLoginBtn;
    /// <summary>
    /// Where the player's golfer stands in the menu.
    /// </summary>
    public Transform CharacterRoot;
    #endregion

    private static MainMenu _instance;
    private static bool _hasVisitedMainMenuThisLaunch;

    private readonly EndOfWeekPopupSequence _endOfWeekPopupSequence = new EndOfWeekPopupSequence();
    private bool _isCourseSelectMenuPopupOpen;
    private GameObject _character;

    /// <summary>
    /// The main menu, while it exists.
    /// </summary>
    public static MainMenu Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// True once the main menu has been shown since the game (re)started.
    /// </summary>
    public static bool HasVisitedMainMenuThisLaunch
    {
        get { return _hasVisitedMainMenuThisLaunch; }
    }

    /// <summary>
    /// The game reboots: the main menu counts as not yet visited in the new launch.
    /// </summary>
    public static void SetRebootFlag()
    {
        _hasVisitedMainMenuThisLaunch = false;
    }

    /// <summary>
    /// Set on each entry to the menu: the end of the week is checked once the menu is shown.
    /// </summary>
    public bool CheckWeekCompleted { get; set; }

    /// <summary>
    /// True when the course select popup was open as the menu was left.
    /// </summary>
    public bool IsCourseSelectMenuPopupOpen
    {
        get { return _isCourseSelectMenuPopupOpen; }
    }

    /// <summary>
    /// True while the tutorial caddy shows a message over the menu.
    /// </summary>
    public bool IsCaddyPopupOpen
    {
        get { return CaddyPopup.Instance != null && CaddyPopup.Instance.IsPopupShowing; }
    }

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();
        _instance = this;
        CheckWeekCompleted = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        UnbindCharacterCreationCallback();
        if (_instance == this)
        {
            _instance = null;
        }
    }

    protected override void Update()
    {
        base.Update();

        // The week is checked once the menu is usable, so its popups come over a shown menu.
        if (CheckWeekCompleted && InputAvailable)
        {
            CheckWeekCompleted = false;
            _endOfWeekPopupSequence.VerifyWeeklyPopup();
        }
    }
    #endregion

    protected override void OnAnimTweenInFinished()
    {
        base.OnAnimTweenInFinished();
        _hasVisitedMainMenuThisLaunch = true;
        CheckForBonusJobFlashingFX();

        if (NFtueManager.Instance.InFtue)
        {
            NFtueManager.Instance.DimAndLockButtonsIfDisabled();
            NFtueManager.Instance.ExecuteTutorial();
        }
    }

    #region Hub buttons
    /// <summary>
    /// Career: opens the course select popup on the last course selected.
    /// </summary>
    public void OnCareerSelected()
    {
        if (!InputAvailable || !IsButtonAllowed(kCareerBtn))
        {
            return;
        }
        int courseIndex = UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastCourseIndexSelected;
        CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[courseIndex];
        CourseSelectPopup.InitInfo(courseInfo, true, true);
        CourseSelectPopup.InitLastCourseInfoIndex(courseInfo);
        EnableCourseSelectPopupMenu(true);
        MenuSoundHelper.PlayAcceptSFX();

        if (NFtueManager.Instance.InFtue)
        {
            NFtueManager.Instance.ExecuteTutorial();
        }
    }

    /// <summary>
    /// A course was chosen in the course select popup: its map.
    /// </summary>
    public void OnCourseSelected()
    {
        LeaveTo(GameFlowContextGroup.ContextID.Map);
    }

    /// <summary>
    /// Jobs: opens the bonus jobs popup over the menu.
    /// </summary>
    public void OnJobsSelected()
    {
        if (!InputAvailable || !IsButtonAllowed(kJobsBtn))
        {
            return;
        }
        BonusJobFlashingFX.SetActive(false);
        BonusJobsPopup.OpenMenu();
        MenuSoundHelper.PlayAcceptSFX();
    }

    /// <summary>
    /// My Golfer: the golfer's customization.
    /// </summary>
    public void OnMyGolferSelected()
    {
        if (IsButtonAllowed(kMyGolferBtn))
        {
            LeaveTo(GameFlowContextGroup.ContextID.MyGolfer);
        }
    }

    /// <summary>
    /// Versus: the versus games.
    /// </summary>
    public void OnVersusSelected()
    {
        if (IsButtonAllowed(kVersusBtn))
        {
            LeaveTo(GameFlowContextGroup.ContextID.VersusBettingMain);
        }
    }

    /// <summary>
    /// Daily: the daily challenges.
    /// </summary>
    public void OnDailySelected()
    {
        if (IsButtonAllowed(kDailyBtn))
        {
            LeaveTo(GameFlowContextGroup.ContextID.DailyMain);
        }
    }

    /// <summary>
    /// Settings button of the bottom bar.
    /// </summary>
    public void OnSettingsSelected()
    {
        LeaveTo(GameFlowContextGroup.ContextID.Settings);
    }

    /// <summary>
    /// Currency widget: the shop.
    /// </summary>
    public void OnCurrencySelected()
    {
        LeaveTo(GameFlowContextGroup.ContextID.IAPShop);
    }

    /// <summary>
    /// Leaderboard: the clubhouse of the course shown in the course select popup.
    /// </summary>
    public void OnLeaderboardSelected()
    {
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = null;
        LeaveTo(GameFlowContextGroup.ContextID.Clubhouse);
    }

    /// <summary>
    /// Leaves the menu for the context, closing the course select popup (remembered for the
    /// return) and handing the golfer back.
    /// </summary>
    private void LeaveTo(GameFlowContextGroup.ContextID contextId)
    {
        if (!InputAvailable)
        {
            return;
        }
        _isCourseSelectMenuPopupOpen = contextId != GameFlowContextGroup.ContextID.Map && CourseSelectPopup.IsOpened;
        if (CourseSelectPopup.IsOpened)
        {
            EnableCourseSelectPopupMenu(false);
        }
        RemovingCharacterFromMainMenu();
        RequestContextTransition(contextId);
        MenuSoundHelper.PlayAcceptSFX();
    }

    private bool IsButtonAllowed(int buttonIndex)
    {
        if (!NFtueManager.Instance.InFtue)
        {
            return true;
        }
        switch (buttonIndex)
        {
            case kJobsBtn:
                return NFtueManager.Instance.AllowJobsBtn;
            case kVersusBtn:
                return NFtueManager.Instance.AllowVersus;
            case kDailyBtn:
                return NFtueManager.Instance.AllowDaily;
            case kCareerBtn:
                return NFtueManager.Instance.AllowCareer;
            default:
                return NFtueManager.Instance.AllowMyGolfer;
        }
    }
    #endregion

    #region Course select popup
    /// <summary>
    /// Opens or closes the course select popup.
    /// </summary>
    public void EnableCourseSelectPopupMenu(bool enable)
    {
        if (enable)
        {
            CourseSelectPopup.Open();
        }
        else
        {
            CourseSelectPopup.Close();
        }
    }

    /// <summary>
    /// Course shown in the course select popup.
    /// </summary>
    public CourseInfo GetCurrentSelectedCourseInfo()
    {
        return CourseSelectPopup.CurrentFocusMenuCourseInfo;
    }

    /// <summary>
    /// The course item of the course select popup.
    /// </summary>
    public CourseSelectItem GetCurrentSelectedItem()
    {
        return CourseSelectPopup.CourseItem;
    }
    #endregion

    #region Button colliders and tutorial locks
    /// <summary>
    /// Every hub button answers again.
    /// </summary>
    public void EnableAllButtonCollider()
    {
        for (int i = 0; i < ButtonColliders.Length; i++)
        {
            ButtonColliders[i].enabled = true;
        }
    }

    /// <summary>
    /// The bottom bar answers again.
    /// </summary>
    public void EnableBottomButtonColliders()
    {
        for (int i = 0; i < BottomButtonColliders.Length; i++)
        {
            BottomButtonColliders[i].enabled = true;
        }
    }

    /// <summary>
    /// The hub button answers again.
    /// </summary>
    public void EnableButtonCollider(int buttonIndex)
    {
        ButtonColliders[buttonIndex].enabled = true;
    }

    /// <summary>
    /// Only the hub button answers, and none of the bottom bar: the tutorial points at it.
    /// </summary>
    public void DisableAllButtonColliderExcept(int buttonIndex)
    {
        for (int i = 0; i < ButtonColliders.Length; i++)
        {
            ButtonColliders[i].enabled = i == buttonIndex;
        }
        for (int i = 0; i < BottomButtonColliders.Length; i++)
        {
            BottomButtonColliders[i].enabled = false;
        }
    }

    /// <summary>
    /// Hides the tutorial's hand and arrow on the hub button, or on all of them for -1.
    /// </summary>
    public void DisableFtueFocusOnButton(int buttonIndex)
    {
        for (int i = 0; i < FtueFocusOnButtons.Length; i++)
        {
            if (buttonIndex < 0 || i == buttonIndex)
            {
                FtueFocusOnButtons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Out of the tutorial: no lock icon, every hub button at full alpha.
    /// </summary>
    public void DisableAllLock()
    {
        for (int i = 0; i < FtueLockIcons.Length; i++)
        {
            FtueLockIcons[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < FtueDisabledButtons.Length; i++)
        {
            foreach (UIWidget widget in FtueDisabledButtons[i].Widgets)
            {
                widget.alpha = 1f;
            }
        }
    }

    /// <summary>
    /// Hands out the day's bonus jobs (in the tutorial, the jobs to show at startup) and flashes
    /// the Jobs button when there are new ones; the button's tap stops it.
    /// </summary>
    public void CheckForBonusJobFlashingFX()
    {
        if (UnityService<BonusJobsManager>.Instance.CheckForNewJob())
        {
            BonusJobFlashingFX.SetActive(true);
        }
    }
    #endregion

    #region Golfer
    /// <summary>
    /// Shows the golfer that the customization builds, each time it is ready.
    /// </summary>
    public void BindCharacterCreationCallback()
    {
        CustomizationMenu.OnCharacterReadyHandlerCB -= OnCharacterReadyHandlerCB;
        CustomizationMenu.OnCharacterReadyHandlerCB += OnCharacterReadyHandlerCB;
    }

    public void UnbindCharacterCreationCallback()
    {
        CustomizationMenu.OnCharacterReadyHandlerCB -= OnCharacterReadyHandlerCB;
    }

    /// <summary>
    /// Puts the golfer in the menu.
    /// </summary>
    public void OnCharacterReadyHandlerCB(GameObject character)
    {
        _character = character;
        Transform characterTransform = character.transform;
        characterTransform.parent = CharacterRoot;
        characterTransform.localPosition = Vector3.zero;
        characterTransform.localRotation = Quaternion.identity;
        character.SetActive(true);
    }

    /// <summary>
    /// Hides the golfer as the menu is left.
    /// </summary>
    public void RemovingCharacterFromMainMenu()
    {
        if (_character != null)
        {
            _character.SetActive(false);
            _character = null;
        }
    }
    #endregion

    #region Services
    /// <summary>
    /// Checks the connection to the server (the dailies follow it).
    /// </summary>
    public void PingServer()
    {
        UnityService<DailyManager>.Instance.PingServer();
    }

    /// <summary>
    /// Shows the Facebook login button for the current login state.
    /// </summary>
    public void RefreshFacebookLoginBtn()
    {
        FacebookLoginBtn.InitButton();
    }
    #endregion
}
