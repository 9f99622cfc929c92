/// <summary>
/// The pending leaderboard score a post is for (kept beside the profile's PlayerScore, which it
/// needs).
/// </summary>
public partial class PostScoreRequest
{
    public PlayerScore.LeaderboardScoreToPost ScoreToPost { get; private set; }

    public void SaveScoreInfo(PlayerScore.LeaderboardScoreToPost scoreToPost)
    {
        ScoreToPost = scoreToPost;
    }
}
