using System;
using System.Collections.Generic;

/// <summary>
/// Stores parts of the logged-in player's profile online: each part's JSON by profile name.
/// </summary>
public class SaveProfileRequest : WWWRequest<SaveProfileRequest>
{
    public void SetupRequest(Dictionary<string, string> profiles)
    {
        Setup(RequestMode.PUT, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/profile", new { profiles });
    }
}
