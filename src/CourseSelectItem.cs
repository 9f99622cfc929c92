/*
 * Drives one course entry in the course select popup. InitInfo stores the CourseInfo, derives the
 * zero-based course index, loads that course's unlock conditions, and refreshes the labels, the
 * image placeholder and the locked or unlocked widget state; UpdateCourseImage later loads the
 * picture. Clicks on travel or unlock go through OnUnlockCourseSelected. For an unlocked course it
 * asks the owning popup to refresh the map; for a locked one it either pays the soft-currency fee
 * and unlocks, or offers the store when the wallet is short. The conditions list is indexed
 * directly: entry 1 supplies the star requirement, and entry 2 the fee and its description.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// This class handle all the information for in course in the Course Select Popup. OnDestroy should be 
/// modified if we add new component in this class. 
/// </summary>
public class CourseSelectItem : MonoBehaviour
{
    #region Members

    public UILabel CourseTitle;
    public UILabel CourseStarCount;
    public UILabel CollectedStarLabel;
    public CourseRestrictionSlot CourseRestriction;
    public CourseTextureSwitcher CourseTexture;
    public Animation LockOnCourse;
    public GameObject UnlockCourseBtn;
    public GameObject LeaderboardBtn;
    public GameObject StarProgression;
    public UISprite UnlockBackground;
    public GameObject SoftCurrencyState;
    public UISprite SoftCurrencyIcon;
    public UILabel SoftCurrencyLabel;
    public UILabel SoftCurrencyDescriptionLabel;
    public UILabel CourseIndexLabel;
    public GameObject TravelState;
    public BoxCollider TravelButtonCollider;
    public BoxCollider UnlockButtonCollider;
    public BoxCollider LeaderboardButtonCollider;
    public CourseSelectPopup Owner;
    public GameObject Line1;
    public GameObject Line2;
    public GameObject UpgradeVipState;
    public GameObject UpgradeVipBtn;
    public Animation UnlockFtueAnim;
    public GameObject BundleLoading;

    /// <summary>
    /// Stays -1 until InitInfo runs; it is the key for profile, condition and texture lookups.
    /// </summary>
    private CourseInfo _currentCourseInfo;
    private int _currentCourseIndex = -1;
    private List<ClubHouseConditions.Condition> _conditions;

    /// <summary> CourseInfo at index (CurrentCourseIndex) </summary>
    public CourseInfo CourseInfo
    {
        get { return _currentCourseInfo; }
    }

    /// <summary> Index of the current course </summary>
    public int CourseIndex
    {
        get { return _currentCourseIndex; }
    }

    /// <summary> Unlock conditions to unlock the current course </summary>
    public List<ClubHouseConditions.Condition> Conditions
    {
        get { return _conditions; }
    }
    #endregion

    #region Set course information
    /// <summary> Used to setup a course item data base on a course info </summary>
    /// <param name="courseInfo"> Used to set the course item data </param>
    public void SetItemData(CourseInfo courseInfo)
    {
        _conditions = new List<ClubHouseConditions.Condition>();

        InitInfo(courseInfo);
    }
    /// <summary> 
    /// Setup a course item data base on a course info. All course item need to be initilized at the start of the game 
    /// </summary>
    /// <param name="courseInfo"> Used to set the course item data </param>
    public void InitInfo(CourseInfo courseInfo, bool keepCurrentCourseSelected = false, bool setDataToTransientDataManager = false)
    {
        _currentCourseInfo = courseInfo;
        // CourseNumber is one-based, so course number 3 maps to index 2.
        _currentCourseIndex = _currentCourseInfo.CourseNumber - 1;
        // Must be loaded before UpdateCourseRestrictionDescription, which indexes entries 1 and 2
        // of this list.
        _conditions = ClubHouseConditionsManager.Instance.RetrieveCourseConditions(_currentCourseIndex);
        // Each InitInfo call hides the bundle-loading indicator and re-enables all three button
        // colliders.
        EnableBundleLoading(false);
        EnableAllButtonsInMenu(true);
        UpdateGeneralInformations();
        InitCourseImage();
        UpdateCourseRestrictionDescription();
    }

    /// <summary>
    /// Drops references to scene objects and the course info when the item is destroyed; only the
    /// listed fields are cleared.
    /// </summary>
    public void OnDestroy()
    {
        CourseRestriction = null;
        CourseTexture = null;
        UnlockCourseBtn = null;
        LeaderboardBtn = null;
        UnlockBackground = null;
        SoftCurrencyState = null;
        SoftCurrencyIcon = null;
        TravelState = null;
        Owner = null;
        _currentCourseInfo = null;
    }

    #endregion

    #region Logic

    public void UpdateGeneralInformations()
    {
        CollectedStarLabel.text = Localization.instance.Get("id_courseselect_collected");
        CourseTitle.text = Localization.instance.Get(_currentCourseInfo.CourseName);        
        // Earned objectives are shown against a fixed denominator of 54.
        CourseStarCount.text = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedInCourse(_currentCourseIndex) + " / " + 54;
        // Shows the display position over the total course count from the progression settings,
        // for example "3/12".
        CourseIndexLabel.text = _currentCourseInfo.DisplayMenuIndex + "/" + ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length;
    }

    public void InitCourseImage()
    {
        // Hides the texture and shows the loading icon until UpdateCourseImage is called to load
        // the picture.
        CourseTexture.Activate(false);
        CourseTexture.EnableLoadingIcon(true);
        CourseTexture.EnableDownloadErrorLabel(false);
    }

    public void UpdateCourseImage()
    {
        // Passes this path prefix and the zero-based course index to the texture switcher.
        CourseTexture.SetCourseTexture("GUI/Texture/ScreenCourseBig_", _currentCourseIndex, false, true, false);
    }

    /// <summary>
    /// Sets the locked or unlocked look first, then the button state. A locked course can be bought
    /// with soft currency when it is course 0, has no star condition, meets the star condition, or
    /// the player is a VIP; otherwise non-VIP players see the VIP upgrade offer in place of the
    /// unlock button.
    /// </summary>
    public void UpdateCourseRestrictionDescription()
    {
        bool isCourseUnlocked = UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(_currentCourseIndex);

        bool restrictionNotCompleted = false;
        bool canUnlockCourseForCurrency = false;

        // Course locked or unlocked state management
        if (!isCourseUnlocked)
        {
            CollectedStarLabel.enabled = false;
            restrictionNotCompleted = true;

            // Course 0 is checked first, so the star condition at index 1 is never read for it.
            if (_currentCourseIndex == 0 || string.IsNullOrEmpty(_conditions[1].Description))
            {
                canUnlockCourseForCurrency = true;
                CourseRestriction.EnableSlot(false);
            }
            else
            {
                int courseNbStars = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned();
                int currentCourseReqStars = _conditions[1].StarsNeeded;
                // The star check runs before the VIP override, so the restriction slot still shows
                // real star progress for VIP players.
                canUnlockCourseForCurrency = UnityService<PersistentManager>.Instance.ProfilePlayerScore.HaveEnoughStarsWithCondition(courseNbStars, _conditions);

                string restrictionDescription = currentCourseReqStars + " " + Localization.instance.Get("id_courseselect_required");

                CourseRestriction.InitInfo(restrictionDescription, canUnlockCourseForCurrency, courseNbStars, currentCourseReqStars);

                if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
                    canUnlockCourseForCurrency = true;
            }

            LeaderboardBtn.SetActive(false);
            LockOnCourse.gameObject.SetActive(true);
            StarProgression.SetActive(false);   // On locked courses this shouldn't appear

            if (!canUnlockCourseForCurrency)
            {
                if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
                {
                    UpgradeVipState.SetActive(false);
                    UnlockCourseBtn.SetActive(true);
                    Line1.SetActive(true);
                    Line2.SetActive(true);
                }
                else
                {
                    UpgradeVipState.SetActive(true);
                    UnlockCourseBtn.SetActive(false);
                    Line1.SetActive(false);
                    Line2.SetActive(false);
                }
            }
            else
            {
                // The collected label, hidden above for locked courses, comes back when the course
                // can be bought.
                CollectedStarLabel.enabled = true;
                UpgradeVipState.SetActive(false);
                UnlockCourseBtn.SetActive(true);
                Line1.SetActive(true);
                Line2.SetActive(true);
            }
        }
        else
        {
            CourseRestriction.EnableSlot(false);
            LeaderboardBtn.SetActive(true);
            LockOnCourse.gameObject.SetActive(false);
            StarProgression.SetActive(true);    // On unlocked courses this should appear
            UpgradeVipState.SetActive(false);
        }

        // Currency Button state management
        if (!isCourseUnlocked)
        {
            SetButtonSoftCurrencyState();
            // && binds before ||, so course 0 is never faded; other locked courses are faded
            // unless they can be bought.
            if (_currentCourseIndex == 0 || restrictionNotCompleted && canUnlockCourseForCurrency)
            {
                FadeButton(false);
            }
            else
            {
                FadeButton(true);
            }
        }
        else
        {
            SetButtonTravelState();
        }
    }

    /// <summary>
    /// Unlocked courses show the travel state at full opacity, with the unlock collider enabled
    /// through FadeButton(false).
    /// </summary>
    private void SetButtonTravelState()
    {
        Line1.SetActive(true);
        Line2.SetActive(true);
        SoftCurrencyState.SetActive(false);
        TravelState.SetActive(true);
        FadeButton(false);
    }

    /// <summary>
    /// Shows the fee from condition 2 with thousands separators and its localized description,
    /// hiding the travel state and divider lines.
    /// </summary>
    private void SetButtonSoftCurrencyState()
    {
        SoftCurrencyLabel.text = _conditions[2].MembershipFee.AddCommaBetweenThousand();
        SoftCurrencyDescriptionLabel.text = Localization.instance.Get(_conditions[2].Description);
        Line1.SetActive(false);
        Line2.SetActive(false);
        SoftCurrencyState.SetActive(true);
        TravelState.SetActive(false);
    }

    private void CourseAchievement()
    {
        // Achievement ids are one-based, so index 2 increments "ReachCourse3".
        string achievementUid = "ReachCourse" + (_currentCourseIndex + 1);
        UnityService<AchievementHandler>.Instance.IncrementAchievement(achievementUid, 1);
    }

    private void UnlockingNewCourseData()
    {
        // Take from the player wallet the amount of soft currency needed for the unlocking
        var wallet = UnityService<PersistentManager>.Instance.ProfileWallet.FindWallet(WalletName.SoftCurrency);
        // The fee is withdrawn before the course is marked unlocked; OnUnlockCourseSelected checks
        // beforehand that the wallet covers it.
        UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(wallet.Name, _conditions[2].MembershipFee, "Course Unlocking");

        UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetUnlockedCourse(_currentCourseIndex);

        // Course 0 unlocks without a marketing event or achievement.
        if (_currentCourseIndex > 0)
        {
            // log new course unlocked event
            UnityService<MarketingServices>.Instance.LogCourseUnlocked(_currentCourseIndex);
            CourseAchievement();
        }

        // Switches the widgets straight to the unlocked layout instead of rerunning
        // UpdateCourseRestrictionDescription.
        SoftCurrencyState.SetActive(false);
        TravelState.SetActive(true);
        LockOnCourse.gameObject.SetActive(false);
        Line1.SetActive(true);
        Line2.SetActive(true);

        LeaderboardBtn.SetActive(true);
        CourseRestriction.EnableSlot(false);
        UpdateGeneralInformations();
        StarProgression.SetActive(true);
    }

    /// <summary>
    /// The faded state is 0.2 alpha with the unlock collider off, so it cannot be pressed;
    /// otherwise alpha is 1 with the collider on.
    /// </summary>
    private void FadeButton(bool fade)
    {
        var newAlpha = 1f;
        UnlockButtonCollider.enabled = true;

        if (fade)
        {
            newAlpha = 0.2f;
            UnlockButtonCollider.enabled = false;
        }

        UnlockBackground.alpha = newAlpha;
        SoftCurrencyIcon.alpha = newAlpha;
        SoftCurrencyLabel.alpha = newAlpha;
        SoftCurrencyDescriptionLabel.alpha = newAlpha;
    }

    /// <summary>
    /// FadeButton also changes the unlock collider, so a later fade can override what this sets.
    /// </summary>
    public void EnableAllButtonsInMenu(bool enable)
    {
        TravelButtonCollider.enabled = enable;
        UnlockButtonCollider.enabled = enable;
        LeaderboardButtonCollider.enabled = enable;
    }

    #endregion

    #region Callbacks

    private void OnTravelCourseSelected()
    {
        // Acts only for unlocked courses; it reuses the unlocked path of OnUnlockCourseSelected
        // and adds the accept sound.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(_currentCourseIndex))
        {
            OnUnlockCourseSelected();
            MenuSoundHelper.PlayAcceptSFX();
        }
    }

    private void OnUnlockCourseSelected()
    {
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(_currentCourseIndex))
        {
            // When the selection moves to a different course, the map refreshes with every option
            // on, and jumps to the last level if the player has no unlocked hole there yet (0 or
            // less). Reselecting the same course refreshes with every option off.
            if (Owner.IsCurrentCourseIndexChange(this))
            {
                bool jumpToLastLevel = false;

                int levelGiveRewardInCourse = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(_currentCourseIndex);
                if (levelGiveRewardInCourse <= 0)
                {
                    jumpToLastLevel = true;
                }

                Owner.RefreshMapData(this, jumpToLastLevel, true, true, true, true, true);
            }
            else
            {
                Owner.RefreshMapData(this, false, false, false, false, false, false);
            }
        }
        else
        {
            var wallet = UnityService<PersistentManager>.Instance.ProfileWallet.FindWallet(WalletName.SoftCurrency);

            // Locked course: buy it if the soft-currency wallet holds at least the fee from
            // condition 2; otherwise offer the store.
            if (wallet.Value >= _conditions[2].MembershipFee )
            {
                // Player have enough money for unlocking the course
                UnlockingNewCourseData();

                if (_currentCourseIndex == 0)
                {
                    // Course 0 passes false for the last two refresh options, which other courses
                    // pass as true.
                    Owner.RefreshMapData(this, true, true, true, true, false, false);
                }
                else
                {
                    Owner.RefreshMapData(this, true, true, true, true, true, true);
                }
            }
            else
            {
                var delegateMessage = new MessagePopup.OnButtonClickHandler(StorePopupCallback);

                string title = Localization.instance.Get("id_not_enough_money_title");
                string message = Localization.instance.Get("id_not_enough_money_popupMsg");

                // Buttons are passed as no, then yes; StorePopupCallback handles the reply.
                MessagePopup.Instance.Show(message, Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), delegateMessage, title, false);
            }
        }
    }

    public void OnLeaderboardSelected()
    {
        // The focus course is set before the menu handler runs. The map menu takes precedence over
        // the main menu, and if neither exists only the sound plays.
        Owner.CurrentFocusMenuCourseInfo = CourseInfo;

        if (MapMenu.Instance != null)
        {
            MapMenu.Instance.OnLeaderboardSelected();
        }
        else if (MainMenu.Instance != null)
        {
            MainMenu.Instance.OnLeaderboardSelected();
        }

        MenuSoundHelper.PlayAcceptSFX();
    }

    public void StorePopupCallback(int buttonIndex, string buttonText)
    {
        // If button Yes Not Enough Coin
        if (buttonIndex == 1) // OK
        {
            UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.IAPShop);
        }

    }

    public void EnableBundleLoading(bool enable)
    {
        BundleLoading.SetActive(enable);
    }

    public void EnableUnlockFtueAnim(bool enable)
    {
        if (enable)
        {
            UnlockFtueAnim.Play();
        }
        else
        {
            UnlockFtueAnim.Stop();
            // Besides stopping, disabling makes the texture on the same object fully transparent.
            UnlockFtueAnim.GetComponent<UITexture>().alpha = 0;
        }
    }

    private void JoinVip()
    {
        MessagePopup.Instance.RequestVipMembershipPopup();
        MenuSoundHelper.PlayAcceptSFX();
    }

    private void OnVipPurchased()
    {
        // Forwards the purchase to the owning popup only while an owner is set; OnDestroy clears
        // it.
        if (Owner != null)
        {
            Owner.OnVipPurchased();
        }
    }
    #endregion
}
