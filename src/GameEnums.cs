/*
 * Shared game enumerations for golfer gender, gear slots, item categories, game modes,
 * leaderboards, leagues, menus, popups, par values, power-ups, save profiles, purchases and player
 * ranks.
 */
using System;

public enum GolferGender
{
    Male = 0,
    Female,
    /// <summary>
    /// COUNT comes after the last real value, so with a zero start it equals the number of real
    /// values, 2 here; a value added before it raises the count.
    /// </summary>
    COUNT
}

public enum HeadType
{
    Any = 0,
    HeadGearA,
    HeadGearB,
    HeadGearC,
    HeadGearD,
    HeadGearE,
    HeadGearF,
    HeadGearG,
    HeadGearH,
    HeadGearI,
    HeadGearJ,
    /// <summary>
    /// Any is 0 and HeadGearA through HeadGearJ are 1 to 10, so COUNT is 11 and includes Any.
    /// </summary>
    COUNT
}

public enum ItemCategory
{
    None = 0,
    Bottom,
    Top,
    Glove,
    Hat,
    Head,
    Shoes,
    /// <summary>
    /// None is 0 and the six categories are 1 to 6, so COUNT is 7 and includes None.
    /// </summary>
    COUNT
}

[Serializable]
public enum JobGameMode
{
    SinglePlayer = 0,
    Daily,
    Versus,
    Menu
}

public enum LeaderboardCollection
{
    PUBLIC = 0,
    SOCIAL,
    Count
}

public enum LeaderboardTimeSpan
{
    ALL_TIME = 0,
    DAILY,
    WEEKLY
}

[Serializable]
public enum LeagueType
{
    None = 0,
    Wood,
    Carbon,
    Bronze,
    Silver,
    Gold
}

public enum LoginFeedbackMode
{
    Verbose = 0,
    Slient = 1,

    /// <summary>
    /// DEFAULT is an alias of Verbose, value 0, not a separate mode.
    /// </summary>
    DEFAULT = Verbose
}

public enum MenuEventLocation
{
    Any = 0,
    MainMenu,
    MapMenu,
    COUNT
}

public enum MeshType
{
    None = 0,
    Hat,
    Body,
    COUNT
}

public enum MessagePopupType
{
    /// <summary>
    /// Unknown is -1, so Generic stays at 0 and the popups that follow are numbered from 0.
    /// </summary>
    Unknown = -1,
    Generic = 0,
    Tutorial,
    DailyCompleted,
    GearUpBuyUpgrade,
    PowerUpBuy,
    DailyRewards,
    NetworkError,
    DownloadError,
    SaveGameData,
    AccountsGameData,
    Weekly,
    ScoreInformation,
    BonusJobs,
    VipMembership
}

public enum ParType
{
    /// <summary>
    /// Each value equals its par number, so casting to int gives 3, 4 or 5 directly; a
    /// default-initialized field holds 0, which has no name here.
    /// </summary>
    PAR3 = 3,
    PAR4 = 4,
    PAR5 = 5
}

public enum PowerUpType
{
    /// <summary>
    /// None is -1, so PowerShot starts at 0 and COUNT is 6, the number of real power-ups.
    /// </summary>
    None = -1,
    PowerShot = 0,
    AirSpin,
    Mulligan,
    LuckyBall,
    HandBrake,
    NoWindNoLie,
    COUNT
}

public enum ProfileName
{
    Setting = 0,
    Wallet,
    PowerUpInventory,
    PlayerStats,
    PlayerScore,
    Customization,
    PendingNetworkRequests,
    Refund,
    AchievementStats,
    FtueProgress,
    /// <summary>
    /// Setting is 0, so COUNT is 10, one past FtueProgress.
    /// </summary>
    COUNT
}

public enum ProfileResolveMode
{
    Automatic = 0,
    RequestInput,
    AutoThenRequestInput
}

public enum PurchaseLocation
{
    Menu = 0,
    Swrve
}

public enum PurchaseProductType
{
    None = -1,
    HardCurrency = 0,
    SoftCurrency,
    Unlockable,
    PowerUp,
    FacebookConnection,
    SwrvePromotion
}

public enum RankedPlayerType
{
    /// <summary>
    /// None is -1, so Entry is 0 and COUNT is 6, the number of real ranks.
    /// </summary>
    None = -1,
    Entry = 0,
    Competitive,
    Challenging,
    Pro,
    CutThroat,
    Ultimate,
    COUNT
}
