using System;

/// <summary>
/// Deletes the scheduled push messages of a replace token.
/// </summary>
public class OVODeleteDirectNotificationRequest : WWWRequest<OVODeleteDirectNotificationRequest>
{
    public void SetupRequest(string replaceToken)
    {
        Setup(RequestMode.DELETE, "/notifications/direct/" + Uri.EscapeDataString(replaceToken), null);
    }
}
