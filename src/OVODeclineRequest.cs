/*
 * Posts a bodyless decline under the logged-in player's match path and keeps the server's answer
 * as the match.
 */
using System;

/// <summary>
/// Declines the logged-in player's invitation to a match.
/// </summary>
public class OVODeclineRequest : WWWRequest<OVODeclineRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }

    public void SetupRequest(string matchId)
    {
        // A null login id goes as an empty segment, because Uri.EscapeDataString throws on null.
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/" + Uri.EscapeDataString(matchId) + "/decline", null);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatch = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatch>(text);
    }
}
