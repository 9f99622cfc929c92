using System;
using System.Collections.Generic;

/// <summary>
/// Schedules a push message to players, sent by the server at the given times. A later
/// notification with the same replace token replaces the earlier one; the token also deletes it.
/// </summary>
public class OVOCreateDirectNotificationRequest : WWWRequest<OVOCreateDirectNotificationRequest>
{
    /// <summary>
    /// One message to one player, hoursFromNow hours after the server's time now.
    /// </summary>
    public void SetupRequest(string message, string userId, int hoursFromNow, string replaceToken)
    {
        long timestamp = new DateTimeOffset(WWWCache.Instance.GetServerTime().AddHours(hoursFromNow)).ToUnixTimeSeconds();
        SetupRequest(message, new List<string> { userId }, new List<long> { timestamp }, replaceToken, false);
    }

    /// <summary>
    /// The message to each player at each Unix time (seconds, UTC); with sendNow it goes at once
    /// instead.
    /// </summary>
    public void SetupRequest(string message, List<string> userIds, List<long> timestamps, string replaceToken, bool sendNow)
    {
        Setup(RequestMode.POST, "/notifications/direct", new { Message = message, UserIds = userIds, Timestamps = timestamps, ReplaceToken = replaceToken, SendNow = sendNow });
    }
}
