using System;

/// <summary>
/// Gets a leaderboard's top entries and the logged-in player's entry.
/// </summary>
public class FetchLeaderboardRequest : WWWRequest<FetchLeaderboardRequest>
{
    /// <summary>
    /// Set by the caller to recognise the answer to its latest fetch.
    /// </summary>
    public string RequestUid { get; set; }

    public WWWPlayer.Leaderboard ResponseLeaderboard { get; private set; }

    /// <summary>
    /// Fetches the named leaderboard, or, for LeaderboardName.COUNT, the one of leaderboardId;
    /// SOCIAL keeps only the player and the player's friends.
    /// </summary>
    public void SetupRequest(LeaderboardName target, LeaderboardCollection collection, string leaderboardId)
    {
        string id = target != LeaderboardName.COUNT ? target.ToString() : leaderboardId;
        Setup(RequestMode.GET, "/leaderboards/" + Uri.EscapeDataString(id), null);
        SetQuery("collection", collection.ToString());
        SetQuery("playerId", WWWCache.Instance.LoginUserId);
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        ResponseLeaderboard = WWWJson.DeserializeObject<WWWPlayer.Leaderboard>(text);
    }
}
