using System;

/// <summary>
/// Gets a match's game data; the container's IdMatch is empty while no turn was sent.
/// </summary>
public class OVOGetMatchDataRequest : WWWRequest<OVOGetMatchDataRequest>
{
    public string RequestedMatchId { get; private set; }

    public WWWPlayer.TurnBasedMatchGameDataContainer RequestTurnBasedMatchDataContainer { get; private set; }

    public void SetupRequest(string matchId)
    {
        RequestedMatchId = matchId;
        Setup(RequestMode.GET, "/matches/" + Uri.EscapeDataString(matchId) + "/data", null);
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatchDataContainer = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatchGameDataContainer>(text);
    }
}
