using System;

/// <summary>
/// Cancels a match for every player; the answer is the cancelled match, so the caller can refund
/// its entry fee.
/// </summary>
public class OVOCancelRequest : WWWRequest<OVOCancelRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }

    public void SetupRequest(string matchId)
    {
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/" + Uri.EscapeDataString(matchId) + "/cancel", null);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatch = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatch>(text);
    }
}
