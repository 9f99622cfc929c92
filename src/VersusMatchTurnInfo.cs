/// <summary>
/// What the profile keeps of one versus match: the turn retries the player has left and whether
/// the match's reward was given.
/// </summary>
public class VersusMatchTurnInfo
{
	public string MatchId;
	public int RetriesLeft;
	public bool HasReceivedReward;

	public VersusMatchTurnInfo(string matchId, int retriesLeft)
	{
		MatchId = matchId;
		RetriesLeft = retriesLeft;
	}
}
