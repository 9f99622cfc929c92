/*
 * Data record for one queued turn-based match request: its type, match and player ids, game data,
 * creation data, summary and time.
 */
using UnityEngine;
using System;

public class TurnBasedPendingNetworkRequest
{
	public enum NetworkRequestType
	{
		PendingTurnResult,
		PendingFinish,
		PendingCreateRanked,
	};
	
	public NetworkRequestType RequestType = NetworkRequestType.PendingTurnResult;
	
	public string MatchId = string.Empty;
	public string CurrentPlayerId = string.Empty;
	public string NextPlayerId = string.Empty;
	public WWWPlayer.TurnBasedMatchFullGameData GameData = new WWWPlayer.TurnBasedMatchFullGameData();

	public WWWPlayer.TurnBasedMatchCreationData CreationData = new WWWPlayer.TurnBasedMatchCreationData();
	/// <summary>
	/// -1 means no match version has been recorded.
	/// </summary>
	public int MatchVersion = -1;
	public WWWPlayer.TurnBasedMatchSummary Summary = new WWWPlayer.TurnBasedMatchSummary();
	
	/// <summary>
	/// Zero ticks, the minimum `DateTime`, until a real time is assigned.
	/// </summary>
	public DateTime Timestamp = new System.DateTime(0);
	
	public bool FinishAfterTurn = false;
}
