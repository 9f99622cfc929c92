/*
 * Posts a bodyless leave under the logged-in player's match path and keeps the server's answer as
 * the match.
 */
using System;

/// <summary>
/// Leaves a match; the opponent is left the winner.
/// </summary>
public class OVOLeaveRequest : WWWRequest<OVOLeaveRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }

    public void SetupRequest(string matchId)
    {
        // The match id is escaped so that reserved characters in it can't split or change the
        // path.
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/" + Uri.EscapeDataString(matchId) + "/leave", null);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatch = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatch>(text);
    }
}
