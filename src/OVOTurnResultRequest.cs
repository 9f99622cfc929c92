using System;

/// <summary>
/// Sends the logged-in player's turn: the match's game data with the turn added. The server keeps
/// it as the match's data and answers the stored container.
/// </summary>
public class OVOTurnResultRequest : WWWRequest<OVOTurnResultRequest>
{
    public WWWPlayer.TurnBasedMatchGameDataContainer RequestTurnBasedMatchDataContainer { get; private set; }

    public void SetupRequest(string matchId, WWWPlayer.TurnBasedMatchFullGameData gameData)
    {
        WWWPlayer.TurnBasedMatchGameDataContainer container = new WWWPlayer.TurnBasedMatchGameDataContainer();
        container.IdMatch = matchId;
        container.Data = gameData;
        Setup(RequestMode.PUT, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches/" + Uri.EscapeDataString(matchId) + "/data", container);
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatchDataContainer = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatchGameDataContainer>(text);
    }
}
