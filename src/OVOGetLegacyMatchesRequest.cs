using System;

/// <summary>
/// Lists the logged-in player's matches of the former match system in one status, for the game
/// to cancel them.
/// </summary>
public class OVOGetLegacyMatchesRequest : WWWRequest<OVOGetLegacyMatchesRequest>
{
    public WWWPlayer.TurnBasedMatchResultList RequestTurnBasedMatches { get; private set; }

    public void SetupRequest(TurnBasedMatchStatus matchStatus)
    {
        Setup(RequestMode.GET, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/legacy-matches", null);
        SetQuery("status", matchStatus.ToString());
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatches = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatchResultList>(text);
    }
}
