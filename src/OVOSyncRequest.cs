/// <summary>
/// Gets the matches changed since the last sync; the game sends none now (it lists all matches
/// again), and only names its answer.
/// </summary>
public class OVOSyncRequest : WWWRequest<OVOSyncRequest>
{
    public WWWPlayer.TurnBasedMatchResultList RequestTurnBasedMatches { get; private set; }
}
