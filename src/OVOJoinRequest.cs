using System;

/// <summary>
/// Joins a match the logged-in player is invited to, or an open ranked match; the match starts once every player joined.
/// </summary>
public class OVOJoinRequest : WWWRequest<OVOJoinRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }

    public void SetupRequest(string matchId)
    {
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/" + Uri.EscapeDataString(matchId) + "/join", null);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatch = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatch>(text);
    }
}
