/// <summary>
/// Leaves a match during the logged-in player's turn; the game sends none now, and only names its
/// answer.
/// </summary>
public class OVOLeaveTurnRequest : WWWRequest<OVOLeaveTurnRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }
}
