using UnityEngine;

/// <summary>
/// This class holds the Constants that are needed by Game.
/// </summary>
static public class GameConst
{
    // ----------------------------------------------------------------------
    // PUBLIC
    // ----------------------------------------------------------------------

    // declares how many objectives per level we have.
    public const int kObjectivesPerLevel    = 3;
    
    // declares the number of levels each course contains.
    public const int kLevelsInCourse        = 18;
    
    // decalres the number of conditions each level contains.
    public const int kConditionsPerCourse   = 3;
    
    // declares the default value for a course par value.
    public const int kDefaultCoursePar      = 72;
    
    // declares the level commons scene name.
    public const string kLevelCommonsScene  = "LevelCommons";

    // declares the min pressing time. Thought about using multitouch time but it doesn't work in editor.
    public const float kMinPressingTime     = .5f;
    
    // declares the rendering queue value we use to over-draw (green for exemple).
    public const int kGreenRenderingQueue = 2500;

    // declares the rendering queue value we use to over-draw (power bar base for exemple).
    public const int kOverGreenRenderingQueue = 2510;

    // declares the layer indices looked up by layer name.
    public static readonly int kCupLayerMask          = LayerMask.NameToLayer("Cup");
    /// <summary>
    /// Each of these holds a layer index from LayerMask.NameToLayer, not a bit mask, so shift it (1
    /// &lt;&lt; index) before using it in a raycast mask. An unknown layer name yields -1.
    /// </summary>
    public static readonly int kPinLayerMask          = LayerMask.NameToLayer("Pin");
    public static readonly int kHoleInteriorLayerMask = LayerMask.NameToLayer("HoleInterior");
    public static readonly int kHoleEntryLayerMask    = LayerMask.NameToLayer("HoleEntry");
    public static readonly int kFloorLayerMask        = LayerMask.NameToLayer("Floor");
    public static readonly int kFloorShadowsLayerMask = LayerMask.NameToLayer("FloorShadows");
    public static readonly int kWaterLayerMask        = LayerMask.NameToLayer("Water");
    public static readonly int kDecorCollisionLayerMask = LayerMask.NameToLayer("DecorCollision");
    public static readonly int kVegetationLayerMask = LayerMask.NameToLayer("Vegetation");
    public static readonly int kVegetationPenaltyLayerMask = LayerMask.NameToLayer("VegetationPenalty");
    public static readonly int kVegetationNonPlayableLayerMask = LayerMask.NameToLayer("VegetationNonPlayable");
    public static readonly int kGameUILayerMask = LayerMask.NameToLayer("GameUI");

    // declares TagNames

    public const string kTagHoleEntry = "HoleEntry";
    /// <summary>
    /// These tag strings must match the tags defined in the Unity project exactly, or
    /// FindGameObjectsWithTag finds nothing.
    /// </summary>
    public const string kTagHoleInterior = "HoleInterior";
    public const string kTagMenu = "Menu";
    public const string kTagMenuSlideCamera = "MenuSlideCamera";

    // other tags

    public const string kTagOptionalObject = "OptionalObject";
    /// <summary>
    /// This tag has to exist in the project's tag list for objects to be found by it.
    /// </summary>
    public const string kTagSwapMaterialObject = "SwapMaterialObject";
    
    // Versus
    
    // used to set the ranked currentgameinfo.tiedGamePlayerId
    public const string kVersusSummaryTiedGamePlayerId = "tied";
    
    // MATCH

    // used to declare number of slots for a given match-type
    public const int kNumGameSlots = 5;
    /// <summary>
    /// This replaces kNumGameSlots for VIP players. A value of 10 gives them twice the 5 standard
    /// slots.
    /// </summary>
    public const int kVipNumGameSlots = 10;
    /// <summary>
    /// Delay before a pending network request is retried.
    /// </summary>
    public const int kPendingNetworkRequestRetryDelay = 10;
    /// <summary>
    /// A player has 24 hours to play a turn. The reminders at 8 and 20 hours both fall inside this
    /// window.
    /// </summary>
    public const int kHoursToPlayTurn = 24;
    
    // number of hours to wait from inactivity before reminding friend it's their turn
    public const int kVersusTurn1stReminderDelayInHours = 8;
    
    // number of hours to wait from inactivity before reminding friend it's their turn again
    public const int kVersusTurn2ndReminderDelayInHours = 20;
    
    // used to ensure there is enough time left for a player to join his slot
    public const int kMinTimeRemainingForJoinInMinutes = 10;
    
    // LOBBY

    public const int kVersusNumFriendlySlots = 5;
    /// <summary>
    /// Ranked and friendly slots are separate counts. The VIP values below raise them from 5 to 8
    /// and from 3 to 5.
    /// </summary>
    public const int kVersusNumRankedSlots = 3;
    public const int kVipNumFriendlySlots = 8;
    public const int kVipNumRankedSlots = 5;
    
    // RANK

    public const int kRankLevelBottom = 25;
    /// <summary>
    /// Rank 1 is the top and 25 the bottom, so a numerically lower rank is a better one.
    /// </summary>
    public const int kRankLevelTop = 1;
    /// <summary>
    /// A match can be created with opponents up to 2 ranks away. The range widens by 2 ranks per
    /// hour of waiting, so after 3 hours it is 2 + 3*2 = 8.
    /// </summary>
    public const int kRankMatchCreationRange = 2;
    public const int kRankMatchRangeExpansionByHour = 2;
    /// <summary>
    /// Upper bound on how many ranked matches are listed.
    /// </summary>
    public const int kRankMatchListLimit = 1000;
    /// <summary>
    /// Placeholder match id used before a ranked match has a real id.
    /// </summary>
    public const string kRankedNewMatchId = "NewRankedMatch";
    
    // Graphics Quality

    public const int kLowEndQualityLevel = 0;
    /// <summary>
    /// These are quality level indices into the project's quality settings, so their order must
    /// match that list.
    /// </summary>
    public const int kMidLevelsQualityLevel = 1;
    public const int kMidLevelsBlobShadowQualityLevel = 2;
    public const int kHiLevel10QualityLevel = 3;
    public const int kHiEndQualityLevel = 4;
    public const int kHiEndNoAAQualityLevel = 5;

    #region TweenConst

    /// <summary>
    /// A tweener's tweenGroup is compared with these to pick the enter and exit tweens on the
    /// sliding camera. The camera's tweeners must carry the same numbers.
    /// </summary>
    public const int kSlidingMenuContextComponentEnterTweenGroup = 1567;
    public const int kSlidingMenuContextComponentExitTweenGroup = 1568;

    /// <summary>
    /// Descending ranges: 400 &gt; 300 &gt; 200.
    /// </summary>
    public const int kMaxRange = 400;
    public const int kMiddleRange = 300;
    public const int kMinRange = 200;
    #endregion // TweenConst

    // LEVEL LAUNCHER

    // declares the level launcher scene.
    public const string kLevelLauncherSceneName = "LevelLauncher";

    // declares the top of the course diorama textures asset path.
    public const string kSmallCourseTexturePrefix = "GUI/Texture/ScreenCourseSmall_";
    /// <summary>
    /// Prefixes for course texture paths. The name that completes the path is appended to them.
    /// </summary>
    public const string kBigCourseTexturePrefix = "GUI/Texture/ScreenCourseBig_";

    // Declares the default theme name as a string.
    public const string kDefaultTheme = "California";

    // declares the path to load lightmap data from.
    public const string kLightmapLevelPath = "Levels/Lightmap/";

    // declares the path to load lightmap data from.
    public const string kLightmapTreePath  = "Levels/Lightmap/Tree/";
    
    // declares the name of bundled lightmap data.
    public const string kLightmapBundleLevelNamePrefix = "Lightmap";

    // declares the name of bundled lightmap data.
    public const string kLightmapBundleTreeNamePrefix = "LightmapTree";

    // declares the path to load render settings data from.
    public const string kRenderSettingsPath = "Levels/RenderSettings/";

    // declares the name of bundled render settings data.
    public const string kRenderSettingsNamePrefix = "RenderSettings";

    // declares the path to load sky boxes data from.
    public const string kSkyBoxesPath = "Levels/SkyBoxes/";

    // declares the delay to reload bundle after load one fail.
    public const float kDelayToReloadBundle = 1.0f;

    //! the App version at last visit at the play menu
    public const string kAppVersionKey = "AppVersionAtLastVisit";

    //! The local user ID
    public const string kLocalUser = "LocalUser";
}
