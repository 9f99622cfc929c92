using System;
using System.Collections.Generic;

/// <summary>
/// Challenges a player to a friendly match: the server makes the match, owned by the logged-in
/// player, with the challenged player invited.
/// </summary>
public class OVOChallengeRequest : WWWRequest<OVOChallengeRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }

    public void SetupRequest(string userIdToChallenge, WWWPlayer.TurnBasedMatchCreationData creationData)
    {
        WWWPlayer.TurnBasedMatchCreate create = new WWWPlayer.TurnBasedMatchCreate();
        create.Players = new List<string> { WWWCache.Instance.LoginUserId, userIdToChallenge };
        create.MatchStatus = "WaitingInvitees";
        create.CustomData = creationData;
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches", create);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatch = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatch>(text);
    }
}
