/// <summary>
/// Match states numbered 0 to 5, auto-matching first.
/// </summary>
public enum TurnBasedMatchStatus
{
	MATCH_AUTO_MATCHING,
	MATCH_ACTIVE,
	MATCH_COMPLETE,
	MATCH_CANCELED,
	MATCH_EXPIRED,
	MATCH_DELETED
}
