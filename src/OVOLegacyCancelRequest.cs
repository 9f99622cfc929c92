using System;

/// <summary>
/// Cancels a match of the former match system; answered like a cancel.
/// </summary>
public class OVOLegacyCancelRequest : OVOCancelRequest
{
    public new void SetupRequest(string matchId)
    {
        Setup(RequestMode.POST, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/legacy-matches/" + Uri.EscapeDataString(matchId) + "/cancel", null);
    }
}
