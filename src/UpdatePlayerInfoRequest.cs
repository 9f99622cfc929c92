/// <summary>
/// Stores a player's info on the server; a player without id gets one, in ResponsePlayer.
/// </summary>
public class UpdatePlayerInfoRequest : WWWRequest<UpdatePlayerInfoRequest>
{
    public WWWPlayer.Player RequestPlayer { get; private set; }
    public WWWPlayer.Player ResponsePlayer { get; private set; }

    public void SetupRequest(WWWPlayer.Player player)
    {
        RequestPlayer = player;
        Setup(RequestMode.POST, "/players", new { player.Id, player.Name, player.AvatarImageUrl });
    }

    protected override void ReadResponse(string text)
    {
        ResponsePlayer = WWWJson.DeserializeObject<WWWPlayer.Player>(text);
    }
}
