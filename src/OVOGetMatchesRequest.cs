/*
 * Builds a retried GET of the logged-in player's matches, filtered by a status query, and reads
 * the answer into a result list.
 */
using System;

/// <summary>
/// Lists the logged-in player's matches of one status ("Closed", "Opened", "WaitingInvitees").
/// </summary>
public class OVOGetMatchesRequest : WWWRequest<OVOGetMatchesRequest>
{
    public WWWPlayer.TurnBasedMatchResultList RequestTurnBasedMatches { get; private set; }

    public void SetupRequest(string matchStatus)
    {
        Setup(RequestMode.GET, "/players/" + Uri.EscapeDataString(WWWCache.Instance.LoginUserId ?? string.Empty) + "/matches", null);
        // The status string goes into the query as given; nothing here checks it.
        SetQuery("status", matchStatus);
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        RequestTurnBasedMatches = WWWJson.DeserializeObject<WWWPlayer.TurnBasedMatchResultList>(text);
    }
}
