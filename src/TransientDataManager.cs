/*
 * Holds state shared across the game session: the current level, course and game mode, versus
 * settings, loading text, and assorted flags and ids, mostly as plain get/set properties with no
 * checks. SetupLevel fills the course and level fields from a LevelInfo and the game progression
 * config. Restart clears the objectives earned on the current level, and the game mode helpers
 * combine CurrentGameMode with CurrentVersusMode. ScoreManager reads CurrentGameMode to pick where
 * scores go and CurrentLevelInfo for par.
 */
using UnityEngine;

public class TransientDataManager : UnityService<TransientDataManager>
{
    /// <summary>
    /// The helpers below count Replay as a versus game, and ScoreManager keeps Daily scores apart
    /// from all other modes.
    /// </summary>
    public enum GameMode
    {
        SinglePlayer,
        Daily,
        Versus,
        Replay,
    }

    public enum RestartMode
    {
        None,
        Tally,
        Replay,
    }

    /// <summary>
    /// IsFriendlyGame and IsRankedGame consult this only together with Versus or Replay mode.
    /// </summary>
    public enum VersusMode
    {
        Friendly,
        Ranked,
    }

    private string _selectedCourseName;
    /// <summary>
    /// While this is null, CurrentCourseId returns an empty string and ScoreManager's
    /// CurrentFromPar returns 0.
    /// </summary>
    private LevelInfo _currentLevelInfo;
    private int _previousBestOnCurrentLevel = 0;
    private int _currentGameTypeId = 0;
    /// <summary>
    /// Starts as SinglePlayer, so ScoreManager uses its course array until another mode is set.
    /// </summary>
    private GameMode _currentGameMode = GameMode.SinglePlayer;
    private GameFlowContextGroup.ContextID _previousContextID;
    private ScoreBonusData _scoreBonusData;
    private CourseInfo _currentCourseInfo = null;
    private int _currentCourseIndex = 0;
    private int _numberOfObjectivesUnlockedThisTime = 0;
    private bool _objectivesUnlockedThisTimeShown = false;
    private string _playerIdToChallenge;
    private int _replayedLevelNumber = -1;
    private LevelReplay _currentLevelReplay = null;
    private bool _returnToVersusGameScore = false;
    private bool _returnToVersusActiveGames = false;
    private int _lastChosenHoleIndex;
    private bool _randomizeLevelParameters = false;
    private bool _IAPShopMenuButtonAvailable;

    #region temporary solution to load fake levels

    /// <summary>
    /// Sized once by GameConst.kObjectivesPerLevel. The property hands out this same array, so
    /// callers set entries in place, and Restart sets them all back to false.
    /// </summary>
    private bool[] _earnedObjectivesThisLevel = new bool[GameConst.kObjectivesPerLevel];
    private bool _duringLevelLoading = false;
    private bool _loadingTextDirty = false;
    private string _loadingText = string.Empty;

    private bool _finishedSinglePlayerHole;
    private bool _onQuitSinglePlayerHole;
    #endregion

    private bool _isLastObjectiveRegistering = false;
    private bool _incrementFacebookAchievement = false;


    /// <summary>
    /// Starts as Friendly, but IsFriendlyGame still returns false until the game mode is Versus or
    /// Replay.
    /// </summary>
    private VersusMode _currentVersusMode = VersusMode.Friendly;
    private RestartMode _currentRestartMode = RestartMode.None;
    private DailyMainMenu.DailyMenuType _previousDailyMenuType;
    private string _currentOpponentName = string.Empty;
	private bool _lastDailyCompletedDuringWeekIsOver = false;
	private bool _beatPreviousDailyHighscore = false;

    public int PreviousBestOnCurrentLevel
    {
        get { return _previousBestOnCurrentLevel; }
        set { _previousBestOnCurrentLevel = value; }
    }

    public LevelInfo CurrentLevelInfo
    {
        get { return _currentLevelInfo; }
        set { _currentLevelInfo = value; }
    }

    public int CurrentGameTypeId
    {
        get { return _currentGameTypeId; }
        set { _currentGameTypeId = value; }
    }

    public int ReplayedLevelNumber
    {
        get { return _replayedLevelNumber; }
        set { _replayedLevelNumber = value; }
    }

    public string SelectedCourseName
    {
        get { return _selectedCourseName; }
        set { _selectedCourseName = value; }
    }

    /// <summary>
    /// SetupLevel sets this too. Changing it in the middle of a hole makes ScoreManager's per-hole
    /// properties switch between the Daily store and the course array.
    /// </summary>
    public GameMode CurrentGameMode
    {
        get { return _currentGameMode; }
        set { _currentGameMode = value; }
    }

    public GameFlowContextGroup.ContextID PreviousContextID
    {
        get { return _previousContextID; }
        set { _previousContextID = value; }
    }

    public ScoreBonusData CurrentScoreBonusData
    {
        get { return _scoreBonusData; }
        set { _scoreBonusData = value; }
    }


    /// <summary>
    /// SetupLevel takes this from Courses at CurrentCourseIndex; the two only match when both are
    /// set that way.
    /// </summary>
    public CourseInfo CurrentCourseInfo
    {
        get { return _currentCourseInfo; }
        set { _currentCourseInfo = value; }
    }

    /// <summary>
    /// Gives an empty string instead of reading through a null course.
    /// </summary>
    public string CurrentCourseThemeName
    {
        get { return CurrentCourseInfo != null ? CurrentCourseInfo.CourseThemeName : string.Empty; }
    }

    public int CurrentCourseIndex
    {
        get { return _currentCourseIndex; }
        set { _currentCourseIndex = value; }
    }

    public int NumberOfObjectivesUnlockedThisTime
    {
        // SetupLevel sets this back to 0 for each new level.
        get { return _numberOfObjectivesUnlockedThisTime; }
        set { _numberOfObjectivesUnlockedThisTime = value; }
    }

    public bool ObjectivesUnlockedThisTimeShown
    {
        get { return _objectivesUnlockedThisTimeShown; }
        set { _objectivesUnlockedThisTimeShown = value; }
    }

    public string PlayerIdToChallenge
    {
        get { return _playerIdToChallenge; }
        set { _playerIdToChallenge = value; }
    }

    public LevelReplay CurrentLevelReplay
    {
        get { return _currentLevelReplay; }
        set { _currentLevelReplay = value; }
    }

    public bool ReturnToVersusGameScore
    {
        get { return _returnToVersusGameScore; }
        set { _returnToVersusGameScore = value; }
    }

    public bool ReturnToVersusActiveGames
    {
        get { return _returnToVersusActiveGames; }
        set { _returnToVersusActiveGames = value; }
    }

    public int LastChosenHoleIndex
    {
        get { return _lastChosenHoleIndex; }
        set { _lastChosenHoleIndex = value; }
    }

    public bool RandomizeLevelParameters
    {
        get { return _randomizeLevelParameters; }
        set { _randomizeLevelParameters = value; }
    }

    public bool IAPShopMenuButtonAvailable
    {
        get { return _IAPShopMenuButtonAvailable; }
        set { _IAPShopMenuButtonAvailable = value; }
    }

    #region temporary solution to load fake levels

    /// <summary>
    /// There is no setter, so the array can't be swapped, only its entries changed.
    /// </summary>
    public bool[] EarnedObjectivesThisLevel
    {
        get { return _earnedObjectivesThisLevel; }
    }

    public bool DuringLevelLoading
    {
        get { return _duringLevelLoading; }
        set { _duringLevelLoading = value; }
    }

    public bool LoadingTextDirty
    {
        get { return _loadingTextDirty; }
        set { _loadingTextDirty = value; }
    }

    /// <summary>
    /// The setter appends a provider-down note when Cheats.EmulateProviderDown is on and always
    /// raises LoadingTextDirty, so each assignment counts as a change, even one with the same text.
    /// The flag stays raised until something sets LoadingTextDirty to false.
    /// </summary>
    public string LoadingText
    {
        get { return _loadingText; }
        set
        {
            _loadingText = value;
            _loadingText += Cheats.EmulateProviderDown ? "(Emulating provider down)" : string.Empty;
            _loadingTextDirty = true;
        }
    }

    public bool FinishedSinglePlayerHole
    {
        get { return _finishedSinglePlayerHole; }
        set { _finishedSinglePlayerHole = value; }
    }

    public bool OnQuitSinglePlayerHole
    {
        get { return _onQuitSinglePlayerHole; }
        set { _onQuitSinglePlayerHole = value; }
    }
    #endregion

    public bool IsLastObjectiveRegistering
    {
        get { return _isLastObjectiveRegistering; }
        set { _isLastObjectiveRegistering = value; }
    }

    public bool IncrementFacebookAchievement
    {
        get { return _incrementFacebookAchievement; }
        set { _incrementFacebookAchievement = value; }
    }

    public VersusMode CurrentVersusMode
    {
        get { return _currentVersusMode; }
        set { _currentVersusMode = value; }
    }

    public RestartMode CurrentRestartMode
    {
        get { return _currentRestartMode; }
        set { _currentRestartMode = value; }
    }

    public int PreviousScreenPositionIndex { get; set; }
    public DailyMainMenu.DailyMenuType PreviousDailyMenuType
    {
        get { return _previousDailyMenuType; }
        set { _previousDailyMenuType = value; }
    }
	
    public bool LastDailyCompletedDuringWeekIsOver
	{
        get { return _lastDailyCompletedDuringWeekIsOver; }
        set { _lastDailyCompletedDuringWeekIsOver = value; }
    }
	
	public bool BeatPreviousDailyHighscore
	{
        get { return _beatPreviousDailyHighscore; }
        set { _beatPreviousDailyHighscore = value; }
    }

    int _currentBettingReward;
    public int CurrentBettingReward
    {
        get { return _currentBettingReward; }
        set { _currentBettingReward = value; }
    }

    public string CurrentOpponentName
    {
        get { return _currentOpponentName; }
        set { _currentOpponentName = value; }
    }
    public MyGolferMenu.FocusMenuType MyGolferFocusMenuType { get; set; }

    private string _currentJoiningMatchId = string.Empty;
    public string CurrentJoiningMatchId
    {
        get { return _currentJoiningMatchId; }
        set { _currentJoiningMatchId = value; }
    }

    private string _matchIdToSetInProgress = string.Empty;
    public string MatchIdToSetInProgress
    {
        get { return _matchIdToSetInProgress; }
        set { _matchIdToSetInProgress = value; }
    }

    public bool LoadFromContext { get; set; }

    /// <summary>
    /// The course index comes from the level number and must be found before Courses is indexed
    /// with it; a null li throws NullReferenceException on the first line. SelectedCourseName
    /// receives localized text, not the raw key.
    /// </summary>
    public void SetupLevel(LevelInfo li, GameMode gameMode)
    {
        // Setup Course
        CurrentCourseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(li.LevelNumber);
        CurrentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[CurrentCourseIndex];
        SelectedCourseName = Localization.instance.Get(li.CourseName);

        CurrentGameMode = gameMode;

        NumberOfObjectivesUnlockedThisTime = 0;

        // The LevelInfo object itself is kept, not a copy, so ResetWind and later writes such as
        // ScoreManager setting PlayerScore change the caller's instance.
        CurrentLevelInfo = li;

        // Reset wind
        CurrentLevelInfo.ResetWind();
    }

    /// <summary>
    /// Only clears the earned-objective flags; every other field keeps its value.
    /// </summary>
    public void Restart()
    {
        for (int i = 0; i < EarnedObjectivesThisLevel.Length; i++)
        {
            EarnedObjectivesThisLevel[i] = false;
        }


    }

    #region Game Mode Helpers
    public bool IsSinglePlayerGame()
    {
        return CurrentGameMode == GameMode.SinglePlayer;
    }

    public bool IsDailyGame()
    {
        return CurrentGameMode == GameMode.Daily;
    }

    /// <summary>
    /// True only for Versus or Replay with Friendly; SinglePlayer and Daily give false whatever
    /// CurrentVersusMode holds.
    /// </summary>
    public bool IsFriendlyGame()
    {
        return ((CurrentGameMode == GameMode.Versus && CurrentVersusMode == VersusMode.Friendly)
             || ((CurrentGameMode == GameMode.Replay && CurrentVersusMode == VersusMode.Friendly)));
    }

    /// <summary>
    /// Mirrors IsFriendlyGame for Ranked; in any Versus or Replay game exactly one of the two is
    /// true.
    /// </summary>
    public bool IsRankedGame()
    {
        return (CurrentGameMode == GameMode.Versus && CurrentVersusMode == VersusMode.Ranked)
            || ((CurrentGameMode == GameMode.Replay && CurrentVersusMode == VersusMode.Ranked));
    }

    /// <summary>
    /// Replay counts as versus here, so IsVersusGame and IsReplay are both true during a replay.
    /// </summary>
    public bool IsVersusGame()
    {
        return CurrentGameMode == GameMode.Versus || CurrentGameMode == GameMode.Replay;
    }

    public bool IsReplay()
    {
        return CurrentGameMode == GameMode.Replay;
    }
    #endregion

    #region USER STATS
    public string CurrentCourseId()
    {
        // Builds "courseIndex_levelNumber" from the stored course index, so course 2 and level 15
        // give "2_15"; with no current level it returns an empty string. SetupLevel keeps the
        // stored index in step with the level.
        return (_currentLevelInfo != null) ? (string.Format("{0}_{1}", _currentCourseIndex, _currentLevelInfo.LevelNumber)) : "";
    }

    public string GetCourseIdByLevelInfo(LevelInfo li)
    {
        // Same format as CurrentCourseId, but the course index is looked up from the level number
        // in the config rather than taken from stored state.
        int courseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(li.LevelNumber);
        return string.Format("{0}_{1}", courseIndex, li.LevelNumber);
    }
    #endregion

    #region EMOTES
    /// <summary>
    /// The emote text picked at each shot of the hole, by shot count.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, string> _emoteDescriptionsByShot = new System.Collections.Generic.Dictionary<int, string>();

    /// <summary>
    /// Forgets the emotes picked so far.
    /// </summary>
    public void ResetEmoteDescription()
    {
        _emoteDescriptionsByShot.Clear();
    }

    /// <summary>
    /// Keeps the emote text picked at this shot; a second pick at the same shot replaces it.
    /// </summary>
    public void SetEmoteDescriptionOnShotIndex(int shotIndex, string emoteDescription)
    {
        // Any int works as a shot index, and indexes need not be consecutive.
        _emoteDescriptionsByShot[shotIndex] = emoteDescription;
    }
    #endregion



}
