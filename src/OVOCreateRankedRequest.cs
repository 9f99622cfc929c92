using System;
using System.Collections.Generic;

/// <summary>
/// Opens a ranked match at a rank level, owned by the logged-in player, for a player of that level
/// to find and join.
/// </summary>
public class OVOCreateRankedRequest : WWWRequest<OVOCreateRankedRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }

    public void SetupRequest(int rankLevel, WWWPlayer.TurnBasedMatchCreationData creationData)
    {
        WWWPlayer.TurnBasedMatchCreate create = new WWWPlayer.TurnBasedMatchCreate();
        create.Players = new List<string> { WWWCache.Instance.LoginUserId };
        create.Autojoin = true;
        create.MatchStatus = "Opened";
        create.CustomData = creationData;
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/ranked/" + rankLevel, create);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatch = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatch>(text);
    }
}
