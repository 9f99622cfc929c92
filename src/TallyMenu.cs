/*
 * Runs the end-of-hole results screen. Awake reads the game mode from TransientDataManager and
 * shows one of three panels: daily tally, versus result, or the standard tally with three
 * objective rows. In the standard tally the star and coin labels start at the totals minus what
 * this hole earned, and Update then drives a loot animation that pops each newly earned objective
 * and counts the coins up. Button handlers lock input, record a NextDestination and ask
 * BonusJobsManager for its popups; when that sequence completes, ExitToNextDestination performs
 * the navigation. OnDestroy unsubscribes and resets or restarts in-game sounds.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class TallyMenu : BaseMenu
{
    /// <summary>
    /// Alpha for objective rows that are already done, either earned on an earlier play or just
    /// animated in FinishLootAnim.
    /// </summary>
    private const float kGreyOutAlpha = 0.5f;
    private const int kRewardsVIPOffset = 0;
    /// <summary>
    /// Stored by the button handlers and read by ExitToNextDestination once the bonus-jobs popup
    /// sequence completes.
    /// </summary>
    public enum NextDestination
    {
        BACK,
        CONTINUE,
        TRY_AGAIN,
        GOTO_MEDAL,
        COUNT
    }

    /// <summary>
    /// Per-objective arrays indexed by objective number 0 to 2; they are indexed directly, so each
    /// needs at least three entries, and FullStars[0] and Checkmarks[0] supply the base scales.
    /// </summary>
    public UISprite[] FullStars;
    public UISprite[] Checkmarks;
    public UISprite[] CoinIcons;

    public GameObject[] TotalStarsBurstAnims;
    public GameObject[] CoinAnims;

    public UILabel[] CoinLabels;
    public UILabel[] ObjectiveLabels;
    public float RankedMaxNamePixelWidth = 230;
    public UILabel HoleNumber;
    public UILabel Score;
    public UILabel HoleTotal;

    public UILabel CourseName;

    public UISprite ScoreBackground;

    public UILabel DailyTitle;
    public UILabel DailyPlayerScoreText;

    public GameObject StandardTally;
    public GameObject DailyTally;

    public EndOfHoleResultMenu EndOfHoleResult;

    public GameObject DailyNextButton;
    public GameObject DailyBackButton;


    public GameObject RestartButton;
    public UILabel DailyNextButtonText;


    public UILabel StarsLabel;
    public UILabel CurrencyLabel;

    public DailyRewardsTable DailyRewards;

    public GameObject VipMembershipButton;

    /// <summary>
    /// With the defaults the coin counter ticks every TallyCurrencyAnimTime / TallyCurrencyFrames =
    /// 1.5 / 15 = 0.1 s, and each objective waits LootAnimTime between its star pop and its coin
    /// count.
    /// </summary>
    public float PreAnimDelayTime = 1.0f;
    public float LootAnimTime = 1.5f;
    public float TallyCurrencyAnimTime = 1.5f;
    public float StarPopTime = 0.5f;
    public int TallyCurrencyFrames = 15;
    public EaseType LootAnimEaseType = EaseType.EaseInCubic;

    public CourseTextureSwitcher CourseTexture;

    public FacebookShareButton[] FbSharedButtons;

    /// <summary>
    /// Static, set true in Awake and false in OnDestroy, so any code can ask whether a tally screen
    /// is alive.
    /// </summary>
    public static bool InTallyScreen = false;

    /// <summary>
    /// Blocks repeat button presses; each handler clears it, and it is set again only when the
    /// daily connection check or the level download fails.
    /// </summary>
    private bool _enableInput = true;

    /// <summary>
    /// Queue of objectives earned on this play; the head item is animated, then removed in
    /// FinishLootAnim.
    /// </summary>
    private List<LootItem> _lootItems = new List<LootItem>();

    private float _lootAnimTimer = 0;
    private LootAnimState _currentLootAnimState = LootAnimState.None;
    /// <summary>
    /// Values currently shown in the labels; during the animation they lag behind the real profile
    /// totals.
    /// </summary>
    private int _displayedCurrency = 0;
    private int _displayedStars = 0;
    private Vector3 _originalStarScale;
    private Vector3 _originalCheckmarkScale;

    /// <summary>
    /// Coin total the counter moves toward; each finished loot item raises it by that objective's
    /// reward.
    /// </summary>
    private int _targetCurrency;
    private int _currencyAnimationFrameCounter = 0;
    private float _currencyAnimationFrameTimer = 0;

    /// <summary>
    /// Read in OnDestroy to choose RestartInGameSounds over ResetInGameSounds; set by Try Again and
    /// by the versus restart event.
    /// </summary>
    private bool _flagForRestart = false;

    /// <summary>
    /// DailyRewards' local position taken in Awake; OnVipPurchased moves the table back to it.
    /// </summary>
    private Vector3 _rewardsPositionWithVIP;
    
    private NextDestination _nextDestination;

    private void Awake()
    {
        // Removed again in OnDisable, so a purchase made while the menu is disabled is not handled
        // here.
        PurchaseCatalog.Instance.OnVipPurchased += OnVipPurchased;
        _enableInput = true;

        var pos = DailyRewards.gameObject.transform.localPosition;
        _rewardsPositionWithVIP = new Vector3(pos.x, pos.y, pos.z);
        
		// Level completion is logged when this play unlocked at least one objective, or on any
		// daily or versus hole.
		if(UnityService<TransientDataManager>.Instance.NumberOfObjectivesUnlockedThisTime > 0 ||
		   UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily || 
		   UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus) {
			UnityService<MarketingServices>.Instance.LogLevelCompleted(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
		}

        UnityService<MarketingServices>.Instance.LogVisitMenu("Tally");

       
        // Share button 0 serves single-player and button 1 serves daily.
        if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer)
        {
            FbSharedButtons[0].ActivateSharedButtonOnTallyForCareerOrDaily();
        }
        else if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            FbSharedButtons[1].ActivateSharedButtonOnTallyForCareerOrDaily();
        }

        // Counts a single-player game only outside Versus, Daily and Replay modes.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Versus &&
            UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Daily &&
            UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Replay)
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterSinglePlayerGamePlayed();
            FacebookShareButton.EndOfHole = true;
        }

		ManagerSingleton<HUDController>.Instance.gameObject.SetActive(false);

        // Computed before the panels are set up, because the standard tally subtracts it from the
        // wallet below.
        int earnedCurrency = GetEarnedCurrencyThisLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);

        // Base scales for the pop tweens: the star shrinks to zero from this scale and the
        // checkmark grows from zero back to its own.
        _originalStarScale = FullStars[0].cachedTransform.localScale;
        _originalCheckmarkScale = Checkmarks[0].cachedTransform.localScale;

        InTallyScreen = true;

        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            DailyRewards.Init();
            VipMembershipButton.SetActive(!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);
            StandardTally.SetActive(false);
            DailyTally.SetActive(true);
            EndOfHoleResult.gameObject.SetActive(false);

            UpdateDailyInfos(UnityService<TransientDataManager>.Instance.CurrentLevelInfo, UnityService<DailyManager>.Instance.CurrentDaily);
            StarsLabel.text = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned().AddCommaBetweenThousand();
            CurrencyLabel.text = UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency).AddCommaBetweenThousand();
            FacebookShareButton.EndOfHole = true;
        }
        else if (UnityService<TransientDataManager>.Instance.IsVersusGame())
        {
            StandardTally.SetActive(false);
            DailyTally.SetActive(false);
            EndOfHoleResult.gameObject.SetActive(true);
            EndOfHoleResult.OnRestartHole += OnRestartHoleForVersus;
        }
        else
        {
            DailyTally.SetActive(false);
            StandardTally.SetActive(true);
            EndOfHoleResult.gameObject.SetActive(false);

            UpdateInfos(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
            InitializeObjectiveInfo(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
            // The wallet already holds this hole's coins, so the label starts at the old total;
            // e.g. wallet 1,200 with objectives worth 50 and 100 earned starts at 1,050.
            _displayedCurrency = UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency) - earnedCurrency;

            // Must follow the currency line above, since it copies _displayedCurrency into
            // _targetCurrency, and precede the star count, which subtracts the number of queued
            // items.
            InitializeLootAnim(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);

            // One star per objective earned this play, restored one by one as each item animates.
            _displayedStars = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned() - _lootItems.Count;
            StarsLabel.text = _displayedStars.AddCommaBetweenThousand();
            CurrencyLabel.text = _displayedCurrency.AddCommaBetweenThousand();

        }

        // Records in TransientDataManager that the final daily hole was finished after the week
        // had ended.
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily
            && UnityService<DailyManager>.Instance.CurrentDaily.IsLastLevelPlayed()
            && UnityService<DailyManager>.Instance.IsWeekOver())
        {
            UnityService<TransientDataManager>.Instance.LastDailyCompletedDuringWeekIsOver = true;
        }

        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily ||
            UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer)
        {
            // ExitToNextDestination is reached only from this event, so in these modes button
            // presses navigate once the bonus-jobs popups are done.
            UnityService<BonusJobsManager>.Instance.OnPopupSequenceCompleted += OnPopupSequenceCompleted;
            UnityService<BonusJobsManager>.Instance.CheckEndOfGameResult();
        }

        CourseTexture.SetCourseTexture("GUI/Texture/ScreenCourseBig_", UnityService<TransientDataManager>.Instance.CurrentCourseIndex, false, true, true);

        // Execute tutorial
        if (NFtueManager.Instance.InFtue && !NFtueManager.Instance.IsCurrentTutorialActionGroupIsDailyCompleted())
        {
            NFtueManager.Instance.ExecuteTutorial();
        }
    }

    protected override void Update()
    {
        base.Update();

        // Loot animation and coin counter advance after the base menu's per-frame work.
        ProcessLootAnim();
    }

    private void OnDestroy()
    {
        // Covers a screen destroyed while a daily download is pending; removing a handler that was
        // never added is a no-op in C#.
        UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= OnDownloadCompleted;
        UnityService<ScoreManager>.Instance.ResetCurrentLevelScore();
        CourseTexture = null;

        InTallyScreen = false;

        if (FullStars != null)
        {
            for (int i = 0; i < FullStars.Length; i++)
            {
                FullStars[i] = null;
            }
        }

        if (Checkmarks != null)
        {
            for (int i = 0; i < Checkmarks.Length; i++)
            {
                Checkmarks[i] = null;
            }
        }

        if (CoinIcons != null)
        {
            for (int i = 0; i < CoinIcons.Length; i++)
            {
                CoinIcons[i] = null;
            }
        }

        if (TotalStarsBurstAnims != null)
        {
            for (int i = 0; i < TotalStarsBurstAnims.Length; i++)
            {
                TotalStarsBurstAnims[i] = null;
            }
        }

        if (CoinAnims != null)
        {
            for (int i = 0; i < CoinAnims.Length; i++)
            {
                CoinAnims[i] = null;
            }
        }
        
        ScoreBackground = null;
        StandardTally = null;
        DailyTally = null;
        
        // Subscribed only in versus mode; the removal is harmless in other modes.
        EndOfHoleResult.OnRestartHole -= OnRestartHoleForVersus;
        EndOfHoleResult = null;

        DailyNextButton = null;
        DailyBackButton = null;
        CourseTexture = null;

        // A restart chosen on this screen keeps the in-game sounds going for the replay; any other
        // exit resets them.
        if (_flagForRestart)
        {
            InGameSound.Instance.RestartInGameSounds();
        }
        else
        {
            InGameSound.Instance.ResetInGameSounds();
        }

        UnityService<BonusJobsManager>.Instance.OnPopupSequenceCompleted -= OnPopupSequenceCompleted;
    }

    private void OnPopupSequenceCompleted()
    {
        ExitToNextDestination();
    }
    
    private void ExitToNextDestination()
    {
        // Runs the navigation recorded by the last button handler.
        switch (_nextDestination)
        {
            case NextDestination.BACK:
                GoToBack();
                break;
            case NextDestination.CONTINUE:
                GoToContinue();
                break;
            case NextDestination.TRY_AGAIN:
                GoToTryAgain();
                break;
        }
    }

    private void GoToBack()
    {
        UnityService<GameFlowService>.Instance.ClearNavigationStack(GameFlowContextGroup.kContextGroupID);
        RequestContextTransition(GameFlowContextGroup.ContextID.Main);
    }

    private void GoToContinue()
    {
        // Navigates only while the base menu reports a selected input.
        if (this.InputSelected == null) return;
        switch (UnityService<TransientDataManager>.Instance.CurrentGameMode)
        {
            case TransientDataManager.GameMode.SinglePlayer:
                UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole = true;
                UnityService<GameFlowService>.Instance.ClearNavigationStack(GameFlowContextGroup.kContextGroupID);
                RequestContextTransition(GameFlowContextGroup.ContextID.Map);
                break;
            case TransientDataManager.GameMode.Daily:
                // After the last daily hole, Continue returns to the main screen.
                if (UnityService<DailyManager>.Instance.CurrentDaily.IsLastLevelPlayed())
                {
                    GoToBack();
                }
                else
                {
                    // The next daily hole loads only when the connection check returns true.
                    // Downloaded holes load when the download reports success. When the check or
                    // the download fails, the buttons take input again so Continue can be retried.
                    var popupIsShown = UnityService<WWWManager>.Instance.CheckPopupConnection();
                    if (popupIsShown)
                    {
                        // The same next-level number is read again in LoadNextDailyLevel, so both
                        // calls target the same hole.
                        var nextLevelNumber = UnityService<DailyManager>.Instance.GetNextLevelToPlay();
                        var nextLevel = GameProgressionConfigReader.Instance.GetLevelInfoByLevelNumber(nextLevelNumber);
                        if (UnityService<LevelDownloader>.Instance.IsBuiltInLevel(nextLevel))
                        {
                            LoadNextDailyLevel();
                        }
                        else
                        {
                            // Handler is added per download and removed when the download ends
                            // (or in OnDestroy).
                            UnityService<LevelDownloader>.Instance.OnDownloadCompleted += OnDownloadCompleted;
                            UnityService<LevelDownloader>.Instance.DownloadLevel(nextLevel);
                        }
                    }
                    else
                    {
                        _enableInput = true;
                    }
                }
                break;
            case TransientDataManager.GameMode.Versus:
                UnityService<GameFlowService>.Instance.ClearNavigationStack(GameFlowContextGroup.kContextGroupID);
                RequestContextTransition(GameFlowContextGroup.ContextID.Main);
                break;
            default:
                RequestContextTransition(GameFlowContextGroup.ContextID.Loading);
                break;
        }
    }
    
    private void GoToTryAgain()
    {
        _flagForRestart = true;
        UnityService<TransientDataManager>.Instance.CurrentRestartMode = TransientDataManager.RestartMode.Tally;
        UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.Loading, 0);
    }

    /// <summary>
    /// All four button handlers share this pattern: lock input, store the destination, then ask
    /// BonusJobsManager for its popups; navigation waits for OnPopupSequenceCompleted.
    /// </summary>
    private void OnBackSelected()
    {
        if (_enableInput && InputAvailable)
        {
            _enableInput = false;
            _nextDestination = NextDestination.BACK;
            UnityService<BonusJobsManager>.Instance.CheckForBonusJobsPopupGameResult();
        }
    }

    private void OnContinueSelected()
    {
        if (_enableInput && InputAvailable)
        {
            _enableInput = false;
            _nextDestination = NextDestination.CONTINUE;
            UnityService<BonusJobsManager>.Instance.CheckForBonusJobsPopupGameResult();
        }
    }

    private void OnTryAgainSelected()
    {
        if (_enableInput && InputAvailable)
        {
            _enableInput = false;
            _nextDestination = NextDestination.TRY_AGAIN;
            UnityService<BonusJobsManager>.Instance.CheckForBonusJobsPopupGameResult();
        }
    }
    
    private void OnContinueToMedalSelected()
    {
        if (_enableInput && InputAvailable)
        {
            _enableInput = false;
            _nextDestination = NextDestination.GOTO_MEDAL;
            UnityService<BonusJobsManager>.Instance.CheckForBonusJobsPopupGameResult();
        }
    }
    
    private void OnDownloadCompleted(DownloadResult result)
    {
        // Unsubscribes first so each download produces one call and a later download does not
        // reach a stale handler.
        UnityService<LevelDownloader>.Instance.OnDownloadCompleted -= OnDownloadCompleted;
        if (result == DownloadResult.Succeeded)
        {
            LoadNextDailyLevel();
        }
        else
        {
            _enableInput = true;
        }
    }

    private void LoadNextDailyLevel()
    {
        var nextLevel = UnityService<DailyManager>.Instance.GetNextLevelToPlay();
        // Sets the level, forces Daily mode and resets wind before the loading context starts the
        // hole.
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo = GameProgressionConfigReader.Instance.GetLevelInfoByLevelNumber(nextLevel);
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Daily;
        UnityService<TransientDataManager>.Instance.CurrentLevelInfo.ResetWind();
        RequestContextTransition(GameFlowContextGroup.ContextID.Loading);
    }

    private void OnScoreCardSelected()
    {
        if (this.InputSelected != null) RequestContextTransition(GameFlowContextGroup.ContextID.Clubhouse);
    }

    /// <summary>
    /// Fills the standard tally header; a null level leaves every label unchanged.
    /// </summary>
    private void UpdateInfos(LevelInfo levelInfo)
    {
        if (levelInfo == null) return;

        int displayIndex = levelInfo.GetDisplayIndexForCurrentHole();

        HoleNumber.text = displayIndex.ToString();

        if (CourseName != null)
        {
            CourseName.text = Localization.instance.Get(levelInfo.CourseName);
        }

        Score.text = UnityService<ScoreManager>.Instance.GetFinalScoreDescription();

        // A final score above 4 (as int) shows the lose background; 4 or below shows the win one.
        if ((int)UnityService<ScoreManager>.Instance.FinalScoreForLevel > 4)
        {
            ScoreBackground.spriteName = "Content_Slot_Lose";
        }
        else
        {
            ScoreBackground.spriteName = "Content_Slot_Win";
        }

        HoleTotal.text = string.Format(Localization.instance.Get("id_tallyMenu_holeTotal"), UnityService<ScoreManager>.Instance.PointsForLevel.AddCommaBetweenThousand());
    }

    /// <summary>
    /// Fills the three objective rows, then walks the stored per-level flags: an objective stored
    /// as earned but not earned this play shows a greyed checkmark with no coins, any other shows
    /// its star. Example: stored [true, true, false] with this play [false, true, false] greys row
    /// 0 and shows stars on rows 1 and 2.
    /// </summary>
    private void InitializeObjectiveInfo(LevelInfo levelInfo)
    {
        for (int i = 0; i < 3; ++i)
        {
            ObjectiveLabels[i].text = levelInfo.ObjectivesForCurrentHole()[i].Description;
            CoinLabels[i].text = levelInfo.ObjectivesForCurrentHole()[i].CurrencyAmount.AddCommaBetweenThousand();
        }

        //initialize the metals to the correct state (checked off already,etc)
        for (int i = 0; i < UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(levelInfo.LevelNumber).Count; ++i)
        {
            if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(levelInfo.LevelNumber)[i] == true &&
                UnityService<TransientDataManager>.Instance.EarnedObjectivesThisLevel[i] == false)
            {
                CoinLabels[i].gameObject.SetActive(false);
                CoinIcons[i].gameObject.SetActive(false);
                Checkmarks[i].gameObject.SetActive(true);
                FullStars[i].gameObject.SetActive(false);
                ObjectiveLabels[i].alpha = kGreyOutAlpha;
                Checkmarks[i].alpha = kGreyOutAlpha;
            }
            else
            {
                Checkmarks[i].gameObject.SetActive(false);
                FullStars[i].gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Queues one item per objective earned this play, in objective order; with none, the state
    /// stays None and nothing animates.
    /// </summary>
    private void InitializeLootAnim(LevelInfo levelInfo)
    {
        _currentLootAnimState = LootAnimState.None;

        // State is already None here, so a null level leaves no animation pending.
        if (levelInfo == null) return;

        _targetCurrency = _displayedCurrency;

        for (int i=0; i<3; ++i)
        {
            if (UnityService<TransientDataManager>.Instance.EarnedObjectivesThisLevel[i] == true)
            {
                var lootItem = new LootItem();
                lootItem.objectiveNum = i;
                lootItem.currencyAmount = levelInfo.ObjectivesForCurrentHole()[i].CurrencyAmount;
                _lootItems.Add(lootItem);
            }
        }

        if (_lootItems.Count > 0)
        {
            _currentLootAnimState = LootAnimState.PreAnimDelay;
            _lootAnimTimer = PreAnimDelayTime;
        }
    }

    /// <summary>
    /// PreAnimDelay waits PreAnimDelayTime before the first item; AnimateLootItem waits
    /// LootAnimTime, then FinishLootAnim either starts the next item or ends in None. The coin
    /// counter below runs independently of this state.
    /// </summary>
    private void ProcessLootAnim()
    {
        switch (_currentLootAnimState)
        {
            case LootAnimState.PreAnimDelay:
                _lootAnimTimer -= Time.deltaTime;
                if (_lootAnimTimer < 0)
                {
                    StartNextLootAnim();
                }
                break;
            case LootAnimState.AnimateLootItem:
                _lootAnimTimer -= Time.deltaTime;
                if (_lootAnimTimer < 0)
                {
                    FinishLootAnim();
                }
                break;
        }

        // Each tick adds the remaining gap divided by the ticks left, and the last tick sets the
        // target exactly. Example: 1,050 to 1,100 over 15 frames: the first tick leaves 14, adds
        // 50 / 14 = 3 (integer division) and shows 1,053.
        if(_currencyAnimationFrameCounter > 0)
        {
            _currencyAnimationFrameTimer -= Time.deltaTime;
            if(_currencyAnimationFrameTimer < 0)
            {
                _currencyAnimationFrameCounter -= 1;
                if(_currencyAnimationFrameCounter == 0)
                {
                    _displayedCurrency = _targetCurrency;
                }
                else
                {
                    _displayedCurrency += (_targetCurrency - _displayedCurrency) / _currencyAnimationFrameCounter;
                    _currencyAnimationFrameTimer = TallyCurrencyAnimTime / TallyCurrencyFrames;
                }
                CurrencyLabel.text = _displayedCurrency.AddCommaBetweenThousand();

                // A coin sound plays on every counter tick, so up to TallyCurrencyFrames per
                // reward.
                MenuSoundHelper.PlayEarnCoinSFX();
            }
        }
    }

    /// <summary>
    /// Animates the head item without removing it; FinishLootAnim later reads and removes the same
    /// item.
    /// </summary>
    private void StartNextLootAnim()
    {
        var lootItem = _lootItems[0];
        int objectiveNum = lootItem.objectiveNum;

        _displayedStars++;
        StarsLabel.text = _displayedStars.AddCommaBetweenThousand();

        TotalStarsBurstAnims[objectiveNum].SetActive(true);
        FullStars[objectiveNum].cachedTransform.localScale = _originalStarScale;
        Checkmarks[objectiveNum].cachedTransform.localScale = Vector3.zero;
        Checkmarks[objectiveNum].gameObject.SetActive(true);
        var particleSystem = FullStars[objectiveNum].gameObject.GetComponent<ParticleSystem>();
        // Unity's null check on the component: stars without a particle system just skip the
        // effect.
        if (particleSystem)
        {
            particleSystem.gameObject.SetActive(true);
        }

        _currentLootAnimState = LootAnimState.AnimateLootItem;
        CoinAnims[objectiveNum].SetActive(true);
        _lootAnimTimer = LootAnimTime;

        MenuSoundHelper.PlayCoinEffectSFX();

        var starPopTweenParams = new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutElastic);
        HOTween.To(FullStars[objectiveNum].cachedTransform, StarPopTime, starPopTweenParams);
        var checkPopTweenParams = new TweenParms().Prop("localScale", _originalCheckmarkScale).Ease(EaseType.EaseOutElastic);
        HOTween.To(Checkmarks[objectiveNum].cachedTransform, StarPopTime, checkPopTweenParams);

    }

    /// <summary>
    /// A reward that ends while the counter is still running restarts it at TallyCurrencyFrames
    /// from the current shown value toward the raised target.
    /// </summary>
    private void FinishLootAnim()
    {
        var lootItem = _lootItems[0];
        int objectiveNum = lootItem.objectiveNum;

        _targetCurrency += lootItem.currencyAmount;
        _currencyAnimationFrameTimer = 0;
        _currencyAnimationFrameCounter = TallyCurrencyFrames;

        HOTween.To(CoinIcons[objectiveNum], 0.5f, new TweenParms().Prop("alpha", 0f));
        HOTween.To(CoinLabels[objectiveNum], 0.5f, new TweenParms().Prop("alpha", 0f));
        HOTween.To(ObjectiveLabels[objectiveNum], 0.5f, new TweenParms().Prop("alpha", kGreyOutAlpha));
        HOTween.To(Checkmarks[objectiveNum], 0.5f, new TweenParms().Prop("alpha", kGreyOutAlpha));

        _lootItems.RemoveAt(0);

        // Later items start immediately, without the pre-animation delay.
        if (_lootItems.Count > 0)
        {
            StartNextLootAnim();
        }
        else
        {
            _currentLootAnimState = LootAnimState.None;
        }
    }

    // Recalculates the currency added this level from the objectives earned this time.
    private int GetEarnedCurrencyThisLevel(LevelInfo levelInfo)
    {
        int earnedCurrency = 0;
        // Uses the same three flags InitializeLootAnim reads, so this sum equals the rewards of
        // all queued items.
        for (int i = 0; i < 3; ++i)
        {
            if (UnityService<TransientDataManager>.Instance.EarnedObjectivesThisLevel[i] == true)
            {
                earnedCurrency += levelInfo.ObjectivesForCurrentHole()[i].CurrencyAmount;
            }
        }
        return earnedCurrency;
    }

    /// <summary>
    /// The score is relative to par, e.g. 5 shots on par 4 gives +1; the result is also stored as
    /// whether this beat the previous daily high score.
    /// </summary>
    private void UpdateDailyInfos(LevelInfo levelInfo, WWWPlayer.Daily currentDaily)
    {
        var levelScore = UnityService<ScoreManager>.Instance.CurrentLevelScores.Shots - levelInfo.Par;
        var levelPoint = UnityService<ScoreManager>.Instance.CurrentLevelScores.Points;
        var hasNewHighscore = currentDaily.SetCurrentHoleInfoHasCompleted(levelScore, levelPoint, UnityService<ScoreManager>.Instance.CurrentLevelScores.Shots);
        UnityService<TransientDataManager>.Instance.BeatPreviousDailyHighscore = hasNewHighscore;

        // Zero scale hides the restart button on the daily panel.
        RestartButton.transform.localScale = Vector3.zero;

        UnityService<DailyManager>.Instance.SaveDaily();
        if (UnityService<DailyManager>.Instance.IsWeekOver())
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_daily_expired_description"),
                Localization.instance.Get("id_common_ok"), null, Localization.instance.Get("id_daily_expired_title"));
        }
        // On the last hole Next reads back in both states; only a completed daily pays rewards
        // and, while the week is still open, posts to the leaderboard.
        if (currentDaily.IsLastLevelPlayed())
        {
            if (currentDaily.CurrentState == WWWPlayer.Daily.State.Completed)
            {
                // The score's rewards not paid yet (and the daily achievements).
                currentDaily.ProcessDailyRewards();
                if (!UnityService<DailyManager>.Instance.IsWeekOver())
                {
                    UnityService<DailyManager>.Instance.PostToLeaderboard(currentDaily.BestPlayerScore, currentDaily.BestPlayerPoint, currentDaily.Leaderboard.Id);
                }
                DailyNextButtonText.text = Localization.instance.Get("id_daily_back");
            }
            else
            {
                DailyNextButtonText.text = Localization.instance.Get("id_daily_back");
            }
            // Centres the Next button, moves Back far off screen and disables it, leaving one
            // exit.
            DailyNextButton.transform.position = new Vector3(0, -200, 0);
            DailyNextButton.transform.localPosition = new Vector3(0, -200, 0);
            DailyBackButton.transform.position = new Vector3(-10000, -200, 0);
            DailyBackButton.transform.localPosition = new Vector3(-10000, -200, 0);
            DailyBackButton.SetActive(false);
        }
        else
        {
            DailyNextButtonText.text = Localization.instance.Get("id_daily_nextHole");
        }

        DisplayScore(currentDaily.CurrentPlayerScore, DailyPlayerScoreText, Localization.instance.Get("id_daily_your_current_score"));
        DailyTitle.text = Localization.instance.Get("id_daily_title") + " " + currentDaily.GetLevelPlayedCount() + "/" + currentDaily.Data.NumberOfHoles;
        UnityService<MarketingServices>.Instance.LogDailySubPartCompleted(currentDaily.GetLevelPlayedCount());
    }

    /// <summary>
    /// Only positive scores get an explicit plus: 3 gives "msg +3", -2 gives "msg -2", 0 gives "msg
    /// 0".
    /// </summary>
    public void DisplayScore(int score, UILabel target, string msg)
    {
        if (score > 0)
        {
            target.text = msg + " +" + score;
        }
        else
        {
            target.text = msg + " " + score;
        }
    }

    private void OpenVIPMembershipPopUp()
    {
        MessagePopup.Instance.RequestVipMembershipPopup();
    }

    private void OnDisable()
    {
        PurchaseCatalog.Instance.OnVipPurchased -= OnVipPurchased;
    }

    /// <summary>
    /// Acts only if the membership is now active: reloads the rewards table, moves it to the stored
    /// position and hides the VIP button.
    /// </summary>
    private void OnVipPurchased()
    {
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
        {
            DailyRewards.Init();

            DailyRewards.gameObject.transform.localPosition = _rewardsPositionWithVIP;

            VipMembershipButton.SetActive(false);
        }        
    }

    #region For Versus
    /// <summary>
    /// Only marks the restart so OnDestroy restarts the in-game sounds; this screen does no
    /// navigation here.
    /// </summary>
    private void OnRestartHoleForVersus()
    {
        _flagForRestart = true;
    }

    #endregion
    /// <summary>
    /// One queued objective: its index into the per-objective arrays and its coin reward.
    /// </summary>
    public class LootItem
    {
        public int objectiveNum;
        public int currencyAmount;
    }

    /// <summary>
    /// None means idle; the other two states are stepped by ProcessLootAnim each frame.
    /// </summary>
    public enum LootAnimState
    {
        None,
        PreAnimDelay,
        AnimateLootItem,
    }
}
