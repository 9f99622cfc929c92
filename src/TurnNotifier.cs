using System.Collections.Generic;

/// <summary>
/// Stands in for the turn push messages while the device has no push registration: when a listed
/// match becomes the player's turn, it adds the versus badge that the push message would have
/// added (Ranked or OneVSOne).
/// </summary>
public class TurnNotifier
{
	/// <summary>
	/// The last state seen of each match.
	/// </summary>
	private readonly Dictionary<string, TurnBasedMatchManager.MatchState> _lastStates = new Dictionary<string, TurnBasedMatchManager.MatchState>();

	/// <summary>
	/// Badges a match that turned to MyTurn since its last state was seen; a match seen for the
	/// first time only has its state noted.
	/// </summary>
	public void ProcessMatchInfo(WWWPlayer.TurnBasedMatch match, TurnBasedMatchManager.MatchState matchState)
	{
		TurnBasedMatchManager.MatchState lastState;
		bool seen = _lastStates.TryGetValue(match.Id, out lastState);
		_lastStates[match.Id] = matchState;
		if (seen && lastState != TurnBasedMatchManager.MatchState.MyTurn && matchState == TurnBasedMatchManager.MatchState.MyTurn)
		{
			UnityService<MenuBadgeManager>.Instance.AddNewBadge(match.IsRankedMatch() ? BadgeCategory.Ranked : BadgeCategory.OneVSOne, null);
		}
	}

	public void Remove(string matchId)
	{
		_lastStates.Remove(matchId);
	}

	public void Clear()
	{
		_lastStates.Clear();
	}
}
