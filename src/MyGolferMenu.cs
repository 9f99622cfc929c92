/*
 * Runs the golfer screen, a persistent singleton menu that hosts a customization panel and an
 * achievements panel. Each frame, and only while the game flow context matches its own, Update
 * reads which panel is active and sets the title, back label, bullet colors and focus type to
 * match. When the open tween finishes, it picks the panel from the focus type stored in
 * TransientDataManager. When the close tween finishes, it restores the customization panel and the
 * character camera. The back button carries a count badge, recomputed from badge and
 * scheduled-notification counts whenever either source raises its change events.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MyGolferMenu : BaseMenu
{
    #region Inspector
    public GameObject BackButton;
    public GameObject BackButtonNotificationGO;
    public UILabel BackButtonNotificationLabel;
    public UILabel TabTitle;
    /// <summary>
    /// Update indexes entries 0 to 3 directly, so at least four sprites are needed; index 1 is lit
    /// for customization and index 2 for achievements.
    /// </summary>
    public UISprite[] BulletPoints;
    public UILabel BackButtonLabel;
    public UILabel GameCenterLabel;
    public float TransitionTime = 0.5f;
    public GameObject CustomizationMenuObject;
    public GameObject AchievementMenuObject;
    public AchievementMenuManager AchievementMenuManager;

    public Holoville.HOTween.EaseType SubMenuEaseInTransition;
    #endregion

    /// <summary>
    /// Context uid that Update and OnReboot compare with the current game flow context; under any
    /// other context both return at once.
    /// </summary>
    private const uint MyGolferContextUid = 7u;

    /// <summary>
    /// Static so SetRebootFlag can raise it without an instance; OnReboot clears it and
    /// RebootFlagEnable reads it.
    /// </summary>
    private static bool _rebootFlag;
    public CustomizationMenu CustomizationMenu;
    /// <summary>
    /// True from the end of the open tween until the end of the close tween.
    /// </summary>
    private bool _inMenu;
    /// <summary>
    /// Set by OnBackSelected and OnReboot and cleared when the open tween finishes; while it is
    /// true Update stops rewriting the labels.
    /// </summary>
    private bool _quittingMenu;
    private FocusMenuType _focusMenuType;
    private bool _enableCharacterCameraOnce = true;

    /// <summary>
    /// Assigned in Awake, so Instance is null until the first Awake and then holds the latest
    /// instance.
    /// </summary>
    private static MyGolferMenu _instance = null;

    public static MyGolferMenu Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool RebootFlagEnable
    {
        get
        {
            return _rebootFlag;
        }
    }

    public MyGolferMenu.FocusMenuType CurrentFocusMenuType
    {
        get
        {
            return _focusMenuType;
        }
    }

    public bool InGolferMenu
    {
        get
        {
            return _inMenu;
        }
    }

    public enum FocusMenuType
    {
        None,
        Customize,
        Achievement
    }

    #region Main Methods
    /// <summary>
    /// Links both sub-menus back to this menu so they can reach it.
    /// </summary>
    void Start()
    {
        BackButtonLabel.text = Localization.instance.Get("id_daily_close").ToUpper();
        GameCenterLabel.gameObject.SetActive(false);
        AchievementMenuManager.MyGolferMenu = this;
        _enableCharacterCameraOnce = true;

        CustomizationMenu.MyGolferMenu = this;

        float activeWindowHeight = this.GetComponentInParents<UIRoot>().activeHeight;
        float textureWidth = (activeWindowHeight * Screen.width) / Screen.height;
    }

    /// <summary>
    /// The root object is kept across scene loads, so the whole menu hierarchy survives; the event
    /// subscriptions made here are removed in OnDestroy.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(GameObjectExtension.GetRootParent(this.gameObject));
        _instance = this;

        SetupNotificationListeners();

        InitBadges();

        ScheduledNotification.OnReady += OnScheduledNotificationReady;
        ScheduledNotification.OnUnreadChanged += OnScheduledNotificationUnreadChanged;

        UpdateTotalNotificationsWidget();
    }

    /// <summary>
    /// Releases the sprite references and removes the same badge and notification handlers that
    /// Awake added.
    /// </summary>
    void OnDestroy()
    {
        if (BulletPoints != null)
        {
            for (int i = 0; i < BulletPoints.Length; i++)
            {
                BulletPoints[i] = null;
            }
        }

        UnsetupNotificationListeners();

        ScheduledNotification.OnReady -= OnScheduledNotificationReady;
        ScheduledNotification.OnUnreadChanged -= OnScheduledNotificationUnreadChanged;
    }

    /// <summary>
    /// Only the two panel bullets, indices 1 and 2, are toggled; SetActive is called only when
    /// their state differs from the request.
    /// </summary>
    public void EnableBulletPoints(bool enable)
    {
        for (int i = 0; i < BulletPoints.Length; i++)
        {
            if (i == 1 || i == 2)
            {
                if (BulletPoints[i].gameObject.activeSelf != enable)
                {
                    BulletPoints[i].gameObject.SetActive(enable);
                }
            }
        }
    }

    protected override void Update()
    {
        // The menu object stays alive across contexts, so all per-frame work is skipped unless
        // this menu's context is the current one.
        if (UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) != MyGolferContextUid)
        {
            return;
        }

        base.Update();

        // Escape acts as the back button, but not while a message popup is showing, which keeps
        // the popup in control of the key.
        if (Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing())
        {
            OnBackSelected();
        }

        // After a back request the labels must keep the close text set by OnBackSelected, so the
        // refresh below is skipped until the menu reopens.
        if (_quittingMenu)
        {
            return;
        }

        // When both panels are active, customization wins because it is tested first.
        if (CustomizationMenuObject.activeInHierarchy)
        {
            TabTitle.text = Localization.instance.Get("id_myGolferMenu_dressUp");

            // At the top-level view the button closes the whole menu, shown upper-cased; inside a
            // sub-panel it reads as back.
            if (this.CustomizationMenu.IsFocusOnGlobalViewPanel())
            {
                BackButtonLabel.text = Localization.instance.Get("id_daily_close").ToUpper();
            }
            else
            {
                BackButtonLabel.text = Localization.instance.Get("id_common_back");
            }

            BulletPoints[0].color = Color.gray;
            BulletPoints[1].color = Color.white;
            BulletPoints[2].color = Color.gray;
            BulletPoints[3].color = Color.gray;

            _focusMenuType = FocusMenuType.Customize;

            // Cleared on the first customization frame while in the menu; the achievements branch
            // sets it again.
            if (_inMenu && _enableCharacterCameraOnce)
            {
                _enableCharacterCameraOnce = false;
            }
        }
        else if (AchievementMenuObject.activeInHierarchy)
        {
            TabTitle.text = Localization.instance.Get("id_myGolferMenu_achievements");
            BackButtonLabel.text = Localization.instance.Get("id_daily_close").ToUpper();

            BulletPoints[0].color = Color.gray;
            BulletPoints[1].color = Color.gray;
            BulletPoints[2].color = Color.white;
            BulletPoints[3].color = Color.gray;

            _focusMenuType = FocusMenuType.Achievement;

            if (_inMenu)
            {
                _enableCharacterCameraOnce = true;
            }
        }
    }
    #endregion

    #region Input Handlers
    /// <summary>
    /// Tells the customization panel first, then asks to move to the shop context.
    /// </summary>
    public void OnCurrencySelected()
    {
        if (!InputAvailable)
        {
            return;
        }

        this.CustomizationMenu.OnCurrencySelected();

        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
    }

    /// <summary>
    /// Ignored while input is unavailable or InputSelected is null. Under customization focus, the
    /// customization panel decides, and a false return keeps this menu open. Under any other focus
    /// the menu quits directly.
    /// </summary>
    public void OnBackSelected()
    {
        if (!InputAvailable)
        {
            return;
        }

        if (InputSelected != null)
        {
            bool okToQuit = true;
            if (_focusMenuType == FocusMenuType.Customize)
            {
                okToQuit = this.CustomizationMenu.OnBackSelected();
            }

            if (okToQuit)
            {
                // Set before the transition so that Update does not overwrite the back label
                // during the close tween.
                _quittingMenu = true;
                RequestBackTransition();

                BackButton.gameObject.SetActive(false);
                BackButtonLabel.text = Localization.instance.Get("id_daily_close").ToUpper();
            }
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Forces the menu closed: it turns off the character camera and backs out of customization,
    /// ignoring that panel's answer. It then clears the reboot flag and requests a back transition
    /// with a default context and false, in place of the parameterless one used by OnBackSelected.
    /// </summary>
    public void OnReboot()
    {
        if (UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) != MyGolferContextUid)
        {
            return;
        }

        this.CustomizationMenu.EnableCharacterCamera(false, true, true);
        this.CustomizationMenu.OnBackSelected();

        _rebootFlag = false;
        _quittingMenu = true;
        RequestBackTransition(default(GameFlowContextGroup.ContextID), false);

        BackButton.gameObject.SetActive(false);
        BackButtonLabel.text = Localization.instance.Get("id_daily_close").ToUpper();
    }

    public static void SetRebootFlag()
    {
        _rebootFlag = true;
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// The stored focus type decides which panel opens and whether the character camera is on. If
    /// it is None, neither branch runs, so the panels keep their state and _focusMenuType keeps its
    /// previous value.
    /// </summary>
    protected override void OnAnimTweenInFinished()
    {
        base.OnAnimTweenInFinished();

        BackButton.gameObject.SetActive(true);

        _inMenu = true;
        _quittingMenu = false;

        if (UnityService<TransientDataManager>.Instance.MyGolferFocusMenuType == FocusMenuType.Customize)
        {
            _focusMenuType = FocusMenuType.Customize;
            AchievementMenuObject.SetActive(false);
            CustomizationMenuObject.SetActive(true);
            this.CustomizationMenu.EnableCharacterCamera(true, true, true);
        }
        else if (UnityService<TransientDataManager>.Instance.MyGolferFocusMenuType == FocusMenuType.Achievement)
        {
            _focusMenuType = FocusMenuType.Achievement;
            AchievementMenuObject.SetActive(true);
            CustomizationMenuObject.SetActive(false);
            this.CustomizationMenu.EnableCharacterCamera(false, true, true);
        }

        // OnEnter is called only when the final focus is customization, which pairs with the
        // OnQuit call in OnAnimTweenOutFinished.
        if (_focusMenuType == FocusMenuType.Customize)
        {
            this.CustomizationMenu.OnEnter();
        }
    }

    /// <summary>
    /// Whatever panel was open, the customization panel and character camera are switched back on;
    /// OnQuit runs only if customization had focus.
    /// </summary>
    protected override void OnAnimTweenOutFinished()
    {
        base.OnAnimTweenOutFinished();

        _inMenu = false;
        CustomizationMenuObject.SetActive(true);
        this.CustomizationMenu.EnableCharacterCamera(true, true, true);

        if (_focusMenuType == FocusMenuType.Customize)
        {
            this.CustomizationMenu.OnQuit();
        }
    }
    #endregion



    private void OnScheduledNotificationReady()
    {
        UpdateTotalNotificationsWidget();
    }

    private void OnScheduledNotificationUnreadChanged(ScheduledNotification.Identifier id)
    {
        UpdateTotalNotificationsWidget();
    }

    #region Badge/Notification methods
    /// <summary>
    /// Both handlers end in a badge refresh or are kept for symmetry with
    /// UnsetupNotificationListeners, which removes them.
    /// </summary>
    private void SetupNotificationListeners()
    {
        // Setup listeners for each badge type.
        UnityService<MenuBadgeManager>.Instance.OnNewBadge += OnNewBadge;
        UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged += OnBadgeCountChanged;
    }

    private void UnsetupNotificationListeners()
    {
        UnityService<MenuBadgeManager>.Instance.OnNewBadge -= OnNewBadge;
        UnityService<MenuBadgeManager>.Instance.OnBadgeCountChanged -= OnBadgeCountChanged;
    }


    private void OnNewBadge(BadgeCategory category, int badgeCount, System.Collections.IDictionary data)
    {
        if (data != null)
        {
        }
    }

    private void OnBadgeCountChanged(BadgeCategory category, int newCount)
    {
        UpdateTotalNotificationsWidget();
    }

    /// <summary>
    /// Clears the None and Other badge categories and then draws the badge from the counts that
    /// remain.
    /// </summary>
    private void InitBadges()
    {
        //Clear badge count
        UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.None);
        UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.Other);

        UpdateTotalNotificationsWidget();
    }

    /// <summary>
    /// Sums the OneVSOne and Ranked badge counts with the unread counts of three
    /// scheduled-notification groups. For example, 2 + 1 + 0 + 3 + 0 gives 6, so the badge shows
    /// "6". A total of 0 hides it and resets its text to "0". Nothing is drawn if either badge
    /// reference is missing.
    /// </summary>
    private void UpdateTotalNotificationsWidget()
    {
        int totalCount = 0;
        totalCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.OneVSOne);
        totalCount += UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.Ranked);
        totalCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kMyGolferIds);
        totalCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kDailyMapNotificationIds);
        totalCount += UnityService<ScheduledNotification>.Instance.GetUnreadCount(ScheduledNotification.kNewJobsIds);


        if (this.BackButtonNotificationGO != null && this.BackButtonNotificationLabel != null)
        {
            if (totalCount > 0)
            {
                this.BackButtonNotificationGO.SetActive(true);
                this.BackButtonNotificationLabel.text = totalCount.ToString();
            }
            else
            {
                this.BackButtonNotificationLabel.text = "0";
                this.BackButtonNotificationGO.SetActive(false);
            }
        }
    }
    #endregion
}
