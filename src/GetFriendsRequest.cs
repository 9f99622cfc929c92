using System;

/// <summary>
/// Gets the logged-in player's friends, each with the saved profile part named.
/// </summary>
public class GetFriendsRequest : WWWRequest<GetFriendsRequest>
{
    public WWWPlayer.FriendsList RequestFriendsList { get; private set; }

    public void SetupRequest(ProfileName profile)
    {
        Setup(RequestMode.GET, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/friends", null);
        SetQuery("profile", profile.ToString());
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        RequestFriendsList = WWWJson.DeserializeObject<WWWPlayer.FriendsList>(text);
    }
}
