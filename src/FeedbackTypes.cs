/*
 * Declares feedback colours, feedback event kinds with Unknown at -1 so DailyNotCompleted is 0,
 * and a feedback id enum with a single member.
 */
using UnityEngine;

public enum FeedbackColor
{
    Positive,
    Neutral,
    Negative
}

public enum FeedbackType
{
    Unknown = -1,
    DailyNotCompleted,
    ObjectiveObtained,
    AchievementEarned,
    NewGearAvailable,
    NewClubhouseAvailable,
    VersusGameRequested,
    VersusGameYourTurn,
    VersusGameEnd,
    FirstTimeOnMap,
    NoStarsEarned,
    NeedToSinkTheBall,
    UnlockItem,
    ScheduledNotification
}

public enum FeedbackId
{
    PuttingScoreHint
}
