using System;

/// <summary>
/// Tells the server the logged-in player is done with a match, once its result is seen.
/// </summary>
public class OVOFinishRequest : WWWRequest<OVOFinishRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }

    public void SetupRequest(string matchId)
    {
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/" + Uri.EscapeDataString(matchId) + "/finish", null);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatch = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatch>(text);
    }
}
