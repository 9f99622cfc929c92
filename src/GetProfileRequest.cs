using System;
using System.Collections.Generic;

/// <summary>
/// Gets the logged-in player's online profile: each part's JSON by profile name.
/// </summary>
public class GetProfileRequest : WWWRequest<GetProfileRequest>
{
    private class ProfilesReply
    {
        public Dictionary<string, string> Profiles;
    }

    /// <summary>
    /// Profile name to the part's JSON; empty when the player has no online profile.
    /// </summary>
    public Dictionary<string, string> ResponseProfiles { get; private set; }

    public void SetupRequest()
    {
        Setup(RequestMode.GET, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/profile", null);
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        ProfilesReply reply = WWWJson.DeserializeObject<ProfilesReply>(text);
        ResponseProfiles = reply != null && reply.Profiles != null ? reply.Profiles : new Dictionary<string, string>();
    }
}
