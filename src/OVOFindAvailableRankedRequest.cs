using System;

/// <summary>
/// Finds the open ranked matches of other players at a rank level, oldest first; a game type of 0
/// takes any game type.
/// </summary>
public class OVOFindAvailableRankedRequest : WWWRequest<OVOFindAvailableRankedRequest>
{
    public WWWPlayer.TurnBasedMatchResultList RequestTurnBasedMatches { get; private set; }

    public void SetupRequest(int rankLevel, int gameTypeId)
    {
        Setup(RequestMode.GET, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/ranked/" + rankLevel, null);
        SetQuery("gameTypeId", gameTypeId.ToString());
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatches = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatchResultList>(text);
    }
}
