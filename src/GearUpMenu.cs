/*
 * Runs a gear screen with two scrolling wheels, one of club sets and one of balls, which Awake
 * builds from the configured stat lists sorted by display order. Each frame, Update reads the icon
 * that each wheel's UICenterOnChild has centred, saves it as the equipped item in the persistent
 * player stats and raises dirty flags. Those flags make the same Update redraw buttons, stat bars
 * and icons only when something has changed. A buy press checks the wallet and opens either a
 * store popup or a confirm popup; on confirm, the result handler withdraws the cost, raises the
 * stored level and turns input back on. Ready first scrolls any unplayable selection to the
 * nearest playable item, and the level is started or downloaded only when both selections are
 * already playable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// Represents the main menu and user interface of the gear-up screen for Clubs and Balls,
/// allowing players to view and select their equipped Clubs and Balls and purchase upgrades for either.
/// </summary>
public class GearUpMenu : BaseMenu
{
    /// <summary>
    /// Pixels taken off a stat label's width in SetStatLabelPosition, so the text stays inside the
    /// filled part of its bar.
    /// </summary>
    private const int kStatLabelPadding = 5;
    /// <summary>
    /// Seconds shared out by GetTimePerItem when a wheel scrolls to the nearest playable item, so
    /// each item crossed takes less time the more items there are to cross.
    /// </summary>
    private const float timeToReachAvailableItem = 0.75f;
    /// <summary>
    /// Used as the duration of every alpha fade this menu starts: buy popup, store popup, download
    /// failure and button refreshes alike.
    /// </summary>
    public float BuyPopupTransitionTime = 0.3f;
    public float TranslationDelay = 0.375f;

	/// <summary>
	/// Cloned once per configured club set in Awake to fill the club wheel; the clones are
	/// destroyed in OnDestroy.
	/// </summary>
	public ClubShopItem ClubSetPrefab;
	public BallShopItem BallPrefab;
	/// <summary>
	/// Only its driver is used; the driver's Length is the base distance for every range figure and
	/// bar on this screen.
	/// </summary>
	public ClubSet StandardClubSetPrefab;
	
	public UIPanel ClubsPanel;
	public UIPanel BallsPanel;
	/// <summary>
	/// These grid transforms are moved to scroll the wheels, and their cellHeight is the distance
	/// between two neighbouring items, used for every scroll offset.
	/// </summary>
	public UIGrid ShopClubGrid;
	public UIGrid ShopBallGrid;
	
	public UILabel EquippedClubNameLabel;
    public UILabel EquippedClubLevelLabel;
	public UILabel EquippedBallNameLabel;
    public UILabel EquippedBallLevelLabel;
	
    public UILabel RangeLabel;
    public UILabel[] RangeBarLabels;
	/// <summary>
	/// Bars for the current selection; the matching Bonus sliders below draw the preview of the
	/// next level over them while a buy popup is open.
	/// </summary>
	public UISlider SnapSlider;
	public UISlider SpinSlider;
    public UISlider SidespinSlider;
    public UISlider ControlSlider;
	public UISlider RangeSlider;
    public UISprite RangeBonusArrow;
	public UISlider SnapBonusSlider;
	public UISlider SpinBonusSlider;
    public UISlider SidespinBonusSlider;
	public UISlider ControlBonusSlider;
	public UISlider RangeBonusSlider;
	public BonusBarFX SnapBonusSliderFX;
	public BonusBarFX SpinBonusSliderFX;
    public BonusBarFX SidespinBonusSliderFX;
	public BonusBarFX ControlBonusSliderFX;
	public BonusBarFX RangeBonusSliderFX;

    public UIImageButton BuyClubsButton;
    public UILabel BuyClubsButtonLabel;
    public GameObject ClubCostObject;
    public GameObject ClubStarsObject;
    public UILabel ClubCostLabel;
    public UILabel ClubStarsLabel;
    public GameObject BuyClubsButtonObject;

    /// <summary>
    /// One sprite per level; UpdateStats shows the entries up to and including the equipped level
    /// index and hides the rest.
    /// </summary>
    public UISprite[] ClubLevelBars;

    public UIImageButton BuyBallsButton;
    public UILabel BuyBallsButtonLabel;
    public GameObject BallCostObject;
    public GameObject BallStarsObject;
    public UILabel BallCostLabel;
    public UILabel BallStarsLabel;
    public GameObject BuyBallsButtonObject;

    public UISprite[] BallLevelBars;

	public GameObject BackButtonGroup;
	public UIImageButton BackButton;
	public UIImageButton ReadyButton;

    public List<GameObject> FadeMandatory;
    /// <summary>
    /// Faded as a group by FadeOptionalWidgets; the buy buttons in this list are recognised by
    /// comparing object names.
    /// </summary>
    public List<GameObject> FadeOptional;


    /// <summary>
    /// Starts true, so the first Update fills every button, stat and notice before any change has
    /// been made.
    /// </summary>
    private bool _UIDirty = true;   // Flagged when a change to player currency/club/ball is made and the UI needs an update
    private bool _clubsDirty;       // Seperate from UI dirty so we can quickly update the UI without swapping all the club images in each frame
    private bool _ballsDirty;        

    /// <summary>
    /// Read and cleared by FadeOutOptionalCallback to decide which buy button to disable once its
    /// fade ends.
    /// </summary>
    private bool _isBallFading;
    private bool _isClubFading;

    /// <summary>
    /// Alpha for dimmed or disabled widgets; full visibility is restored by fading back to 1.
    /// </summary>
    private float _fadeAlpha = 0.3f;

    public EaseType BuyPopupEaseIn;
    public EaseType BuyPopupEaseOut;

    public Color NormalStatColor;
    public Color IncreasedStatColor;

    public CurrencyWidget CurrencyWidgetGO;
    public UILabel DailyReminderRestrictionLabel;
    public GameObject DailyReminderRestriction;
    public GameObject DailyClubRestrictionNotice;
    public GameObject DailyBallRestrictionNotice;
    public UISprite BallIconLocked;
    public UISprite BallSlotLocked;
    public UISprite ClubIconLocked;
    public UISprite ClubSlotLocked;
    public UISprite DailyDescriptionSlot;
    //tooltips
    public UILabel ContactStatLabel;
    public UILabel ControlStatLabel;
    public UILabel SpinStatLabel;
    public UILabel SideSpinStatLabel;
    public float FtueWheelPullTime = 0.2f;
    public float FtueWheelReleaseTime = 1.0f;
    public float FtueWheelDisplacement = 100f;
    public EaseType FtueWheelPullEase;
    public EaseType FtueWheelReleaseEase = EaseType.EaseOutBounce;

    /// <summary>
    /// While true, UpdateButtons fades the ready and buy buttons to full or dimmed alpha to match
    /// their enabled state.
    /// </summary>
    private bool _shouldButtonsFade = true;

    /// <summary>
    /// Config lists re-sorted by MenuDisplayOrder. An index here is also the icon's index in the
    /// visual list and its row on the wheel, but not its index in the persistent level lists, which
    /// use the config index from GetClubStatsIndex or GetBallStatsIndex.
    /// </summary>
    private List<ClubStats> _clubSets = null;
    private List<BallStats> _ballSets = null;
    private List<ClubShopItem> _visualClubs = null;
    private List<BallShopItem> _visualBalls = null;
	/// <summary>
	/// The club seen centred last; Update compares it against the newly centred club to detect a
	/// change of selection.
	/// </summary>
	private ClubStats _currentClub = null;
    private BallStats _currentBall = null;
	private Club _driverClub = null;
    private Vector3 _cachedClubsPanelPosition;
    private Vector3 _cachedBallsPanelPosition;
    /// <summary>
    /// Set by DisableInputs; both buy handlers return straight away while it is true.
    /// </summary>
    private bool _ignoreInputs = false;
    private GameObject _cachedBackButtonParentObject;
    private GameObject _cachedReadyButtonParentObject;
    private UICenterOnChild _cachedUICenterOnClub;
    private UICenterOnChild _cachedUICenterOnBall;
    private bool _rollingDebug = false;
    /// <summary>
    /// Score given to unplayable items in FindClosestAvailableBall/Club, set in Awake to
    /// count*10+2. For six items that is 62, more than any real distance (at most 5), so an
    /// unplayable item wins only when nothing is playable.
    /// </summary>
    private int _offSetValueBalls, _offSetValueClubs;

    //-----------------------------------------------------
    public UnityEngine.Animator SearchSpinner;
    public UILabel SearchingForOpponentLabel;

    public Vector3 CachedClubsPanelPosition
    {
        get { return _cachedClubsPanelPosition; }
    }

    public Vector3 CachedBallsPanelPosition
    {
        get { return _cachedBallsPanelPosition; }
    }

    /// <summary>
    /// Caches panel positions, button parents and the centring components, builds both wheels, pads
    /// the stored level lists, scrolls each wheel to its equipped item and fills the range scale
    /// labels.
    /// </summary>
    void Awake()
    {		
        UnityService<MarketingServices>.Instance.LogVisitMenu("GearUp");
        
        // Taken before anything scrolls the panels, so these are the panels' starting positions
        // exposed by the two properties above.
        _cachedClubsPanelPosition = ClubsPanel.transform.position;
        _cachedBallsPanelPosition = BallsPanel.transform.position;
        // Parents are cached because fades are applied to the whole button group, which tweens
        // every UIWidget beneath it.
        _cachedBackButtonParentObject = BackButton.gameObject.transform.parent.gameObject;
        _cachedReadyButtonParentObject = ReadyButton.gameObject.transform.parent.gameObject;
        _cachedUICenterOnClub = ShopClubGrid.GetComponent<UICenterOnChild>();
        _cachedUICenterOnBall = ShopBallGrid.GetComponent<UICenterOnChild>();
        // The sort order decides the order of icons on the wheels, which can differ from the order
        // of the config lists themselves.
        _clubSets = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList.OrderBy(x => x.MenuDisplayOrder).ToList();
        _ballSets = ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList.OrderBy(x => x.MenuDisplayOrder).ToList();

        // In a versus game the back group is both deactivated and scaled to zero, and Update also
        // ignores Escape, so the player cannot back out.
        BackButtonGroup.SetActive(!UnityService<TransientDataManager>.Instance.IsVersusGame());
        BackButtonGroup.transform.localScale = UnityService<TransientDataManager>.Instance.IsVersusGame() ? Vector3.zero : Vector3.one;

		// Any configured club without a saved level gets -1 (not owned), so indexing ClubLevels by
		// config index below stays in range even when the config has gained new clubs.
		while(UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels.Count < _clubSets.Count)
		{
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels.Add(-1);
		}

		_visualClubs = new List<ClubShopItem>();
		DailyClubRestrictionNotice.SetActive(false);
        DailyBallRestrictionNotice.SetActive(false);

        // In daily mode with a current daily, the restriction reminder shows its text plus the
        // daily's description; in every other mode the reminder and its label are hidden.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            if (UnityService<DailyManager>.Instance.CurrentDaily != null)
            {
                DailyReminderRestriction.gameObject.SetActive(true);
                DailyReminderRestrictionLabel.text = Localization.instance.Get("id_daily_reminder_restriction") + " " + UnityService<DailyManager>.Instance.CurrentDaily.GetDailyRestrictionDescription();
            }
        }
        else
        {
            DailyReminderRestriction.gameObject.SetActive(false);
            DailyReminderRestrictionLabel.enabled = false;
        }

        int idx = 0;
		foreach(ClubStats club in _clubSets)
		{
			// Config index used to look up the persistent level; it is distinct from idx, the
			// display position.
			int clubIndex = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStatsIndex(club.Name);
			ClubShopItem iconCopy = Instantiate(ClubSetPrefab) as ClubShopItem;
			iconCopy.Stats = club;
			iconCopy.transform.parent = ShopClubGrid.transform;
			iconCopy.transform.localPosition = Vector3.zero;
            // An unowned club (-1) is clamped to level 0, so its icon shows the first level's
            // sprite.
            iconCopy.Sprite.spriteName = club.ClubLevels[Mathf.Max(UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[clubIndex], 0)].Sprite;
            // The lock overlay shows only when the club is unowned and the player's total
            // objectives are below the first level's MinStars, so an unowned club whose star
            // requirement is met looks unlocked.
            bool sprLocked = UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[clubIndex] < 0 && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned() < club.ClubLevels[0].MinStars;
            iconCopy.LockedSprite.gameObject.SetActive(sprLocked);
			iconCopy.transform.localScale = Vector3.one;
			iconCopy.Owner = this;
			// The display index is put in front of the clone name, e.g. "0..." and "1...", so
			// clones of one prefab get distinct names that follow wheel order.
			iconCopy.name = idx + iconCopy.name;

            // ClubShopItem inherits from UIDragPanelContents which requests all the label components to update on start(),
            // and all those labels in this instance are null, so the panel is removed.
            UIPanel pan = iconCopy.gameObject.GetComponent<UIPanel>();
            if (pan != null)
            {
                GameObject.Destroy(pan);
            }

			_visualClubs.Add(iconCopy);
			idx++;
		}

        // Shown at start whenever today's daily restricts clubs at all; Update later narrows it to
        // whether the centred club is allowed.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && UnityService<DailyManager>.Instance.CurrentDaily.Data.ClubRestrictionItems.Count > 0)
        {
            DailyClubRestrictionNotice.SetActive(true);
        }

        while (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels.Count < _ballSets.Count)
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels.Add(-1);
        }

        _visualBalls = new List<BallShopItem>();
        idx = 0;
        foreach (BallStats ball in _ballSets)
        {
            int ballIndex = ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStatsIndex(ball.Name);
            BallShopItem iconCopy = Instantiate(BallPrefab) as BallShopItem;
            iconCopy.Stats = ball;
            iconCopy.transform.parent = ShopBallGrid.transform;
            iconCopy.transform.localPosition = Vector3.zero;
            // Same clamping as for clubs: an unowned ball shows its first level's sprite.
            iconCopy.Sprite.spriteName = ball.BallLevels[Mathf.Max(UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[ballIndex], 0)].Sprite;
            // Lock overlay rule matches the clubs: unowned and below the first ball level's
            // MinStars.
            bool sprLocked = UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[ballIndex] < 0 && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned() < ball.BallLevels[0].MinStars;
            iconCopy.LockedSprite.gameObject.SetActive(sprLocked);
            iconCopy.transform.localScale = Vector3.one;
            iconCopy.Owner = this;

            // BallShopItem inherits from UIDragPanelContents which requests all the label components to update on start(),
            // and all those labels in this instance are null, so the panel is removed.
            UIPanel pan = iconCopy.gameObject.GetComponent<UIPanel>();
            if (pan != null)
            {
                GameObject.Destroy(pan);
            }

            iconCopy.name = idx + iconCopy.name;
            _visualBalls.Add(iconCopy);
            idx++;
        }

        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && UnityService<DailyManager>.Instance.CurrentDaily.Data.BallRestrictionItems.Count > 0)
        {
            DailyBallRestrictionNotice.SetActive(true);
        }

        // Asks both grids to lay out the icons just added under them.
        ShopClubGrid.repositionNow = true;
        ShopBallGrid.repositionNow = true;

		// Pre-set the drag panel position to the correct club
		if(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasEquippedClub())
		{
			// Scrolls the grid so the equipped item is the one centred. For example, display index
			// 2 with a cellHeight of 100 raises the grid by 200.
			int equippedClubIndex = _clubSets.IndexOf(ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetEquippedClubStats());
			Vector3 clubGridPos = ShopClubGrid.transform.localPosition;
			clubGridPos.y += ShopClubGrid.cellHeight * equippedClubIndex;
			ShopClubGrid.transform.localPosition = clubGridPos;
		}
		else
		{
			// With no club equipped yet, the first club in display order becomes equipped, and the
			// grid stays unmoved so that club is the centred one.
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedClubName(_clubSets[0].Name);
		}

        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasEquippedBall())
        {
            int equippedBallIndex = _ballSets.IndexOf(ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetEquippedBallStats());
            Vector3 ballGridPos = ShopBallGrid.transform.localPosition;
            ballGridPos.y += ShopBallGrid.cellHeight * equippedBallIndex;
            ShopBallGrid.transform.localPosition = ballGridPos;
        }
        else
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedBallName(_ballSets[0].Name);
        }

		// The standard set's driver length is the base distance that SetRangeValue and the range
		// bars multiply.
		_driverClub = StandardClubSetPrefab.GetClub(Club.ClubIds.Driver);

        // Scale labels for 200, 300 and 400, the same min and max that UpdateStats uses to
        // normalise the range bar, so the middle label marks the bar's halfway point.
        RangeBarLabels[0].text = UnitConvertor.ToBigUnitDistanceShortString(UnitConvertor.GetActualRange(200), "F0");
        RangeBarLabels[1].text = UnitConvertor.ToBigUnitDistanceShortString(UnitConvertor.GetActualRange(300), "F0");
        RangeBarLabels[2].text = UnitConvertor.ToBigUnitDistanceShortString(UnitConvertor.GetActualRange(400), "F0");

        // For example, 8 balls give 82, above the largest possible distance of 7 between two of
        // them.
        _offSetValueBalls = _ballSets.Count * 10 + 2;
        _offSetValueClubs = _clubSets.Count * 10 + 2;


        // The menu's own currency widget is shown only when no object named CurrencyMenu exists,
        // so two currency displays never appear at once.
        if (GameObject.Find("CurrencyMenu") == null)
        {
            CurrencyWidgetGO.gameObject.SetActive(true);
            CurrencyWidgetGO.transform.localScale = Vector3.one;
        }
        else
        {
            CurrencyWidgetGO.gameObject.SetActive(false);
            CurrencyWidgetGO.transform.localScale = Vector3.zero;
        }
        
        // Starts the tutorial step for this screen when the first-time flow is running.
        if (NFtueManager.Instance.InFtue)
        {
            NFtueManager.Instance.ExecuteTutorial();
        }


    }

	/// <summary>
	/// Unsubscribes from the download event, destroys the icon clones made in Awake and drops
	/// references to prefabs and widgets.
	/// </summary>
	void OnDestroy()
	{
        // StartOrDownloadLevel subscribes this menu to the download service's event, so it must be
        // removed here or a later download result would call into a destroyed menu.
        UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= OnDownloadCompleted;
        ClubSetPrefab = null;
		BallPrefab = null;
		StandardClubSetPrefab = null;

        if (_visualClubs != null)
        {
            foreach (ClubShopItem club in _visualClubs)
            {
                GameObject.Destroy(club.gameObject);
            }
        }

        if (_visualBalls != null)
        {
            foreach (BallShopItem ball in _visualBalls)
            {
                GameObject.Destroy(ball.gameObject);
            }
        }
        _visualClubs.Clear();
        _visualBalls.Clear();
        _visualClubs = null;
        _visualBalls = null;
		_currentClub = null;
        _currentBall = null;
		_driverClub = null;
		SnapSlider = null;
		SpinSlider = null; 
        SidespinSlider = null; 
		ControlSlider = null;
		RangeSlider = null;
        RangeBonusArrow = null;
		SnapBonusSlider = null;
		SpinBonusSlider = null;
        SidespinBonusSlider = null;
		ControlBonusSlider = null;
		RangeBonusSlider = null;
		SnapBonusSliderFX = null;
		SpinBonusSliderFX = null;
        SidespinBonusSliderFX = null;
		ControlBonusSliderFX = null;
		RangeBonusSliderFX = null;
        BuyClubsButton = null;
        if(ClubLevelBars != null)
        {
            for(int idx = 0; idx < ClubLevelBars.Length; idx++)
            {
                ClubLevelBars[idx] = null;
            }
        }
        ClubCostObject = null;
        ClubStarsObject = null;
        BuyBallsButton = null;
        if(BallLevelBars != null)
        {
            for(int idx = 0; idx < BallLevelBars.Length; idx++)
            {
                BallLevelBars[idx] = null;
            }
        }        
        BallCostObject = null;
        BallStarsObject = null;
        BackButton = null;
        ReadyButton = null;
        BallIconLocked = null;
        BallSlotLocked = null;
        ClubIconLocked = null;
        ClubSlotLocked = null;
        DailyDescriptionSlot = null;
    }

    /// <summary>
    /// Per frame: Escape handling, adopting the centred club and ball as equipped, then a refresh
    /// of whatever is marked dirty.
    /// </summary>
    protected override void Update()
    {
		base.Update();

        // Escape acts like the back button, except in versus games and while a message popup is
        // showing.
        if (!UnityService<TransientDataManager>.Instance.IsVersusGame() && Input.GetKeyDown(KeyCode.Escape))
        {
            if (!MessagePopup.Instance.IsShowing())
            {
                OnBackSelected();
            }
        }

        // Whatever club is centred becomes equipped at once, with no confirmation, and its name is
        // written to the persistent stats on each change.
        if(_cachedUICenterOnClub != null &&
            _cachedUICenterOnClub.centeredObject != null)
        {
			ClubShopItem item = _cachedUICenterOnClub.centeredObject.GetComponent<ClubShopItem>();
			{
				if(item != null)
				{
					ClubStats c = item.Stats;
					// _clubsDirty forces this block to run after a purchase even when the same
					// club stays centred, so the level label shows the new level.
					if((c != _currentClub) || _clubsDirty)
					{
						_currentClub = c;
                        UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedClubName(_currentClub.Name);
						EquippedClubNameLabel.text = _currentClub.LocalizeName;

                        if (EquippedClubLevelLabel != null)
                        {
                            EquippedClubLevelLabel.text = _currentClub.GetEquippedClubLevel().LocalizeName;
                        }

						_UIDirty = true;
					}
				}
			}
		}

        if (_cachedUICenterOnBall != null &&
            _cachedUICenterOnBall.centeredObject != null)
        {
            BallShopItem clubShopListItem = _cachedUICenterOnBall.centeredObject.GetComponent<BallShopItem>();
            if (clubShopListItem != null)
            {
                BallStats newBall = clubShopListItem.Stats;
                // Same rule as for clubs: a new ball or a pending ball refresh rewrites the
                // equipped ball and its labels.
                if (newBall != _currentBall || _ballsDirty)
                {
                    _currentBall = newBall;
                    UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedBallName(_currentBall.Name);
                    EquippedBallNameLabel.text = _currentBall.LocalizeName;

                    if (EquippedBallLevelLabel != null)
                    {
                        EquippedBallLevelLabel.text = _currentBall.GetEquippedBallLevel().LocalizeName;
                    }

                    _UIDirty = true;
                }
            }
        }

        // The flag is consumed once: it is reset to false and marks the UI, clubs and balls dirty
        // for a full refresh.
        if (Cheats.ResetEquipment)
        {
            Cheats.ResetEquipment = false;
            _UIDirty = true;
            _clubsDirty = true;
            _ballsDirty = true;
        }

		// Runs after the selection blocks above, so buttons and stats read the equipped items that
		// were just saved.
		if(_UIDirty)
		{
            UpdateButtons();
            UpdateStats();
            UpdateTopMenu();

            // In daily mode, each notice shows when its centred item is disallowed, and the
            // reminder shows when either item is.
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
            {
                bool csAvailable = UnityService<DailyManager>.Instance.IsClubSetAvailable(_currentClub);
                bool ballAvailable = UnityService<DailyManager>.Instance.IsBallAvailable(_currentBall);

                DailyClubRestrictionNotice.SetActive(!csAvailable);
                DailyBallRestrictionNotice.SetActive(!ballAvailable);

                DailyReminderRestriction.SetActive(!(csAvailable && ballAvailable));
            }

			_UIDirty = false;
		}
        
        // Icon refreshes run after the UI refresh; each one clears its own flag.
        if(_clubsDirty)
        {
            UpdateClubImages();
        }

        if (_ballsDirty)
        {
            UpdateBallImages();
        }
    }

    /// <summary>
    /// Recomputes the back, ready and both buy widgets from the next level of the equipped club and
    /// ball, then fades them to match.
    /// </summary>
    private void UpdateButtons()
    {
        // Re-enabling back and ready here means any refresh lifts the disabled state that the
        // popups set.
        BackButton.isEnabled = true;
        ReadyButton.isEnabled = true;
        BuyClubsButtonObject.SetActive(true);
        BuyBallsButtonObject.SetActive(true);

        // CLUB WIDGETS
        if(UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextClubLevel() != null)
        {
            ClubLevel nextClubLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextClubLevel();
            // VIP membership waives the star requirement. When the requirement blocks the
            // purchase, the required star count replaces the cost and the button is disabled.
            if(UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned() < nextClubLevel.MinStars && UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership == false)
            {
		            ClubCostObject.SetActive(false);
                ClubStarsObject.SetActive(true);
                ClubStarsLabel.text = string.Format(Localization.instance.Get("id_gearUpMenu_minRequired"), nextClubLevel.MinStars);
                BuyClubsButton.isEnabled = false;
            }
            else
            {
                ClubCostLabel.text = nextClubLevel.ClubCost.AddCommaBetweenThousand();
                ClubCostObject.SetActive(true);
                ClubStarsObject.SetActive(false);
                BuyClubsButton.isEnabled = true;
            }
            
            BuyClubsButtonObject.SetActive(true);

            // Level -1 means not owned, so the first purchase reads Buy and every later one reads
            // Upgrade.
            if(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel < 0)
            {
                BuyClubsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_buy");
            }
            else
            {
                BuyClubsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_upgrade");
            }

            // In daily mode the whole buy widget is hidden for a disallowed club, overriding the
            // SetActive(true) just above.
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && UnityService<DailyManager>.Instance.IsClubSetAvailable(_currentClub) == false)
            {
                BuyClubsButtonObject.SetActive(false);
            }

        }
        else
        {
            // Fully upgraded
            BuyClubsButton.isEnabled = false;
            BuyClubsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_fullyUpgraded");
            ClubCostObject.SetActive(false);
            ClubStarsObject.SetActive(false);
        }

        // BALL WIDGETS
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextBallLevel() != null)
        {
            BallLevel nextBallLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextBallLevel();
            // Same star and VIP rule as for clubs, applied to the ball's next level.
            if(UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned() < nextBallLevel.MinStars && UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership == false)
            {
                BallCostObject.SetActive(false);
                BallStarsObject.SetActive(true);
                BallStarsLabel.text = string.Format(Localization.instance.Get("id_gearUpMenu_minRequired"), nextBallLevel.MinStars);
                BuyBallsButton.isEnabled = false;
            }
            else
            {
                BallCostLabel.text = nextBallLevel.BallCost.AddCommaBetweenThousand();
                BallCostObject.SetActive(true);
                BallStarsObject.SetActive(false);
                BuyBallsButton.isEnabled = true;
            }
            
            BuyBallsButtonObject.SetActive(true);

            if(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel < 0)
            {
                BuyBallsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_buy");
            }
            else
            {
                BuyBallsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_upgrade");
            }

            // A disallowed ball in daily mode hides its buy widget, as for clubs.
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && UnityService<DailyManager>.Instance.IsBallAvailable(_currentBall) == false)
            {
                BuyBallsButtonObject.SetActive(false);
            }
        }
        else
        {
            // Fully upgraded
            BuyBallsButton.isEnabled = false;
            BuyBallsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_fullyUpgraded");
            BallCostObject.SetActive(false);
            BallStarsObject.SetActive(false);
        }

        // The ready button was just enabled at the top, so it fades to full alpha here; each buy
        // button fades to 1 or to _fadeAlpha depending on the enabled state set above.
        if (_shouldButtonsFade)
        {
            if (ReadyButton.isEnabled)
                FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, 1.0f);
            else
                FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, _fadeAlpha);

            if (BuyClubsButton.isEnabled)
                FadeWidget(BuyClubsButton.gameObject, BuyPopupTransitionTime, 1.0f);
            else
                FadeWidget(BuyClubsButton.gameObject, BuyPopupTransitionTime, _fadeAlpha);

            if (BuyBallsButton.isEnabled)
                FadeWidget(BuyBallsButton.gameObject, BuyPopupTransitionTime, 1.0f);
            else
                FadeWidget(BuyBallsButton.gameObject, BuyPopupTransitionTime, _fadeAlpha);
        }
    }

    /// <summary>
    /// Fills the stat bars and labels from the available levels of the current club and ball plus
    /// the customisation bonuses, clamping each bar at 1, then clears any preview and updates the
    /// level bars.
    /// </summary>
    private void UpdateStats()
	{
        // Nothing is drawn until both wheels have centred an item, which can take a few frames
        // after Awake.
        if (_currentClub != null && _currentBall != null)
        {
            int clubSetMaxRange = 400;
            int clubSetMinRange = 200;

            // Range is driver length × combined range multiplier + range bonus, placed between
            // GetActualRange(200) and GetActualRange(400). For example, a total equal to
            // GetActualRange(300) gives 0.5, and anything beyond the 400 figure is clamped to 1.
            RangeSlider.sliderValue = Math.Min((_driverClub.Length * PlayerStats.GetCombineLevel(_currentClub.GetAvailableClubLevel().RangeMultiplier,
                _currentBall.GetAvailableBallLevel().RangeMultiplier) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Range) - UnitConvertor.GetActualRange(clubSetMinRange)) /
                (UnitConvertor .GetActualRange(clubSetMaxRange)- UnitConvertor .GetActualRange(clubSetMinRange)), 1f);
            // Passing false keeps the label in NormalStatColor, since this is the current stat and
            // not a preview.
            SetRangeValue(_currentClub.GetAvailableClubLevel(), _currentBall.GetAvailableBallLevel(), false);
            SetStatLabelPosition(RangeLabel, RangeSlider);

            // Contact comes from the club level alone; the ball does not affect it.
            SnapSlider.sliderValue = Math.Min(_currentClub.GetAvailableClubLevel().SnapDifficulty + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Contact), 1F);
            SetContactValue(_currentClub.GetAvailableClubLevel(), false);
            SetStatLabelPosition(ContactStatLabel, SnapSlider);

            SpinSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(
                    _currentClub.GetAvailableClubLevel().Spin, _currentBall.GetAvailableBallLevel().Spin) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Spin), 1f);
            SetSpinValue(_currentClub.GetAvailableClubLevel(), _currentBall.GetAvailableBallLevel(), false);
            SetStatLabelPosition(SpinStatLabel, SpinSlider);

            SidespinSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(
                    _currentClub.GetAvailableClubLevel().Sidespin, _currentBall.GetAvailableBallLevel().Sidespin) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.SideSpin), 1f);
            SetSideSpinValue(_currentClub.GetAvailableClubLevel(), _currentBall.GetAvailableBallLevel(), false);
            SetStatLabelPosition(SideSpinStatLabel, SidespinSlider);

            ControlSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(
                    _currentClub.GetAvailableClubLevel().SnapControl, _currentBall.GetAvailableBallLevel().SnapControl) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Control), 1f);
            SetControlValue(_currentClub.GetAvailableClubLevel(), _currentBall.GetAvailableBallLevel(), false);
            SetStatLabelPosition(ControlStatLabel, ControlSlider);

			// Resets the preview bars and their effects, so no preview is left over after a
			// refresh, for example after a buy popup closes.
			ClearUpgradeStats();

            // Update visual club set upgrade meter
            var bLevelIndex = UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel;
			for (int i = 0; i < BallLevelBars.Length; i++)
			{
				if (i <= bLevelIndex)
				{
					BallLevelBars[i].gameObject.SetActive(true);
				}
				else
				{
					BallLevelBars[i].gameObject.SetActive(false);
				}
			}

            var cLevelIndex = UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel;
			for (int i = 0; i < ClubLevelBars.Length; i++)
			{
				if (i <= cLevelIndex)
				{
					ClubLevelBars[i].gameObject.SetActive(true);
				}
				else
				{
					ClubLevelBars[i].gameObject.SetActive(false);
				}
			}
        }
	}

    /// <summary>
    /// Sizes a stat label to the filled part of its slider and shifts it by the change in width.
    /// </summary>
    private void SetStatLabelPosition(UILabel label, UISlider slider)
    {
        Vector3 labelPosition = label.transform.localPosition;
        int lblWidth = label.lineWidth;
        // Resets the scale to the shrink-to-fit maximum before the width changes, so the text is
        // rescaled against the new width.
        label.transform.localScale = new Vector3(label.maxScaleWhenShrinkToFit, label.maxScaleWhenShrinkToFit);
        // For example, a foreground width of 200 and a value of 0.6 give a line width of 200×0.6−5
        // = 115.
        label.lineWidth = (int)(slider.foreground.localScale.x * slider.sliderValue - kStatLabelPadding);
        // Moves x by the width change: going from 150 to 115 moves the label left by 35. Because
        // the old width is read from the label, calling again with the same value does not move it
        // further.
        label.transform.localPosition = new Vector3(labelPosition.x - (lblWidth - label.lineWidth), labelPosition.y, labelPosition.z);
    }

    /// <summary>
    /// Writes the range text, adding " + bonus" when a range bonus exists. The increased colour is
    /// used only for a preview whose text actually changed, so a stat the upgrade leaves unchanged
    /// keeps the normal colour.
    /// </summary>
    private void SetRangeValue(ClubLevel clubLevel, BallLevel ballLevel, bool isIncreasedStat = false)
    {
        var prevValue = RangeLabel.text;

        RangeLabel.text = UnitConvertor.ToBigUnitDistanceShortString(_driverClub.Length * PlayerStats.GetCombineLevel(clubLevel.RangeMultiplier, ballLevel.RangeMultiplier), "F0");
        if (UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Range) > 0)
        {
            RangeLabel.text = string.Format("{0} + {1}", RangeLabel.text, UnitConvertor.ToBigUnitDistanceShortString(UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Range), "F0"));
        }

        RangeLabel.color = (isIncreasedStat && (prevValue != RangeLabel.text)) ? IncreasedStatColor : NormalStatColor;
    }

    private void SetContactValue(ClubLevel clubLevel, bool isIncreasedStat = false)
    {
        var prevValue = ContactStatLabel.text;

        // Stored stats are fractions and are shown multiplied by 100; the bonus is scaled the same
        // way below.
        ContactStatLabel.text = (clubLevel.SnapDifficulty*100).ToString();

        if (UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Contact) > 0)
        {
            ContactStatLabel.text = string.Format("{0} + {1}", ContactStatLabel.text, UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Contact) * 100);
        }

        ContactStatLabel.color = (isIncreasedStat && (prevValue != ContactStatLabel.text)) ? IncreasedStatColor : NormalStatColor;
    }

    private void SetSpinValue(ClubLevel clubLevel, BallLevel ballLevel, bool isIncreasedStat = false)
    {
        var prevValue = SpinStatLabel.text;

        // Spin shown is the combined club and ball spin, which is also what the spin bar uses.
        SpinStatLabel.text = (PlayerStats.GetCombineLevel(clubLevel.Spin, ballLevel.Spin)*100).ToString();

        if (UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Spin) > 0)
        {
            SpinStatLabel.text = string.Format("{0} + {1}", SpinStatLabel.text, UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Spin) * 100);
        }

        SpinStatLabel.color = (isIncreasedStat && (prevValue != SpinStatLabel.text)) ? IncreasedStatColor : NormalStatColor;
    }

    private void SetSideSpinValue(ClubLevel clubLevel, BallLevel ballLevel, bool isIncreasedStat = false)
    {
        var prevValue = SideSpinStatLabel.text;

        SideSpinStatLabel.text = (PlayerStats.GetCombineLevel(clubLevel.Sidespin, ballLevel.Sidespin) * 100).ToString();

        if (UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.SideSpin) > 0)
        {
            SideSpinStatLabel.text = string.Format("{0} + {1}", SideSpinStatLabel.text, UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.SideSpin) * 100);
        }

        SideSpinStatLabel.color = (isIncreasedStat && (prevValue != SideSpinStatLabel.text)) ? IncreasedStatColor : NormalStatColor;
    }

    private void SetControlValue(ClubLevel clubLevel, BallLevel ballLevel, bool isIncreasedStat = false)
    {
        var prevValue = ControlStatLabel.text;

        ControlStatLabel.text = (PlayerStats.GetCombineLevel(clubLevel.SnapControl, ballLevel.SnapControl) * 100).ToString();

        if (UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Control) > 0)
        {
            ControlStatLabel.text = string.Format("{0} + {1}", ControlStatLabel.text, UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Control) * 100);
        }

        ControlStatLabel.color = (isIncreasedStat && (prevValue != ControlStatLabel.text)) ? IncreasedStatColor : NormalStatColor;
    }

    /// <summary>
    /// Asks the shared top bar to refresh, for example so the currency shown follows a purchase.
    /// </summary>
    private void UpdateTopMenu()
    {
		Utilities.SetTopUIDirty();
    }

    /// <summary>
    /// Applies the same sprite and lock rules as Awake to every club icon. Here i is the display
    /// index and j the config index into the persistent levels.
    /// </summary>
    private void UpdateClubImages()
    {
        for (int i = 0; i < _visualClubs.Count; i++)
        {
            int j = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStatsIndex(_clubSets[i].Name);
            _visualClubs[i].Sprite.spriteName =
                _clubSets[i].ClubLevels[Mathf.Max(UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[j], 0)].Sprite;
            bool sprLocked = UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[j] < 0 && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned() < _clubSets[i].ClubLevels[0].MinStars;
            _visualClubs[i].LockedSprite.gameObject.SetActive(sprLocked);           
        }

        _clubsDirty = false;
    }

    private void UpdateBallImages()
    {
        for (int i = 0; i < _visualBalls.Count; i++)
        {
            int j = ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStatsIndex(_ballSets[i].Name);
            _visualBalls[i].Sprite.spriteName =
                _ballSets[i].BallLevels[Mathf.Max(UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[j], 0)].Sprite;
            bool sprLocked = UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[j] < 0 && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned() < _ballSets[i].BallLevels[0].MinStars;
            _visualBalls[i].LockedSprite.gameObject.SetActive(sprLocked);
        }

        _ballsDirty = false;
    }

    /// <summary>
    /// Empties every preview bar and stops its effect; UpdateStats and both popup result handlers
    /// call it.
    /// </summary>
    private void ClearUpgradeStats()
	{
		SnapBonusSlider.sliderValue = 0;
		SpinBonusSlider.sliderValue = 0;
        SidespinBonusSlider.sliderValue = 0;
		ControlBonusSlider.sliderValue = 0;
		RangeBonusSlider.sliderValue = 0;

		SnapBonusSliderFX.StopFX();
		SpinBonusSliderFX.StopFX();
        SidespinBonusSliderFX.StopFX();
		ControlBonusSliderFX.StopFX();
		RangeBonusSliderFX.StopFX();
	}

    /// <summary>
    /// Previews a purchase: the club side (buyClub true) or the ball side is replaced by its next
    /// level, while the other keeps its available level. The preview fills the bonus bars and
    /// highlights labels whose text changes.
    /// </summary>
    private void DisplayUpgradeStats(bool buyClub)
    {
        var clubLevel = _currentClub.GetAvailableClubLevel();
        var ballLevel = _currentBall.GetAvailableBallLevel();

        if (buyClub)
        {
            // Only reached from a buy flow that has confirmed there is a next level, because the
            // fully upgraded state disables the buy button.
            clubLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextClubLevel();

            int clubSetMaxRange = 400;
            int clubSetMinRange = 200;

            RangeBonusSlider.sliderValue = Math.Min((_driverClub.Length * PlayerStats.GetCombineLevel(clubLevel.RangeMultiplier, ballLevel.RangeMultiplier) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Range) - UnitConvertor .GetActualRange(clubSetMinRange)) / (UnitConvertor .GetActualRange(clubSetMaxRange)- UnitConvertor .GetActualRange(clubSetMinRange)), 1f);
            SetRangeValue(clubLevel, ballLevel, true);
            SetContactValue(clubLevel, true);
            SetSpinValue(clubLevel, ballLevel, true);
            SetSideSpinValue(clubLevel, ballLevel, true);
            SetControlValue(clubLevel, ballLevel, true);

            SnapBonusSlider.sliderValue = Math.Min(clubLevel.SnapDifficulty + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Contact), 1F);
            SpinBonusSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(clubLevel.Spin, ballLevel.Spin) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Spin), 1f);
            SidespinBonusSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(clubLevel.Sidespin, ballLevel.Sidespin) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.SideSpin), 1f);
            ControlBonusSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(clubLevel.SnapControl, ballLevel.SnapControl) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Control), 1f);
        }
        else
        {
            ballLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextBallLevel();

            int clubSetMaxRange = 400;
            int clubSetMinRange = 200;

            RangeBonusSlider.sliderValue = Math.Min((_driverClub.Length * PlayerStats.GetCombineLevel(clubLevel.RangeMultiplier, ballLevel.RangeMultiplier) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Range) - UnitConvertor .GetActualRange(clubSetMinRange)) / (UnitConvertor .GetActualRange(clubSetMaxRange)- UnitConvertor .GetActualRange(clubSetMinRange)), 1f);
            SetRangeValue(clubLevel, ballLevel, true);
            SetContactValue(clubLevel, true);
            SetSpinValue(clubLevel, ballLevel, true);
            SetSideSpinValue(clubLevel, ballLevel, true);
            SetControlValue(clubLevel, ballLevel, true);

            SnapBonusSlider.sliderValue = Math.Min(clubLevel.SnapDifficulty + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Contact), 1F);
            SpinBonusSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(clubLevel.Spin, ballLevel.Spin) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Spin), 1f);
            SidespinBonusSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(clubLevel.Sidespin, ballLevel.Sidespin) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.SideSpin), 1f);
            ControlBonusSlider.sliderValue = Math.Min(PlayerStats.GetCombineLevel(clubLevel.SnapControl, ballLevel.SnapControl) + UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Control), 1f);
        }

        // An effect plays only where the preview bar goes past the current bar, so stats the
        // upgrade does not raise stay still.
        if (SnapBonusSlider.sliderValue > SnapSlider.sliderValue)
		{
			SnapBonusSliderFX.SetPosition(SnapBonusSlider.sliderValue);
			SnapBonusSliderFX.PlayFX();
		}

		if (SpinBonusSlider.sliderValue > SpinSlider.sliderValue)
		{
			SpinBonusSliderFX.SetPosition(SpinBonusSlider.sliderValue);
			SpinBonusSliderFX.PlayFX();
		}

        if (SidespinBonusSlider.sliderValue > SidespinSlider.sliderValue)
        {
            SidespinBonusSliderFX.SetPosition(SidespinBonusSlider.sliderValue);
            SidespinBonusSliderFX.PlayFX();
        }

		if (ControlBonusSlider.sliderValue > ControlSlider.sliderValue)
		{
			ControlBonusSliderFX.SetPosition(ControlBonusSlider.sliderValue);
			ControlBonusSliderFX.PlayFX();
		}

		if (RangeBonusSlider.sliderValue > RangeSlider.sliderValue)
		{
			RangeBonusSliderFX.SetPosition(RangeBonusSlider.sliderValue);
			RangeBonusSliderFX.PlayFX();
		}
    }

    /// <summary>
    /// Blocks the buy handlers through the flag and turns off dragging on both panels, so the
    /// wheels cannot be scrolled while popups or animations run; missing panels are skipped.
    /// </summary>
    private void DisableInputs()
    {
        _ignoreInputs = true;

        if (BallsPanel != null)
        {
            BallsPanel.GetComponent<UIDraggablePanel>().enabled = false;
        }
        if (ClubsPanel != null)
        {
            ClubsPanel.GetComponent<UIDraggablePanel>().enabled = false;
        }
    }

    private void EnableInputs()
    {
        _ignoreInputs = false;

        if (BallsPanel != null)
        {
            BallsPanel.GetComponent<UIDraggablePanel>().enabled = true;
        }
        if (ClubsPanel != null)
        {
            ClubsPanel.GetComponent<UIDraggablePanel>().enabled = true;
        }
    }

    /// <summary>
    /// Handles the club buy button: returns if input is blocked, otherwise logs interest and opens
    /// the store popup or the confirm popup depending on funds.
    /// </summary>
    private void OnClubBuyUpgradeSelected()
    {
        if (_ignoreInputs)
            return;

        MenuSoundHelper.PlaySelectSFX();
        DisableInputs();

        ClubLevel nextClubLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextClubLevel();

        // Logs the level being bought, the stored level + 1, so an unowned club (-1) logs 0.
        UnityService<MarketingServices>.Instance.LogInterestInClub(_currentClub, GetIntLevelClub(_currentClub) + 1);

        // The wallet is checked in the next level's own currency type against its cost.
        if (UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(nextClubLevel.CurrencyType) < nextClubLevel.ClubCost)
        {
            UnityService<MarketingServices>.Instance.LogNotEnoughSCClub(string.Format("Club_{0}.{1}", ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStatsIndex(_currentClub.Name), GetIntLevelClub(_currentClub) + 1));
            DisplayStorePopup();
        }
        else
        {
            // The level before purchase is handed to the confirm popup along with the result
            // callback.
            int savePoint = UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel;
            // The preview stays on screen while the popup is open and is cleared in
            // OnClubBuyPopupResult.
            DisplayUpgradeStats(true);
            BackButton.isEnabled = false;
            ReadyButton.isEnabled = false;

            FadeWidget(_cachedBackButtonParentObject, BuyPopupTransitionTime, _fadeAlpha);
            FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, _fadeAlpha);

            MessagePopup.Instance.ShowGearUpBuyUpgradePopup(OnClubBuyPopupResult, true, savePoint);
        }
    }

    /// <summary>
    /// Ball counterpart of the club buy handler, with the same input guard, funds check and popup
    /// choice.
    /// </summary>
    private void OnBallBuyUpgradeSelected()
    {
        if (_ignoreInputs)
            return;

        MenuSoundHelper.PlaySelectSFX();
        DisableInputs();

        BallLevel nextBallLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextBallLevel();

        UnityService<MarketingServices>.Instance.LogInterestInBall(_currentBall, GetIntLevelBall(_currentBall) + 1);

        if (UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(nextBallLevel.CurrencyType) < nextBallLevel.BallCost)
        {
            UnityService<MarketingServices>.Instance.LogNotEnoughSCBall(string.Format("Ball_{0}.{1}", ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStatsIndex(_currentBall.Name), GetIntLevelBall(_currentBall) + 1));
            DisplayStorePopup();
        }
        else
        {
            int savePoint = UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel;
            DisplayUpgradeStats(false);
            BackButton.isEnabled = false;
            ReadyButton.isEnabled = false;

            FadeWidget(_cachedBackButtonParentObject, BuyPopupTransitionTime, _fadeAlpha);
            FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, _fadeAlpha);

            MessagePopup.Instance.ShowGearUpBuyUpgradePopup(OnBallBuyPopupResult, false, savePoint);
        }
    }

    /// <summary>
    /// Dims back and ready and asks the player whether to go to the store; the buttons are passed
    /// no first and yes second.
    /// </summary>
    private void DisplayStorePopup()
    {
        MessagePopup.OnButtonClickHandler callback = StorePopupCallback;

        BackButton.isEnabled = false;
        ReadyButton.isEnabled = false;

        FadeWidget(_cachedBackButtonParentObject, BuyPopupTransitionTime, _fadeAlpha);
        FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, _fadeAlpha);

        string popupTitle = Localization.instance.Get("id_not_enough_money_title");
        string popupMessage = Localization.instance.Get("id_not_enough_money_popupMsg");
        MessagePopup.Instance.Show(popupMessage, Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), callback, popupTitle);
    }

    /// <summary>
    /// Restores the button fades and marks the UI dirty, so the next refresh re-enables back and
    /// ready, then turns input back on.
    /// </summary>
    private void StorePopupCallback(int buttonIndex, string buttonText)
    {
        // Transition back to original position
        _UIDirty = true;

        FadeWidget(_cachedBackButtonParentObject, BuyPopupTransitionTime, 1.0f);
        FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, 1.0f);

        // Only button index 1 requests the screen transition; any other index just closes the
        // prompt.
        if (buttonIndex == 1)
        {
            UnityService<GameFlowService>.Instance.RequestTransition(0u, 15u, 0u, true);
        }

        EnableInputs();
    }

    /// <summary>
    /// Result of the club confirm popup: index 0 cancels and any other index buys. Either way the
    /// preview is cleared first, so the next refresh shows the real stats.
    /// </summary>
    public void OnClubBuyPopupResult(int buttonIndex, string buttonText)
    {
        _UIDirty = true;

        FadeWidget(_cachedBackButtonParentObject, BuyPopupTransitionTime, 1.0f);
        FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, 1.0f);

        ClearUpgradeStats();
        if (buttonIndex == 0)
        {
            UnityService<MarketingServices>.Instance.LogNotEnoughSCPopupNo();
            OnClubBuyCanceled();
        }
        else
        {
            UnityService<MarketingServices>.Instance.LogNotEnoughSCPopupYes();
            OnClubBuyConfirmed();
        }
    }

    /// <summary>
    /// The effect is chosen before UpgradeClub because it checks for level &lt; 0, which the
    /// increment would change; the index used is the club's display index.
    /// </summary>
    private void OnClubBuyConfirmed()
    {
        int index = GetIndexOfClub(_currentClub);
        if (index >= 0 && index < _visualClubs.Count)
        {
            if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel < 0)
            {
                _visualClubs[index].StartBuyFXDelay();
            }
            else
            {
                _visualClubs[index].StartUpgradeFXDelay();
            }
        }

        _UIDirty = true;
        // Logs the stored level before the increment + 2; for example, a stored level of 0 logs 2.
        UnityService<MarketingServices>.Instance.LogBuyClub(_currentClub, GetIntLevelClub(_currentClub) + 2, UnityService<TransientDataManager>.Instance.CurrentCourseId());
        UpgradeClub();
        EnableInputs();
    }

    private void OnClubBuyCanceled()
    {
        _UIDirty = true;
        EnableInputs();
    }

    /// <summary>
    /// Ball counterpart of OnClubBuyPopupResult, with the same index rule and preview clearing.
    /// </summary>
    public void OnBallBuyPopupResult(int buttonIndex, string buttonText)
    {
        _UIDirty = true;

        FadeWidget(_cachedBackButtonParentObject, BuyPopupTransitionTime, 1.0f);
        FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, 1.0f);

        ClearUpgradeStats();
        if (buttonIndex == 0)
        {
            UnityService<MarketingServices>.Instance.LogNotEnoughSCPopupNo();
            OnBallBuyCanceled();
        }
        else
        {
            UnityService<MarketingServices>.Instance.LogNotEnoughSCPopupYes();
            OnBallBuyConfirmed();
        }
    }

    private void OnBallBuyConfirmed()
    {
        int index = GetIndexOfBall(_currentBall);
        if (index >= 0 && index < _visualBalls.Count)
        {
            // As for clubs, buy versus upgrade is decided from the level before UpgradeBall
            // increments it.
            if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel < 0)
            {
                _visualBalls[index].StartBuyFXDelay();
            }
            else
            {
                _visualBalls[index].StartUpgradeFXDelay();
            }
        }

        _UIDirty = true;
        UnityService<MarketingServices>.Instance.LogBuyBall(_currentBall, GetIntLevelBall(_currentBall) + 2, UnityService<TransientDataManager>.Instance.CurrentCourseId());
        UpgradeBall();
        EnableInputs();
    }

    private void OnBallBuyCanceled()
    {
        _UIDirty = true;
        EnableInputs();
    }

    /// <summary>
    /// Reads the next level before incrementing, so the cost withdrawn and its currency belong to
    /// the level being bought.
    /// </summary>
    private void UpgradeClub()
    {
        ClubLevel nextClubLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextClubLevel();
        UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(nextClubLevel.CurrencyType, nextClubLevel.ClubCost, "Club Purchase");
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.IncrementCurrentClubLevel();

		// Checked after the increment: a first purchase (-1 to 0) earns nothing, each later
		// upgrade counts towards GearUp, and reaching the max level index also counts towards
		// ClubGearUp.
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel > 0)
		{
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.GearUp.ToString());
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel == ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStats(nextClubLevel.Name).GetMaxClubLevelIndex())
			{
				UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.ClubGearUp.ToString());
			}
		}

        // Makes Update refresh the icon sprites and the equipped level label on the next frame.
        _clubsDirty = true;
    }

    /// <summary>
    /// Ball counterpart of UpgradeClub, with the same withdraw, increment and achievement rules.
    /// </summary>
    private void UpgradeBall()
    {
        BallLevel nextBallLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextBallLevel();
        UnityService<PersistentManager>.Instance.ProfileWallet.Withdraw(nextBallLevel.CurrencyType, nextBallLevel.BallCost, "Ball Purchase");
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.IncrementCurrentBallLevel();

		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel > 0)
		{
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.GearUp.ToString());
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel == ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStats(nextBallLevel.Name).GetMaxBallLevelIndex())
			{
				UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.BallGearUp.ToString());
			}
		}
        _ballsDirty = true;
    }

    /// <summary>
    /// Goes back to the previous context, but only while the base menu's InputSelected is set.
    /// </summary>
    private void OnBackSelected()
    {
        if (InputSelected != null)
        {
            RequestBackTransition(UnityService<TransientDataManager>.Instance.PreviousContextID, true);
        }
    }

	/// <summary>
	/// Both wheels are checked, so one press can start both scroll animations. If either one moved,
	/// the level is not started and the player has to press Ready again.
	/// </summary>
	private void OnReadySelected()
	{
        bool tweeningInProgress = false;
        if(!IsBallPlayable(_currentBall))
        {
            CreatePlayBallSequence();
            tweeningInProgress = true;
        }

        if(!IsClubPlayable(_currentClub))
        {
            RollingLog("CreatePlayClubSequence");
            CreatePlayClubSequence();
            tweeningInProgress = true;
        }

        if (InputSelected != null && !tweeningInProgress)
        {
            bool isOk = true;
            // Checking the connection
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
            {
                isOk = UnityService<WWWManager>.Instance.CheckPopupConnection(false, false);
            }

            if (isOk)
            {
                StartOrDownloadLevel();
            }
        }
	}

    /// <summary>
    /// Logs the club and ball types, then starts at once for a built-in level or downloads first
    /// otherwise.
    /// </summary>
    private void StartOrDownloadLevel()
    {
        UnityService<MarketingServices>.Instance.LogClubUsed(_currentClub.Type);
        UnityService<MarketingServices>.Instance.LogBallUsed(_currentBall.Type);

        if (UnityService<LevelDownloader>.Instance.IsBuiltInLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo))
        {
            StartLevel();
        }
        else
        {
            // Removing before adding keeps a single subscription, so repeated Ready presses do not
            // start the level more than once.
            UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= OnDownloadCompleted;
            UnityService<LevelDownloader>.Instance.OnDownloadCompleted += OnDownloadCompleted;
            UnityService<LevelDownloader>.Instance.DownloadLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
        }
    }

    /// <summary>
    /// Success starts the level and failure or cancellation restores the screen; any other result
    /// is ignored.
    /// </summary>
    void OnDownloadCompleted(DownloadResult result)
    {
        if (result == DownloadResult.Succeeded)
        {
            StartLevel();
        }
        else if(result == DownloadResult.Failed || result == DownloadResult.Cancelled)
        {
            _UIDirty = true;
            FadeWidget(_cachedBackButtonParentObject, BuyPopupTransitionTime, 1.0f);
            FadeWidget(_cachedReadyButtonParentObject, BuyPopupTransitionTime, 1.0f);
            EnableInputs();

            // In versus, the in-progress match id is cleared, and the entry fee for the game type
            // is paid back only when the turn-based match has no id yet.
            if (UnityService<TransientDataManager>.Instance.IsVersusGame())
            {
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);

                if (string.IsNullOrEmpty(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id))
                {
                    //Return entry fee in case download was cancelled/failed
                    VersusGameData gData = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GameTypeId);
                    UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, gData.EntryFee, "Versus Betting - Download failed");
                }
            }
        }  
    }

    /// <summary>
    /// Input is disabled so the wheels cannot change the selection during the transition to
    /// loading.
    /// </summary>
    private void StartLevel()
	{
        DisableInputs();

        // Reseting this setting to make sure that no previous missions sets were not saved
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            // Clears the stored daily menu type before the transition in daily mode.
            UnityService<TransientDataManager>.Instance.PreviousDailyMenuType = DailyMainMenu.DailyMenuType.None;
        }
        
        RequestContextTransition(GameFlowContextGroup.ContextID.Loading, true);
	}

    /// <summary>
    /// The ball flag is checked first, so if both flags are set, only the ball button is handled in
    /// this call.
    /// </summary>
    private void FadeOutOptionalCallback()
    {
        if (_isBallFading)
        {
            BuyBallsButton.isEnabled = false;
            BuyBallsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_upgrade");
            _isBallFading = false;
        }
        else if (_isClubFading)
        {
            BuyClubsButton.isEnabled = false;
            BuyClubsButtonLabel.text = Localization.instance.Get("id_gearUpMenu_upgrade");
            _isClubFading = false;
        }
    }

    /// <summary>
    /// Fades every listed widget to the given alpha. When restoring to 1, only the buy buttons are
    /// faded back, and only when they are below max level, so other listed widgets keep their faded
    /// alpha.
    /// </summary>
    private void FadeOptionalWidgets(float time, float alpha)
    {
        foreach (GameObject go in FadeOptional)
        {
            if (alpha != 1)
            {
                FadeWidget(go, time, alpha);
            }
            else
            {
                if (go.name == BuyBallsButton.name)
                {
                    // If the ball is not at its highest level
                    if (_currentBall.BallLevels.IndexOf(_currentBall.GetEquippedBallLevel()) + 1 != _currentBall.BallLevels.Count)
                    {
                        FadeWidget(go, time, alpha);
                    }
                }
                else if (go.name == BuyClubsButton.name)
                {
                    if (_currentClub.ClubLevels.IndexOf(_currentClub.GetEquippedClubLevel()) + 1 != _currentClub.ClubLevels.Count)
                    {
                        FadeWidget(go, time, alpha);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The callback is attached to each child widget's tween, so it runs once per widget, and never
    /// if there are none.
    /// </summary>
    private void FadeWidgetWithCallback(GameObject go, float time, float alpha, TweenDelegate.TweenCallback callback)
    {
        var widgets = go.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget widget in widgets)
        {
            Tweener t = HOTween.To(widget, time, new TweenParms().Prop("alpha", alpha));
            t.ApplyCallback(CallbackType.OnComplete, callback);
        }
    }

    /// <summary>
    /// On a first visit (HasSeenGearUpMenu false), shows that the wheels move by pulling each one
    /// up by FtueWheelDisplacement and easing it back; input stays off until the ball wheel's
    /// release finishes.
    /// </summary>
    protected override void OnAnimTweenInFinished()
    {
        base.OnAnimTweenInFinished();
        if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGearUpMenu)
        {
            DisableInputs();

            var clubTargetPos = ShopClubGrid.transform.localPosition;
            // The pull is relative (true), so it offsets from wherever the grid is, and the
            // release returns to the absolute position captured just above.
            var clubPull = HOTween.To(ShopClubGrid.transform, FtueWheelPullTime, new TweenParms().Prop("localPosition", new Vector3(0f, FtueWheelDisplacement, 0f), true).Ease(FtueWheelPullEase));
            var clubRelease = HOTween.To(ShopClubGrid.transform, FtueWheelReleaseTime, new TweenParms().Prop("localPosition", clubTargetPos).Ease(FtueWheelReleaseEase));
            var clubSequence = new Sequence();
            clubSequence.Append(clubPull);
            clubSequence.Append(clubRelease);

            var ballTargetPos = ShopBallGrid.transform.localPosition;
            var ballPull = HOTween.To(ShopBallGrid.transform, FtueWheelPullTime, new TweenParms().Prop("localPosition", new Vector3(0f, FtueWheelDisplacement, 0f), true).Ease(FtueWheelPullEase));
            var ballRelease = HOTween.To(ShopBallGrid.transform, FtueWheelReleaseTime, new TweenParms().Prop("localPosition", ballTargetPos).Ease(FtueWheelReleaseEase).OnComplete(EnableInputs));
            var ballSequence = new Sequence();
            ballSequence.Append(ballPull);
            ballSequence.Append(ballRelease);

            clubSequence.Play();
            ballSequence.Play();

            // Recenter is called right after the sequences start.
            _cachedUICenterOnClub.Recenter();
            _cachedUICenterOnBall.Recenter();
        }
    }

    private void TranslatePopup(Transform popup, float time, Vector3 target, EaseType ease)
    {
        HOTween.To(popup, time, new TweenParms().Prop("localPosition", target).Ease(ease));
    }

    private void FadeWidgets(List<GameObject> widgets, float time, float alpha)
    {
        foreach (GameObject widget in widgets)
            FadeWidget(widget, time, alpha);
    }

    /// <summary>
    /// Tweens the alpha of every UIWidget on and under the object; a null object is ignored.
    /// </summary>
    private void FadeWidget(GameObject go, float time, float alpha)
    {
        if (go == null)
            return;

        var widgets = go.GetComponentsInChildren<UIWidget>();

        foreach (UIWidget widget in widgets)
        {
            HOTween.To(widget, time, new TweenParms().Prop("alpha", alpha));
        }
    }

    private void ScaleWidget(Transform widget, float time, float scale)
    {
        HOTween.To(widget, time, new TweenParms().Prop("localScale", new Vector3(scale, scale, 1f)));
    }

    /// <summary>
    /// Scores each display index by its distance from the current ball, giving unplayable balls the
    /// offset score, and returns the lowest. Ties go to the lower index: with current 3 and
    /// playable 1 and 5, both score 2, so index 1 is returned. Returns -1 when the current ball is
    /// not in the list.
    /// </summary>
    private int FindClosestAvailableBall()
    {
        List<int> balls = new List<int>();
        int currentIndex = GetIndexOfBall(_currentBall);

        if (currentIndex != -1)
        {
            int diff;

            for (int i = 0; i < _ballSets.Count; i++)
            {
                diff = Math.Abs(i - currentIndex);

                if (!IsBallPlayable(_ballSets[i]))
                {
                    diff = _offSetValueBalls;
                }

                balls.Add(diff);
            }

            //In case all items were unavailable
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && balls.Sum() == (_offSetValueBalls * balls.Count))
            {
                //find the restricted item and evaluate that
                int lockIndex = GetIndexOfBallType(UnityService<DailyManager>.Instance.CurrentDaily.Data.BallRestrictionItems[0]);
                balls[lockIndex] = 1; //reducing it toone to get min equal and return it
            }

            //Returning the index of one of the closest available balls 
            return balls.IndexOf(balls.Min());
        }
        return -1;
    }

    /// <summary>
    /// Club version of the same scoring, including the tie rule and the all-unplayable daily case.
    /// </summary>
    private int FindClosestAvailableClub()
    {
        RollingLog("Finding closest available Club");
        List<int> clubs = new List<int>();
        int currentClubIndex = GetIndexOfClub(_currentClub);
        
        if (currentClubIndex != -1)
        {
            int diff;
            for (int i = 0; i < _clubSets.Count; i++)
            {
                diff = Math.Abs(i - currentClubIndex);

                if (!IsClubPlayable(_clubSets[i]))
                {
                    diff = _offSetValueClubs;
                }
                RollingLog("Adding " + diff + " to index " + i);
                clubs.Add(diff);
            }
            
            //In case all items were unavailable
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily && clubs.Sum() == (_offSetValueClubs * clubs.Count))
            {
                //find the restricted item and evaluate that
                int lockIndex = GetIndexOfClubType(UnityService<DailyManager>.Instance.CurrentDaily.Data.ClubRestrictionItems[0]);
                clubs[lockIndex] = 1; //reducing it toone to get min equal and return it
            }
            
            //Returning the index of one of the closest available clubs 
            RollingLog("CurrentDataIndex : " + currentClubIndex + " ClosestAvailableIndex : " + clubs.IndexOf(clubs.Min()));
            return clubs.IndexOf(clubs.Min());
        }
        return -1;
    }

    /// <summary>
    /// Returns the stored level by config index, where -1 means not owned.
    /// </summary>
    private int GetIntLevelBall(BallStats target)
    {
        int idx = ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStatsIndex(target.Name);
        int level = UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[idx];
        if(level == -1)
        {
            return -1;
        }
        else
        {
            return level;
        }
    }
	
	private int GetIntLevelClub(ClubStats target)
	{
        int idx = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStatsIndex(target.Name);
        int level = UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[idx];
        if (level == -1)
        {
            RollingLog("ClubLevel is unavailable");
            return -1;
        }
        else
        {
            RollingLog("ClubLevel is fine : " + level);
            return level;
        }
	}

    /// <summary>
    /// A ball is playable when owned, and in daily mode it must also be allowed by the daily.
    /// </summary>
    private bool IsBallPlayable(BallStats target)
    {
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            return GetIntLevelBall(target) != -1 && UnityService<DailyManager>.Instance.IsBallAvailable(target) == true;
        }

        return GetIntLevelBall(target) != -1;
    }

    private bool IsClubPlayable(ClubStats target)
    {
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            return GetIntLevelClub(target) != -1 && UnityService<DailyManager>.Instance.IsClubSetAvailable(target) == true;
        }

        return GetIntLevelClub(target) != -1;
    }

    /// <summary>
    /// 0.75/(n+1): for n=3 that gives 0.1875 per item, so a 0.5625 s move; for n=0 the duration
    /// works out to 0.
    /// </summary>
    private float GetTimePerItem(int nbItems)
    {
        return timeToReachAvailableItem / (nbItems + 1);
    }

    /// <summary>
    /// Relative move of the whole grid: true moves it down by amount cells and false moves it up.
    /// For example, amount 2 with cellHeight 100 and true gives y −200.
    /// </summary>
    private Tweener MoveBalls(bool fromBottomToTop, float duration, int amount)
    {
        int currentVisualIndex = 1;
        if (!fromBottomToTop)
        {
            currentVisualIndex *= -1;
        }

        return HOTween.To(ShopBallGrid.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0, amount * -1 * ShopBallGrid.cellHeight * currentVisualIndex, 0), true));
    }

    private Tweener MoveClubs(bool fromBottomToTop, float duration, int amount)
    {
        int currentVisualIndex = 1;
        RollingLog("currentVisualIndex : " + currentVisualIndex + " duration : " + duration);
        if (!fromBottomToTop)
        {
            RollingLog("Inverting direction, going down");
            currentVisualIndex *= -1;
        }
        RollingLog("Movement amplitude (Y) : " + (-1 * ShopClubGrid.cellHeight * currentVisualIndex));
        return HOTween.To(ShopClubGrid.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0, amount * -1 * ShopClubGrid.cellHeight * currentVisualIndex, 0), true));
    }

    /// <summary>
    /// Finds by reference in the display-ordered list; returns -1 when the ball is absent.
    /// </summary>
    private int GetIndexOfBall(BallStats target)
    {
        if (_ballSets.Exists(c => c == target))
        {
            return _ballSets.FindIndex(c => c == target);
        }

        return -1;
    }

    private int GetIndexOfClub(ClubStats target)
    {
        if (_clubSets.Exists(c => c == target))
        {
            return _clubSets.FindIndex(c => c == target);
        }

        return -1;
    }

    /// <summary>
    /// Returns the display index of the first ball with that type, or -1 if there is none.
    /// </summary>
    private int GetIndexOfBallType(BallType target)
    {
        if (_ballSets.Exists(c => c.Type == target))
        {
            return _ballSets.FindIndex(c => c.Type == target);
        }

        return -1;
    }

    private int GetIndexOfClubType(ClubType target)
    {
        if (_clubSets.Exists(c => c.Type == target))
        {
            return _clubSets.FindIndex(c => c.Type == target);
        }

        return -1;
    }
    /// <summary>
    /// Scrolls the ball wheel to the closest playable ball and plays a wheel animation
    /// </summary>
    private void CreatePlayBallSequence()
    {
        // The current index is read before the search, so the move is measured from the ball shown
        // now.
        int indexOfCurrent = GetIndexOfBall(_currentBall);
        int indexOfClosestAvailableBall = FindClosestAvailableBall();
        if (indexOfClosestAvailableBall != -1)
        {
            int amount = Math.Abs(indexOfCurrent - indexOfClosestAvailableBall);
            // True when current ≥ target. For example, current 4 and target 1 give amount 3 and
            // true, so the grid moves down three cells in 0.5625 s.
            bool fromBottomToTop = indexOfCurrent - indexOfClosestAvailableBall >= 0 ? true : false;
            float duration = GetTimePerItem(amount) * amount;

            Sequence scSeq = new Sequence();
            TweenDelegate.TweenCallback changedBallCallback = new TweenDelegate.TweenCallback(ChangedBallCallback);
            // Move visual ball to proper position
            scSeq.Append(MoveBalls(fromBottomToTop, duration, amount));

            // Center ball based on currently equipped item
            scSeq.AppendCallback(changedBallCallback);
            
            // Move wheel up
            int visualMultiplier = 1;
            EaseType ease = EaseType.EaseOutBounce;
            if (fromBottomToTop)
            {
                visualMultiplier *= -1;
            }
            // Target = the grid position captured now, before any move, plus the same offset as
            // the move, so the bounce after the pull ends where the move ended: −300 in the
            // example above.
            float distance = amount * ShopBallGrid.cellHeight * visualMultiplier;
            Vector3 menuBallGridPos = ShopBallGrid.transform.localPosition;
            menuBallGridPos.y += distance;

            // Move wheel down
            var pull = HOTween.To(ShopBallGrid.transform, FtueWheelPullTime, new TweenParms().Prop("localPosition", new Vector3(0f, FtueWheelDisplacement, 0f), true));
            var release = HOTween.To(ShopBallGrid.transform, FtueWheelReleaseTime, new TweenParms().Prop("localPosition", menuBallGridPos).Ease(ease));
            scSeq.Append(pull);
            scSeq.Append(release);

            DisableInputs();
            scSeq.Play();
            EnableInputs(); // done
        }
    }

    /// <summary>
    /// Club version of the ball scroll; the only difference is that its pull uses half of
    /// FtueWheelDisplacement.
    /// </summary>
    private void CreatePlayClubSequence()
    {
        int indexOfCurrent = GetIndexOfClub(_currentClub);
        int indexOfClosestAvailableClub = FindClosestAvailableClub();
        RollingLog("Current Index : " + indexOfCurrent + " targetIndex : " + indexOfClosestAvailableClub);
        if (indexOfClosestAvailableClub != -1)
        {
            int amount = Math.Abs(indexOfCurrent - indexOfClosestAvailableClub);
            // Same direction rule as for balls: true when the current index is at or above the
            // target.
            bool fromBottomToTop = indexOfCurrent - indexOfClosestAvailableClub >= 0 ? true : false;
            float duration = GetTimePerItem(amount) * amount;
            RollingLog("nbItemToMove : " + amount + " fromBottomToTop : " + fromBottomToTop);

            Sequence scSeq = new Sequence();
            TweenDelegate.TweenCallback changedClubCallback = new TweenDelegate.TweenCallback(ChangedClubCallback);
            // Move visual club to proper position
            RollingLog("Adding one club-move animation to sequence");
            scSeq.Append(MoveClubs(fromBottomToTop, duration, amount));

            // Center club based on currently equipped item
            scSeq.AppendCallback(changedClubCallback);

            // Move wheel up
            int visualMultiplier = 1;
            EaseType ease = EaseType.EaseOutBounce;
            if (fromBottomToTop)
            {
                visualMultiplier *= -1;
            }
            // As for balls, the release target is the starting position plus the move's offset, so
            // the bounce ends on the target club.
            float distance = amount * ShopClubGrid.cellHeight * visualMultiplier;
            Vector3 menuBallGridPos = ShopClubGrid.transform.localPosition;
            menuBallGridPos.y += distance;

            // Move wheel down
            var pull = HOTween.To(ShopClubGrid.transform, FtueWheelPullTime, new TweenParms().Prop("localPosition", new Vector3(0f, FtueWheelDisplacement/2f, 0f), true));
            var release = HOTween.To(ShopClubGrid.transform, FtueWheelReleaseTime, new TweenParms().Prop("localPosition", menuBallGridPos).Ease(ease));
            scSeq.Append(pull);
            scSeq.Append(release);

            DisableInputs();
            scSeq.Play();
            EnableInputs(); // done
        }
    }
    
    /// <summary>
    /// Runs mid-sequence after the move: recentres, adopts the centred club as equipped the way
    /// Update does, and refreshes stats, icons and buttons directly instead of through the dirty
    /// flags.
    /// </summary>
    private void ChangedClubCallback()
    {
        if (_cachedUICenterOnClub != null)
		{
			_cachedUICenterOnClub.Recenter();
			ClubShopItem item = _cachedUICenterOnClub.centeredObject.GetComponent<ClubShopItem>();
			if(item != null)
			{
				_currentClub = item.Stats;
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedClubName(_currentClub.Name);
				EquippedClubNameLabel.text = _currentClub.LocalizeName;

                if (EquippedClubLevelLabel != null)
                {
                    EquippedClubLevelLabel.text = _currentClub.GetEquippedClubLevel().LocalizeName;
                }

                // Only the club notice is updated here; the reminder is left to the next dirty
                // refresh.
                if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
                {
                    bool csAvailable = UnityService<DailyManager>.Instance.IsClubSetAvailable(_currentClub);

                    DailyClubRestrictionNotice.SetActive(!csAvailable);
                }
                
				UpdateStats();
                UpdateClubImages();
                UpdateButtons();
			}
		}
    }

    /// <summary>
    /// Ball counterpart of ChangedClubCallback, with the same direct refresh.
    /// </summary>
    private void ChangedBallCallback()
    {
        if (_cachedUICenterOnBall != null)
		{
			_cachedUICenterOnBall.Recenter();
            BallShopItem item = _cachedUICenterOnBall.centeredObject.GetComponent<BallShopItem>();
			if(item != null)
			{
				_currentBall = item.Stats;
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedBallName(_currentBall.Name);
				EquippedBallNameLabel.text = _currentBall.LocalizeName;

                if (EquippedBallLevelLabel != null)
                {
                    EquippedBallLevelLabel.text = _currentBall.GetEquippedBallLevel().LocalizeName;
                }

                if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
                {
                    bool ballAvailable = UnityService<DailyManager>.Instance.IsBallAvailable(_currentBall);

                    DailyBallRestrictionNotice.SetActive(!ballAvailable);
                }

				UpdateStats();
                UpdateBallImages();
                UpdateButtons();
			}
		}
    }

    private void RollingLog(string text)
    {
        if(_rollingDebug)
            return;
    }

    #region IAP

    /// <summary>
    /// Opens the in-app purchase shop context.
    /// </summary>
    public void OnCurrencySelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop, true);
    }

    #endregion
}
