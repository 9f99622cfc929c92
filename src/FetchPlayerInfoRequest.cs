using System;

/// <summary>
/// Gets a player's info (id, name, avatar); without id, the logged-in player's.
/// </summary>
public class FetchPlayerInfoRequest : WWWRequest<FetchPlayerInfoRequest>
{
    public WWWPlayer.Player ResponsePlayer { get; private set; }

    public void SetupRequest()
    {
        SetupRequest(WWWCache.Instance.LoginUserId);
    }

    public void SetupRequest(string playerId)
    {
        Setup(RequestMode.GET, "/players/" + Uri.EscapeDataString(playerId ?? string.Empty), null);
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        ResponsePlayer = WWWJson.DeserializeObject<WWWPlayer.Player>(text);
    }
}
