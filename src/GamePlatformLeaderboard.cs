/// <summary>
/// A leaderboard of the platform's games service, known by its id there.
/// </summary>
public class GamePlatformLeaderboard
{
    /// <summary>
    /// The leaderboard's id on the games service.
    /// </summary>
    public string LeaderboardId { get; set; }
}
