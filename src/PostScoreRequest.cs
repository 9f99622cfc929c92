using System;

/// <summary>
/// Posts the logged-in player's score to a leaderboard; the server keeps the player's best value.
/// The Save* calls remember what the score was for, so the callback can settle it.
/// </summary>
public partial class PostScoreRequest : WWWRequest<PostScoreRequest>
{
    /// <summary>
    /// The 1-based level the score is for; 0 when it is not a level's score.
    /// </summary>
    public int LevelNumber { get; private set; }

    /// <summary>
    /// The 1-based course the score is for; 0 when it is not a course's score.
    /// </summary>
    public int CourseNumber { get; private set; }

    /// <summary>
    /// Posts to the named leaderboard, or, for LeaderboardName.COUNT, to the one of leaderboardId.
    /// </summary>
    public void SetupRequest(LeaderboardName leaderboard, int score, string leaderboardId)
    {
        string id = leaderboard != LeaderboardName.COUNT ? leaderboard.ToString() : leaderboardId;
        Setup(RequestMode.POST, "/leaderboards/" + Uri.EscapeDataString(id) + "/scores", new { PlayerId = WWWCache.Instance.LoginUserId, Value = score });
    }

    public void SaveLevelScoreInfo(int levelNumber)
    {
        LevelNumber = levelNumber;
    }

    public void SaveCourseScoreInfo(int courseNumber)
    {
        CourseNumber = courseNumber;
    }

    public bool IsLevelScore()
    {
        return LevelNumber > 0;
    }

    public bool IsCourseScore()
    {
        return CourseNumber > 0;
    }
}
