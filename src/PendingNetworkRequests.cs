using System;
using System.Collections.Generic;

/// <summary>
/// The versus requests (turn results, match finishes, ranked match creations) kept in the profile
/// until the server has them, so a request lost to a closed app or a failed connection is sent
/// again. One request is out at a time; TurnBasedMatchManager reports back through
/// SentRequestCompleted, ClearPendingNetworkRequest and SendNextPendingNetworkRequest.
/// </summary>
public class PendingNetworkRequests : BaseProfileData
{
	/// <summary>
	/// The match id under which a ranked match creation waits, as the match has no id yet.
	/// </summary>
	private const string kNewRankedMatchId = "NewRankedMatch";

	public List<TurnBasedPendingNetworkRequest> Requests = new List<TurnBasedPendingNetworkRequest>();

	private bool _requestInProgress;

	#region Add
	/// <summary>
	/// Keeps a turn result of a match to send, in place of any request pending for that match.
	/// </summary>
	public void AddPendingTurnResultRequest(string matchId, string currentPlayerId, WWWPlayer.TurnBasedMatchFullGameData gameData, WWWPlayer.TurnBasedMatchSummary summary)
	{
		TurnBasedPendingNetworkRequest request = new TurnBasedPendingNetworkRequest();
		request.RequestType = TurnBasedPendingNetworkRequest.NetworkRequestType.PendingTurnResult;
		request.MatchId = matchId;
		request.CurrentPlayerId = currentPlayerId;
		request.GameData = gameData;
		request.Summary = summary ?? new WWWPlayer.TurnBasedMatchSummary();
		Store(request);
	}

	/// <summary>
	/// Keeps the finish of a match to send. A turn result still pending for the match goes
	/// first: the finish then follows it.
	/// </summary>
	public void AddPendingFinishRequest(string matchId, string currentPlayerId)
	{
		TurnBasedPendingNetworkRequest pending = GetPendingNetworkRequest(matchId);
		if (pending != null && pending.RequestType == TurnBasedPendingNetworkRequest.NetworkRequestType.PendingTurnResult)
		{
			pending.FinishAfterTurn = true;
			FlagForSave();
			return;
		}

		TurnBasedPendingNetworkRequest request = new TurnBasedPendingNetworkRequest();
		request.RequestType = TurnBasedPendingNetworkRequest.NetworkRequestType.PendingFinish;
		request.MatchId = matchId;
		request.CurrentPlayerId = currentPlayerId;
		Store(request);
	}

	/// <summary>
	/// Keeps the creation of a ranked match, with the first turn's game data that is sent once
	/// the match exists.
	/// </summary>
	public void AddPendingCreateRankedRequest(string currentPlayerId, WWWPlayer.TurnBasedMatchCreationData creationData, WWWPlayer.TurnBasedMatchFullGameData gameData)
	{
		TurnBasedPendingNetworkRequest request = new TurnBasedPendingNetworkRequest();
		request.RequestType = TurnBasedPendingNetworkRequest.NetworkRequestType.PendingCreateRanked;
		request.MatchId = kNewRankedMatchId;
		request.CurrentPlayerId = currentPlayerId;
		request.CreationData = creationData;
		request.GameData = gameData;
		Store(request);
	}

	private void Store(TurnBasedPendingNetworkRequest request)
	{
		request.Timestamp = DateTime.Now;
		Requests.RemoveAll(x => x.MatchId == request.MatchId);
		Requests.Add(request);
		FlagForSave();
	}
	#endregion

	#region Get/Clear
	/// <summary>
	/// The request pending for a match, null when there is none.
	/// </summary>
	public TurnBasedPendingNetworkRequest GetPendingNetworkRequest(string matchId)
	{
		return Requests.Find(x => x.MatchId == matchId);
	}

	/// <summary>
	/// The game data of the request pending for a match, null when there is none.
	/// </summary>
	public WWWPlayer.TurnBasedMatchFullGameData GetPendingRequestGameData(string matchId)
	{
		TurnBasedPendingNetworkRequest request = GetPendingNetworkRequest(matchId);
		return request != null ? request.GameData : null;
	}

	/// <summary>
	/// Drops the request of a match once the server has it. A turn result to be followed by the
	/// finish becomes the pending finish.
	/// </summary>
	public void ClearPendingNetworkRequest(string matchId)
	{
		TurnBasedPendingNetworkRequest request = GetPendingNetworkRequest(matchId);
		if (request == null)
		{
			return;
		}

		if (request.RequestType == TurnBasedPendingNetworkRequest.NetworkRequestType.PendingTurnResult && request.FinishAfterTurn)
		{
			request.RequestType = TurnBasedPendingNetworkRequest.NetworkRequestType.PendingFinish;
			request.FinishAfterTurn = false;
		}
		else
		{
			Requests.Remove(request);
		}
		FlagForSave();
	}

	/// <summary>
	/// Drops the turn results and finishes of matches the player no longer has, once the match
	/// list is complete.
	/// </summary>
	public void ClearOrphanedNetworkRequests()
	{
		TurnBasedMatchManager matchManager = UnityService<TurnBasedMatchManager>.Instance;
		if (!matchManager.HasListedAllMatches())
		{
			return;
		}

		int removed = Requests.RemoveAll(x => x.RequestType != TurnBasedPendingNetworkRequest.NetworkRequestType.PendingCreateRanked
			&& matchManager.GetMatch(x.MatchId) == null);
		if (removed > 0)
		{
			FlagForSave();
		}
	}

	/// <summary>
	/// Drops the requests the server already has: turn results whose turns the match data holds,
	/// ranked creations whose match exists.
	/// </summary>
	public void ClearStaleNetworkRequests()
	{
		TurnBasedMatchManager matchManager = UnityService<TurnBasedMatchManager>.Instance;
		int removed = Requests.RemoveAll(x =>
		{
			switch (x.RequestType)
			{
				case TurnBasedPendingNetworkRequest.NetworkRequestType.PendingTurnResult:
					return !x.FinishAfterTurn && matchManager.HasMatchData(x.MatchId)
						&& !matchManager.CheckForMissingTurnData(x.MatchId, x.GameData);

				case TurnBasedPendingNetworkRequest.NetworkRequestType.PendingCreateRanked:
					return !matchManager.MatchIsNotAlreadyCreated(x.CreationData.CreationTimeStamp);
			}
			return false;
		});
		if (removed > 0)
		{
			FlagForSave();
		}
	}

	/// <summary>
	/// Shows the pending turn results in the listed matches, as if the server had them.
	/// </summary>
	public void AddPendingResultsToTurnBasedMatchManager()
	{
		TurnBasedMatchManager matchManager = UnityService<TurnBasedMatchManager>.Instance;
		foreach (TurnBasedPendingNetworkRequest request in Requests)
		{
			if (request.RequestType == TurnBasedPendingNetworkRequest.NetworkRequestType.PendingTurnResult
				&& matchManager.GetMatch(request.MatchId) != null)
			{
				matchManager.FillMissingTurnData(request.MatchId, request.GameData);
			}
		}
	}
	#endregion

	#region Send
	/// <summary>
	/// Sends the pending turn result of a match, unless a request is already out.
	/// </summary>
	public void SendTurnResultRequest(string matchId)
	{
		Send(GetPendingNetworkRequest(matchId));
	}

	/// <summary>
	/// Sends the pending finish of a match, unless a request is already out.
	/// </summary>
	public void SendFinishRequest(string matchId)
	{
		Send(GetPendingNetworkRequest(matchId));
	}

	/// <summary>
	/// Sends the pending ranked match creation, unless a request is already out.
	/// </summary>
	public void SendCreateRankedRequest()
	{
		Send(GetPendingNetworkRequest(kNewRankedMatchId));
	}

	/// <summary>
	/// Sends the oldest pending request after the last one went through. After a failure the
	/// requests wait for the next call (the next match list refresh).
	/// </summary>
	public void SendNextPendingNetworkRequest(bool lastRequestFailed)
	{
		if (lastRequestFailed)
		{
			return;
		}

		foreach (TurnBasedPendingNetworkRequest request in Requests)
		{
			if (Send(request))
			{
				return;
			}
		}
	}

	/// <summary>
	/// The request that was out has been answered.
	/// </summary>
	public void SentRequestCompleted()
	{
		_requestInProgress = false;
	}

	/// <summary>
	/// Sends one request through TurnBasedMatchManager; false when a request is already out or
	/// this one can't go yet (its match isn't listed).
	/// </summary>
	private bool Send(TurnBasedPendingNetworkRequest request)
	{
		if (request == null || _requestInProgress)
		{
			return false;
		}

		TurnBasedMatchManager matchManager = UnityService<TurnBasedMatchManager>.Instance;
		switch (request.RequestType)
		{
			case TurnBasedPendingNetworkRequest.NetworkRequestType.PendingTurnResult:
				_requestInProgress = true;
				request.GameData.Summary = request.Summary;
				matchManager.SendPendingTurnRequest(request);
				return true;

			case TurnBasedPendingNetworkRequest.NetworkRequestType.PendingFinish:
				if (matchManager.GetMatch(request.MatchId) == null)
				{
					return false;
				}
				_requestInProgress = true;
				matchManager.FinishMatch(request.MatchId);
				return true;

			case TurnBasedPendingNetworkRequest.NetworkRequestType.PendingCreateRanked:
				_requestInProgress = true;
				matchManager.CreateRankedPlayMatch(UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel(), request.CreationData);
				return true;
		}
		return false;
	}
	#endregion

	private void FlagForSave()
	{
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PendingNetworkRequests);
	}
}
