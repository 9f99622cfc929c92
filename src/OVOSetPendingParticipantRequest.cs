/// <summary>
/// Names the participant whose turn it is; the game sends none now (the turn follows from the
/// match data), and only names its answer.
/// </summary>
public class OVOSetPendingParticipantRequest : WWWRequest<OVOSetPendingParticipantRequest>
{
    public WWWPlayer.TurnBasedMatch RequestTurnBasedMatch { get; private set; }
}
