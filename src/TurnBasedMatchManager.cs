/*
 * Keeps a local, slot-indexed copy of the player's turn-based versus matches in step with the
 * server, and answers queries about each match's state, score, levels and status text. Each action
 * builds a request, commits it through WWWManager and handles the result in a completion callback.
 * The callbacks update four parallel per-slot lists, which must stay index-aligned, and then raise
 * one of the public events. A full refresh chains three list queries, merges them in SetMatchList,
 * and then lets Update send one match-data request per slot, spaced out over time. A ghost-match
 * pass reuses that pipeline to refund entry fees and leave dead matches, and turn submissions go
 * through the persistent pending-request queue, whose completions call back into this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MiviDex.Game.PushNotifications;
using UnityEngine;

public class TurnBasedMatchManager : UnityService<TurnBasedMatchManager>
{
	/// <summary>
	/// Spacing in seconds between time-sliced requests. Match-data request i goes out once the
	/// accumulated time reaches 0.15 * i, and during a ghost pass one leave request is sent per
	/// 0.15 s.
	/// </summary>
	private const float kRequestDeltaTime = 0.15f;
	/// <summary>
	/// Seconds of silence after the last ghost match-data response before the ghost pass stops
	/// waiting and starts leaving matches.
	/// </summary>
	private const float kGhostMatchRequestTimeOut = 5f;
	private List<WWWPlayer.Friend> _friendsList;
	/// <summary>
	/// Per-slot state computed by CalculateMatchState. Slot i here, in _gotGameData, in
	/// _pendingTurnRequest and in _turnBasedMatches all describe the same match: UpdateMatch
	/// appends to all four, RemoveMatchFromList(int) removes from all four, and ClearStoredMatches
	/// empties them.
	/// </summary>
	private List<MatchState> _matchStates = new List<MatchState>();
	/// <summary>
	/// Per-slot flag that is true once full game data for that slot has arrived. UpdateMatch resets
	/// it to false whenever a slot's match object is replaced, so the data has to be fetched again.
	/// </summary>
	private List<bool> _gotGameData = new List<bool>();
	/// <summary>
	/// Per-slot flag for a turn submitted locally but not yet confirmed. While it is set,
	/// GetMatchState reports PendingTurnSubmission instead of the stored state.
	/// </summary>
	private List<bool> _pendingTurnRequest = new List<bool>();
	private bool _syncRequestOut;
	/// <summary>
	/// The selected match. It is reset to a fresh empty object rather than null, so code that reads
	/// its Id keeps working after a deselect.
	/// </summary>
	private WWWPlayer.TurnBasedMatch _currentTurnBasedMatch = new WWWPlayer.TurnBasedMatch();
	private List<WWWPlayer.TurnBasedMatch> _turnBasedMatches = new List<WWWPlayer.TurnBasedMatch>();
	/// <summary>
	/// Set only when the active legacy fetch succeeds. LegacyMatchRemoved cannot fire until this
	/// flag and the auto-matching flag are both true.
	/// </summary>
	private bool _isActiveLegacyMatchesFetched;
	private bool _isAutoMatchingLegacyMatchesFetched;
	/// <summary>
	/// Running totals of legacy cancels queued and confirmed. They only grow across calls, and the
	/// completion event fires when the two are equal.
	/// </summary>
	private int _legacyMatchesCount;
	private int _legacyMatchesRemovedCount;
	/// <summary>
	/// Accumulates the results of the three chained list queries. GetAllMatches clears it before
	/// the first query.
	/// </summary>
	private WWWPlayer.TurnBasedMatchResultList _allMatchesQueryResultList = new WWWPlayer.TurnBasedMatchResultList();
	/// <summary>
	/// Shows how far the Closed, Opened, WaitingInvitees query chain has got. AllListed gates
	/// SyncMatches, HasListedAllMatches and the stale-retry cleanup.
	/// </summary>
	private MatchRefreshCompleted _refreshCompletedStep;
	/// <summary>
	/// Time-slicer state driven by Update. GetEachMatchData arms it, and it disarms itself after
	/// the last slot.
	/// </summary>
	private bool _startingTimeSliceMatchInfoRequest;
	private float _cumulateMatchInfoRequestTime;
	private int _currentRequestIndex;
	/// <summary>
	/// True while a ghost pass is running. SetMatchList checks it to skip server cancels and
	/// pending-request housekeeping.
	/// </summary>
	private bool _processingGhostMatches;
	private int _ghostMatchesTotalRefund;
	/// <summary>
	/// Time.time of the most recent ghost match-data response. Zero means no response has arrived
	/// yet, which keeps the pass waiting.
	/// </summary>
	private float _ghostMatchesLastRetrieval;
	private List<WWWPlayer.TurnBasedMatch> _ghostMatchesToClear = new List<WWWPlayer.TurnBasedMatch>();
	private float _ghostMatchesNextClearTime;
	/// <summary>
	/// Fed match updates only while push notifications are not registered (see UpdateMatchInList).
	/// </summary>
	private TurnNotifier _turnNotifier = new TurnNotifier();

	/// <summary>
	/// Every event starts with a no-op handler, so the On... raisers can call it without checking
	/// for null.
	/// </summary>
	public event MatchListDataChangedHandler MatchListDataChanged = () => {};
	public event MatchListFailedHandler MatchListFailed = () => {};
	public event MatchScoresReceivedHandler MatchScoresChanged = a => {};
	public event JoinRequestCompletedHandler JoinRequestCompleted = a => {};
	public event RankedMatchFoundHandler RankedMatchFound = a => {};
	public event MatchDataReceivedHandler MatchDataReceived = a => {};
	public event MatchInfoRequestFinishedHandler MatchInfoRequestFinished = () => {};
	public event LegacyMatchRemovedHandler LegacyMatchRemoved = a => {};
	public event ExpiredWaitingMatchRemovedHandler ExpiredWaitingMatchRemoved = () => {};
	public event GhostMatchesProcessedHandler GhostMatchesProcessed = a => {};
	public delegate void MatchListDataChangedHandler();
	public delegate void MatchListFailedHandler();
	public delegate void MatchScoresReceivedHandler( WWWPlayer.TurnBasedMatch receivedMatch );
	public delegate void JoinRequestCompletedHandler( WWWPlayer.TurnBasedMatch match );
	public delegate void RankedMatchFoundHandler( WWWPlayer.TurnBasedMatch match );
	public delegate void MatchDataReceivedHandler( string matchId );
	public delegate void MatchInfoRequestFinishedHandler();
	public delegate void LegacyMatchRemovedHandler( int matchRemovedCount );
	public delegate void ExpiredWaitingMatchRemovedHandler();
	public delegate void GhostMatchesProcessedHandler( int ghostMatchesTotalRefund );

	/// <summary>
	/// Progress markers for the refresh chain. Each completion callback advances the marker by one
	/// step, and GetAllMatches or ResetRefreshedMatches sets it back to None.
	/// </summary>
	private enum MatchRefreshCompleted
	{
		None,
		ActiveListed,
		OpenListed,
		AllListed
	}

	public enum TurnBasedMatchWinning
	{
		Tied,
		Winning,
		Losing,
		Error
	}

	public enum TurnDataType
	{
		None,
		MyTurn,
		TheirTurn
	}

	/// <summary>
	/// Stored per slot by CalculateMatchState. PendingTurnSubmission is never stored, because
	/// GetMatchState adds it on top of the stored value when a submission is outstanding.
	/// </summary>
	public enum MatchState
	{
		None,
		MyTurn,
		NotMyTurn,			//Waiting For Opponent Turn
		IDeclined,
		ILeft,
		ITimedOut,
		IFinished,
		OpponentDeclined,
		OpponentLeft,
		OpponentTimedOut,
		WaitingForJoin,		//Waiting For Opponent To Join
		IAmInvited,			//I Am Not Yet Joined
		AllJoinedNotStarted,//Opponent Joined, IAmInvited Section Disabled
		GameComplete,
		PendingTurnSubmission,
		WaitingForJoinExpired
	}

	/// <summary>
	/// Shortcut to the full game data of the selected match, read through the match's Data
	/// container.
	/// </summary>
	public WWWPlayer.TurnBasedMatchFullGameData CurrentTurnBasedMatchFullGameData
	{
		get
		{
			return _currentTurnBasedMatch.Data.Data;
		}
		set
		{
		}
	}

	public WWWPlayer.TurnBasedMatch CurrentTurnBasedMatch
	{
		get
		{
			return _currentTurnBasedMatch;
		}

		set
		{
			_currentTurnBasedMatch = value;
		}
	}

	public List<WWWPlayer.TurnBasedMatch> TurnBasedMatches
	{
		get
		{
			return _turnBasedMatches;
		}
		
		set
		{
			_turnBasedMatches = value;
		}
	}

	public List<WWWPlayer.Friend> FriendsList
	{
		get
		{
			return _friendsList;
		}
		
		set
		{
			_friendsList = value;
		}
	}

	/// <summary>
	/// Private raisers, one per event, used by the callbacks below so that every event is raised
	/// from a single place.
	/// </summary>
	private void OnMatchListDataChanged()
	{
		MatchListDataChanged();
	}

	private void OnMatchListFailed()
	{
		MatchListFailed();
	}

	private void OnMatchScoresChanged( WWWPlayer.TurnBasedMatch match )
	{
		MatchScoresChanged( match );
	}

	private void OnJoinRequestCompleted( WWWPlayer.TurnBasedMatch match )
	{
		JoinRequestCompleted( match );
	}

	private void OnRankedMatchFound( WWWPlayer.TurnBasedMatch match )
	{
		RankedMatchFound( match );
	}

	private void OnMatchDataReceived( string matchId )
	{
		MatchDataReceived( matchId );
	}

	private void OnAllMatchInfoRequestFinished()
	{
		MatchInfoRequestFinished();
	}

	private void OnLegacyMatchRemoved( int matchRemovedCount )
	{
		LegacyMatchRemoved( matchRemovedCount );
	}

	private void OnExpiredWaitingMatchRemoved()
	{
		ExpiredWaitingMatchRemoved();
	}

	private void OnGhostMatchesProcessed( int ghostMatchesTotalRefund )
	{
		GhostMatchesProcessed( ghostMatchesTotalRefund );
	}

	/// <summary>
	/// Sends a challenge request to another user. A challenge aimed at the logged-in user is
	/// dropped without any request or event.
	/// </summary>
	public void IssueChallenge( string userIdToChallenge, WWWPlayer.TurnBasedMatchCreationData creationData )
	{
		OVOChallengeRequest request = new OVOChallengeRequest();
		if ( WWWCache.Instance.LoginUserId == userIdToChallenge )
		{
			return;
		}
		request.SetupRequest( userIdToChallenge, creationData );
		request.OnCompleted += OnChallengeCompleted;
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// On success the returned match is added or refreshed with a change notification, and its slot
	/// is marked as having game data. A failure changes nothing locally.
	/// </summary>
	public void OnChallengeCompleted( RequestResult result, OVOChallengeRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			UpdateMatch( request.RequestTurnBasedMatch );
			int slotNum = GetSlotNumFromMatchId( request.RequestTurnBasedMatch.Id );
			if ( slotNum != -1 )
			{
				_gotGameData[slotNum] = true;
			}
		}
	}

	/// <summary>
	/// Requests a new ranked match at the given rank level. The outcome is handled in
	/// OnCreateRankedCompleted.
	/// </summary>
	public void CreateRankedPlayMatch( int rankLevel, WWWPlayer.TurnBasedMatchCreationData creationData )
	{
		OVOCreateRankedRequest request = new OVOCreateRankedRequest();
		request.SetupRequest( rankLevel, creationData );
		request.OnCompleted += OnCreateRankedCompleted;
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// SentRequestCompleted runs first on every outcome, so the pending queue always learns that
	/// its in-flight request has finished. On success the game data queued under the
	/// "NewRankedMatch" placeholder is re-queued as a turn result under the new match id, and the
	/// placeholder is cleared. A failure passes true to SendNextPendingNetworkRequest.
	/// </summary>
	public void OnCreateRankedCompleted( RequestResult result, OVOCreateRankedRequest request )
	{
		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SentRequestCompleted();
		if ( result == RequestResult.Succeeded )
		{
			UpdateMatch( request.RequestTurnBasedMatch );
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.CreateMatchTurnInfo( request.RequestTurnBasedMatch.Id );
			WWWPlayer.TurnBasedMatchFullGameData gameData = UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingRequestGameData( "NewRankedMatch" );
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingTurnResultRequest( request.RequestTurnBasedMatch.Id, WWWCache.Instance.LoginUserId, gameData, null );
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearPendingNetworkRequest( "NewRankedMatch" );
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(false);
		}
		else
		{
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(true);
		}
	}

	/// <summary>
	/// Asks the server for an open ranked match to join. The answer comes back through the
	/// RankedMatchFound event.
	/// </summary>
	public void FindAvailableRankedPlayMatch( int rankLevel, int gameTypeId = 0 )
	{
		OVOFindAvailableRankedRequest request = new OVOFindAvailableRankedRequest();
		request.SetupRequest( rankLevel, gameTypeId );
		request.OnCompleted += OnFindAvailableRankedCompleted;
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// Listeners can tell three outcomes apart: the first match found, an empty match object when
	/// none is available, or null when the request failed.
	/// </summary>
	public void OnFindAvailableRankedCompleted( RequestResult result, OVOFindAvailableRankedRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			if ( request.RequestTurnBasedMatches.Content.Count > 0 )
			{
				OnRankedMatchFound( request.RequestTurnBasedMatches.Content[0] );
			}
			else
			{
				//so we can quit "finding a match",
				OnRankedMatchFound( new WWWPlayer.TurnBasedMatch() );
			}
		}
		else
		{
			OnRankedMatchFound( null );
		}
	}

	/// <summary>
	/// Starts a full refresh. It resets the step marker and the accumulator, then queries "Closed"
	/// matches. The Opened and WaitingInvitees queries follow from the callbacks.
	/// </summary>
	public void GetAllMatches()
	{
		ResetRefreshedMatches();
		_allMatchesQueryResultList.Content.Clear();
		OVOGetMatchesRequest request = new OVOGetMatchesRequest();
		request.SetupRequest( "Closed" );
		request.OnCompleted += GetActiveMatchesCompleted;
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// Second link of the chain. It appends the Closed results and queries "Opened". A failure, or
	/// null content, at any link raises MatchListFailed and ends the chain.
	/// </summary>
	private void GetActiveMatchesCompleted( RequestResult result, OVOGetMatchesRequest request )
	{
		if ( result == RequestResult.Succeeded && request.RequestTurnBasedMatches.Content != null )
		{
			_allMatchesQueryResultList.Content.AddRange( request.RequestTurnBasedMatches.Content );
			_refreshCompletedStep = MatchRefreshCompleted.ActiveListed;
			OVOGetMatchesRequest openMatchesRequest = new OVOGetMatchesRequest();
			openMatchesRequest.SetupRequest( "Opened" );
			openMatchesRequest.OnCompleted += GetOpenMatchesCompleted;
			UnityService<WWWManager>.Instance.Commit( openMatchesRequest );
		}
		else
		{
			OnMatchListFailed();
		}
	}

	/// <summary>
	/// Appends the Opened results and queries "WaitingInvitees".
	/// </summary>
	private void GetOpenMatchesCompleted( RequestResult result, OVOGetMatchesRequest request )
	{
		if ( result == RequestResult.Succeeded && request.RequestTurnBasedMatches.Content != null )
		{
			_allMatchesQueryResultList.Content.AddRange(request.RequestTurnBasedMatches.Content );
			_refreshCompletedStep = MatchRefreshCompleted.OpenListed;
			OVOGetMatchesRequest waitingInviteesMatchesRequest = new OVOGetMatchesRequest();
			waitingInviteesMatchesRequest.SetupRequest( "WaitingInvitees" );
			waitingInviteesMatchesRequest.OnCompleted += GetWaitingInviteesMatchesCompleted;
			UnityService<WWWManager>.Instance.Commit( waitingInviteesMatchesRequest );
		}
		else
		{
			OnMatchListFailed();
		}
	}

	/// <summary>
	/// Last link. The step marker is set to AllListed before SetMatchList runs, so SetMatchList
	/// also clears stale versus turn retries.
	/// </summary>
	private void GetWaitingInviteesMatchesCompleted( RequestResult result, OVOGetMatchesRequest request )
	{
		if ( result == RequestResult.Succeeded && request.RequestTurnBasedMatches.Content != null )
		{
			_allMatchesQueryResultList.Content.AddRange( request.RequestTurnBasedMatches.Content );
			_refreshCompletedStep = MatchRefreshCompleted.AllListed;

			// Copy to this so that on AllMatchInfoRequestFinished the object for CurrentTurnBasedMatch
			// has the Data from the match instead of being the same object as the card selected.
			SetMatchList( _allMatchesQueryResultList );   
			// Starts the per-slot data fetch only after SetMatchList has rebuilt the slots,
			// because the time slicer walks _turnBasedMatches by index.
			GetEachMatchData();
		}
		else
		{
			OnMatchListFailed();
		}
	}

	/// <summary>
	/// Fetches active and auto-matching legacy matches in parallel. Either callback may finish
	/// first, and both feed CancelLegacyMatches.
	/// </summary>
	public void GetAndRemoveAllLegacyMatches()
	{
		OVOGetLegacyMatchesRequest activeLegacyRequest = new OVOGetLegacyMatchesRequest();
		activeLegacyRequest.SetupRequest( TurnBasedMatchStatus.MATCH_ACTIVE );
		activeLegacyRequest.OnCompleted += GetActiveLegacyMatchesCompleted;
		UnityService<WWWManager>.Instance.Commit( activeLegacyRequest );

		OVOGetLegacyMatchesRequest autoMatchingLegacyRequest = new OVOGetLegacyMatchesRequest();
		autoMatchingLegacyRequest.SetupRequest( TurnBasedMatchStatus.MATCH_AUTO_MATCHING );
		autoMatchingLegacyRequest.OnCompleted += GetAutoMatchingLegacyMatchesCompleted;
		UnityService<WWWManager>.Instance.Commit( autoMatchingLegacyRequest );
	}

	/// <summary>
	/// Marks the active fetch as done and queues cancels for the matches it returned. A failed
	/// fetch leaves the flag false, so LegacyMatchRemoved does not fire.
	/// </summary>
	private void GetActiveLegacyMatchesCompleted( RequestResult result, OVOGetLegacyMatchesRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			_isActiveLegacyMatchesFetched = true;
			CancelLegacyMatches( request.RequestTurnBasedMatches.Result );
		}
	}

	private void GetAutoMatchingLegacyMatchesCompleted( RequestResult result, OVOGetLegacyMatchesRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			_isAutoMatchingLegacyMatchesFetched = true;
			CancelLegacyMatches( request.RequestTurnBasedMatches.Result );
		}
	}

	/// <summary>
	/// The count grows before any cancel is sent, so a fast confirmation cannot make removed equal
	/// queued too early. The check after the loop covers empty results: if both fetches return no
	/// matches, 0 == 0 and the second fetch to finish raises the event with 0.
	/// </summary>
	private void CancelLegacyMatches( List<WWWPlayer.TurnBasedMatch> matches )
	{
		_legacyMatchesCount += matches.Count;
		foreach ( WWWPlayer.TurnBasedMatch match in matches )
		{
			OVOLegacyCancelRequest request = new OVOLegacyCancelRequest();
			request.SetupRequest( match.Id );
			request.OnCompleted += OnCancelLegacyMatchCompleted;
			UnityService<WWWManager>.Instance.Commit( request );
		}

		if ( _legacyMatchesCount == _legacyMatchesRemovedCount && _isActiveLegacyMatchesFetched && _isAutoMatchingLegacyMatchesFetched )
		{
			OnLegacyMatchRemoved( _legacyMatchesRemovedCount );
		}
	}

	/// <summary>
	/// Starts a ghost pass by listing "Closed" matches. Only that status is fetched here, unlike
	/// the three-step refresh.
	/// </summary>
	public void GetAndProcessActiveGhostMatches()
	{
		OVOGetMatchesRequest request = new OVOGetMatchesRequest();
		request.SetupRequest( "Closed" );
		request.OnCompleted += GetActiveGhostMatchesCompleted;
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// The flag is set before SetMatchList so that SetMatchList skips server cancels and the
	/// pending-request work. The handler is subscribed before GetEachMatchData, so every per-slot
	/// response reaches OnGhostMatchDataRetrieved. On failure the flag is cleared again and
	/// MatchListFailed is raised.
	/// </summary>
	private void GetActiveGhostMatchesCompleted( RequestResult result, OVOGetMatchesRequest request )
	{
		_processingGhostMatches = true;
		_ghostMatchesLastRetrieval = 0f;
		_ghostMatchesTotalRefund = 0;
		if ( result == RequestResult.Succeeded && request.RequestTurnBasedMatches.Content != null )
		{
			SetMatchList( request.RequestTurnBasedMatches );
			MatchDataReceived += OnGhostMatchDataRetrieved;
			GetEachMatchData();
		}
		else
		{
			_processingGhostMatches = false;
			OnMatchListFailed();
		}
	}

	/// <summary>
	/// Every response, including the empty id sent on a failed request, restarts the 5 s silence
	/// timer in Update.
	/// </summary>
	private void OnGhostMatchDataRetrieved( string matchId )
	{
		_ghostMatchesLastRetrieval = Time.time;
		if ( !string.IsNullOrEmpty( matchId ) )
		{
			WWWPlayer.TurnBasedMatch match = GetMatch( matchId );
			MatchState matchState = GetMatchState( matchId );
			// Matches that timed out, or that the opponent left, refund the match type's entry fee
			// in soft currency, add it to the running total, and are queued to be left.
			if ( matchState == MatchState.ITimedOut || matchState == MatchState.OpponentTimedOut || matchState == MatchState.OpponentLeft )
			{
				int entryFee = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData( match.GameTypeId ).EntryFee;
				UnityService<PersistentManager>.Instance.ProfileWallet.Deposit( WalletName.SoftCurrency, entryFee, "Versus Betting - Refund" );
				_ghostMatchesTotalRefund += entryFee;

				_ghostMatchesToClear.Add( match );
			}
			else if ( matchState == MatchState.GameComplete && match.GetPlayer2Id() == WWWCache.Instance.LoginUserId )
			{
				_ghostMatchesToClear.Add( match );
			}
		}
	}
	/// <summary>
	/// Ends the ghost pass. It unsubscribes the handler, empties every stored match (so the normal
	/// list has to be fetched again), and reports the total refund.
	/// </summary>
	private void TerminateGhostMatchProcess()
	{
		_processingGhostMatches = false;
		MatchDataReceived -= OnGhostMatchDataRetrieved;
		ClearStoredMatches();
		OnGhostMatchesProcessed( _ghostMatchesTotalRefund );
	}

	/// <summary>
	/// Rebuilds the slots from a server list. Every current match id starts out marked for removal.
	/// Each kept server match is force-updated and unmarked, and whatever is still marked at the
	/// end is dropped. Matches with a status other than the three listed are never added, so they
	/// also drop out of the list.
	/// </summary>
	private void SetMatchList( WWWPlayer.TurnBasedMatchResultList matchList )
	{
		List<string> removeThisMatches = new List<string>();
		List<string> cancelTheseStaleMatches = new List<string>();
		List<string> cancelTheseExpiredWaitingMatches = new List<string>();
		foreach ( WWWPlayer.TurnBasedMatch match in TurnBasedMatches )
		{
			removeThisMatches.Add( match.Id );
		}
		foreach ( WWWPlayer.TurnBasedMatch match in matchList.Result )
		{
			bool addMatch = true;
			if ( match.MatchStatus == "Closed" || 
			     match.MatchStatus == "Opened"	|| 
			     match.MatchStatus == "WaitingInvitees" )
			{
				// For a match not yet in the list, slot lookups inside CalculateMatchState return
				// -1. An Opened match therefore reads as WaitingForJoin on its first listing and
				// can only read as expired once it already holds a slot.
				MatchState matchState = CalculateMatchState( match );
				if ( matchState == MatchState.IDeclined 	|| 
				     matchState == MatchState.ILeft 		|| 
				     matchState == MatchState.IFinished 	)
				{
					addMatch = false;
					// A match the player has declined, left or finished is hidden. It is cancelled
					// on the server only if every participant is Done or Left.
					if ( AllParticipantsFinishedOrLeft(match) )
					{
						cancelTheseStaleMatches.Add( match.Id );
					}
				}
				// An expired Opened match is hidden and cancelled through CancelMatch, whose
				// callback may refund the entry fee.
				if ( matchState == MatchState.WaitingForJoinExpired )
				{
					addMatch = false;
					cancelTheseExpiredWaitingMatches.Add( match.Id );
				}
				if ( addMatch )
				{
					// forceUpdate replaces the slot even if the timestamp has not changed, which
					// also resets its game-data flag. The GetEachMatchData call that follows
					// fetches the data again.
					UpdateMatch( match, false, true );
					removeThisMatches.Remove( match.Id );
				}
			}
		}
		// Server cancels are skipped during a ghost pass, because that pass handles the matches it
		// finds by leaving them.
		if ( _processingGhostMatches == false )
		{
			foreach ( string match in cancelTheseStaleMatches )
			{
				CancelStaleMatch( match );
			}
			foreach ( string match in cancelTheseExpiredWaitingMatches )
			{
				CancelMatch( match );
			}
			if ( cancelTheseExpiredWaitingMatches.Count > 0 )
			{
				OnExpiredWaitingMatchRemoved();
			}
		}
		// Removals happen after all updates and without notification. A single
		// MatchListDataChanged is raised below.
		foreach ( string match in removeThisMatches )
		{
			RemoveMatchFromList( match, false );
		}
		// Pending-request cleanup, re-attaching pending results, the list-changed event and
		// resuming the queue run only outside a ghost pass. The queue resumes after listeners have
		// seen the new list.
		if ( !_processingGhostMatches )
		{
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearOrphanedNetworkRequests();
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearStaleNetworkRequests();
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingResultsToTurnBasedMatchManager();
			OnMatchListDataChanged();
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(false);
			if ( _refreshCompletedStep == MatchRefreshCompleted.AllListed )
			{
				UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClearStaleVersusTurnRetries();
			}
		}
	}

	/// <summary>
	/// Runs two independent jobs each frame: time-sliced match-data requests and the ghost-match
	/// drain.
	/// </summary>
	public override void Update()
	{
		if ( _startingTimeSliceMatchInfoRequest )
		{
			_cumulateMatchInfoRequestTime += Time.deltaTime;
			// The accumulator and index both start at 0, so the first request goes out on the
			// first frame. With 3 matches, requests go out once the time reaches 0, 0.15 and 0.30
			// s, and MatchInfoRequestFinished is raised at 0.45 s. With no matches it is raised on
			// the first frame.
			if ( _cumulateMatchInfoRequestTime >= kRequestDeltaTime * _currentRequestIndex )
			{
				// The count is read again at every check, so matches removed while slicing shorten
				// the run.
				if ( _currentRequestIndex < _turnBasedMatches.Count )
				{
					GetMatchData( _currentRequestIndex );
					_currentRequestIndex++;
				}
				else
				{
					_startingTimeSliceMatchInfoRequest = false;
					_cumulateMatchInfoRequestTime = 0f;
					_currentRequestIndex = 0;
					OnAllMatchInfoRequestFinished();
				}
			}
		}
		if ( _processingGhostMatches )
		{
			if ( _turnBasedMatches.Count > 0 )
			{
				// Draining starts only after at least one response has arrived and 5 s have passed
				// with no further response.
				if ( _ghostMatchesLastRetrieval > 0 && ( _ghostMatchesLastRetrieval + kGhostMatchRequestTimeOut <= Time.time ) )
				{
					// At most one leave request goes out every 0.15 s. Each successful leave
					// removes its match in OnLeaveCompleted, which is why the slot list empties.
					if ( _ghostMatchesToClear.Count > 0 && _ghostMatchesNextClearTime <= Time.time )
					{
						LeaveMatch( _ghostMatchesToClear[0].Id );
						_ghostMatchesToClear.RemoveAt( 0 );
						_ghostMatchesNextClearTime = Time.time + kRequestDeltaTime;
					}
					else if ( _ghostMatchesToClear.Count <= 0 )
					{
						TerminateGhostMatchProcess();
					}
				}
			}
			else
			{
				// An empty match list, for example when no Closed matches came back, ends the pass
				// at once.
				TerminateGhostMatchProcess();
			}
		}
	}

	/// <summary>
	/// Only arms the time slicer. The requests themselves are sent from Update.
	/// </summary>
	private void GetEachMatchData()
	{
		_startingTimeSliceMatchInfoRequest = true;
		_cumulateMatchInfoRequestTime = 0f;
		_currentRequestIndex = 0;
	}

	/// <summary>
	/// Re-runs the full refresh only after the previous one reached AllListed. Calls made while a
	/// refresh is in progress are ignored.
	/// </summary>
	public void SyncMatches()
	{
		if ( _refreshCompletedStep == MatchRefreshCompleted.AllListed )
		{
			GetAllMatches();
		}
	}

	private void SyncMatchesCompleted( RequestResult result, OVOSyncRequest request )
	{
		_syncRequestOut = false;
		if ( result == RequestResult.Succeeded )
		{
			UpdateMatchList( request.RequestTurnBasedMatches );
		}
	}

	private void UpdateMatchList( WWWPlayer.TurnBasedMatchResultList matchList )
	{
		if ( matchList.Result.Count == 0 )
		{
			return;
		}
		List<string> removeThisMatches = new List<string>();
		foreach ( WWWPlayer.TurnBasedMatch match in matchList.Result )
		{
			bool updateMatch = true;
			if ( match.MatchStatus == "Closed" 	|| 
			     match.MatchStatus == "Opened" 		||
			     match.MatchStatus == "WaitingInvitees"	)
			{
				MatchState matchState = CalculateMatchState( match );
				if ( matchState == MatchState.IDeclined 	|| 
				     matchState == MatchState.ILeft 		|| 
				     matchState == MatchState.IFinished 	)
				{
					updateMatch = false;
				}
				if ( updateMatch )
				{
					UpdateMatch( match, false );
					OnMatchScoresChanged( match );
				}
				else
				{
					removeThisMatches.Add( match.Id );
				}
			}
		}
		foreach ( string match in removeThisMatches )
		{
			RemoveMatchFromList( match, false );
		}
		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearOrphanedNetworkRequests();
		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearStaleNetworkRequests();
		OnMatchListDataChanged();
	}

	/// <summary>
	/// Slot -1 is ignored. Any other slot must be within range, because it is used directly as an
	/// index.
	/// </summary>
	public void GetMatchData( int slotNum )
	{
		if ( slotNum != -1 )
		{
			OVOGetMatchDataRequest request = new OVOGetMatchDataRequest();
			request.SetupRequest( _turnBasedMatches[slotNum].Id );
			request.OnCompleted += OnGetMatchDataCompleted;
			
			UnityService<WWWManager>.Instance.Commit( request );
		}
	}

	public void GetMatchData( string matchId )
	{
		GetMatchData( GetSlotNumFromMatchId( matchId ) );
	}

	/// <summary>
	/// A response carrying an IdMatch stores its data in the slot. A friendly match without data is
	/// marked as received and refreshed from its listed copy. Anything else only raises
	/// MatchDataReceived with the container's id. A failure raises it with an empty id.
	/// </summary>
	private void OnGetMatchDataCompleted( RequestResult result, OVOGetMatchDataRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			int slot = GetSlotNumFromMatchId( request.RequestedMatchId );
			//Does the MatchData already exist? If so, no need to also do an individual match refresh
			if ( slot != -1 && !string.IsNullOrEmpty(request.RequestTurnBasedMatchDataContainer.IdMatch) )
			{
				_gotGameData[slot] = true;
				UpdateMatchInList( request.RequestTurnBasedMatchDataContainer );
				OnMatchDataReceived( request.RequestTurnBasedMatchDataContainer.IdMatch );
			}
			else if ( slot != -1 && _turnBasedMatches[slot].IsFriendlyMatch() )
			{
				_gotGameData[slot] = true;
				UpdateMatchInList( GetMatch( request.RequestedMatchId ) );
				OnMatchDataReceived( request.RequestedMatchId );
			}
			else
			{
				OnMatchDataReceived( request.RequestTurnBasedMatchDataContainer.IdMatch );
			}
		}
		else
		{
			OnMatchDataReceived( string.Empty );
		}
	}

	/// <summary>
	/// Declines the match in the given slot. Slot -1 is ignored. On success the match is removed
	/// with a change notification.
	/// </summary>
	public void DeclineMatch( int slotNum )
	{
		if ( slotNum != -1 )
		{
			OVODeclineRequest request = new OVODeclineRequest();
			request.SetupRequest( _turnBasedMatches[slotNum].Id );
			request.OnCompleted += OnDeclineCompleted;
			
			UnityService<WWWManager>.Instance.Commit( request );
		}
	}

	public void DeclineMatch( string matchId )
	{
		DeclineMatch( GetSlotNumFromMatchId( matchId ) );
	}

	private void OnDeclineCompleted( RequestResult result, OVODeclineRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			RemoveMatchFromList( request.RequestTurnBasedMatch.Id );
		}
	}

	/// <summary>
	/// Cancels by id even if the match has no slot, as SetMatchList does for expired matches.
	/// </summary>
	public void CancelMatch( string matchId )
	{
		OVOCancelRequest request = new OVOCancelRequest();
		request.SetupRequest( matchId );
		request.OnCompleted += OnCancelCompleted;
		
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// After removal, the entry fee is refunded for friendly betting games, and for ranked matches
	/// with fewer than 2 participants. For example, cancelling a ranked match that no one else
	/// joined returns its fee.
	/// </summary>
	private void OnCancelCompleted( RequestResult result, OVOCancelRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			RemoveMatchFromList( request.RequestTurnBasedMatch.Id );
			if ( request.RequestTurnBasedMatch.IsFriendlyBettingGame || 
			    ( request.RequestTurnBasedMatch.IsRankedMatch() && request.RequestTurnBasedMatch.Participants.Count < 2 ) )
			{
				UnityService<PersistentManager>.Instance.ProfileWallet.Deposit( WalletName.SoftCurrency, ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData( request.RequestTurnBasedMatch.GameTypeId ).EntryFee, "Versus Betting - Refund");
			}
		}
	}

	/// <summary>
	/// Only successful cancels are counted. Each one checks the same equality and fetch-flag gate
	/// as CancelLegacyMatches.
	/// </summary>
	private void OnCancelLegacyMatchCompleted( RequestResult result, OVOCancelRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			_legacyMatchesRemovedCount++;
			if ( _legacyMatchesCount == _legacyMatchesRemovedCount && _isActiveLegacyMatchesFetched && _isAutoMatchingLegacyMatchesFetched )
			{
				OnLegacyMatchRemoved( _legacyMatchesRemovedCount );
			}
		}
	}
	/// <summary>
	/// A server-side cancel with no completion handler. The local list has already dropped the
	/// match in SetMatchList.
	/// </summary>
	private void CancelStaleMatch( string matchId )
	{
		OVOCancelRequest request = new OVOCancelRequest();
		request.SetupRequest( matchId );
		UnityService<WWWManager>.Instance.Commit( request );
	}

	public void LeaveMatch( string matchId )
	{
		OVOLeaveRequest request = new OVOLeaveRequest();
		request.SetupRequest( matchId );
		request.OnCompleted += OnLeaveCompleted;
		
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// Unlike the other slot overloads, this one has no -1 guard, so the caller must pass a valid
	/// slot.
	/// </summary>
	public void LeaveMatch( int slot )
	{
		OVOLeaveRequest request = new OVOLeaveRequest();
		request.SetupRequest( _turnBasedMatches[slot].Id );
		request.OnCompleted += OnLeaveCompleted;
		
		UnityService<WWWManager>.Instance.Commit( request );
	}

	private void OnLeaveCompleted( RequestResult result, OVOLeaveRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			RemoveMatchFromList( request.RequestTurnBasedMatch.Id );
		}
	}

	private void OnLeaveTurnCompleted( RequestResult result, OVOLeaveTurnRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			RemoveMatchFromList( request.RequestTurnBasedMatch.Id );
		}
	}
	public void FinishMatch( int slotNum )
	{
		if ( slotNum != -1 )
		{
			OVOFinishRequest request = new OVOFinishRequest();
			request.SetupRequest( _turnBasedMatches[slotNum].Id );
			request.OnCompleted += OnFinishCompleted;
			UnityService<WWWManager>.Instance.Commit( request );
		}
	}

	public void FinishMatch( string matchId )
	{
		FinishMatch( GetSlotNumFromMatchId( matchId ) );
	}

	/// <summary>
	/// The outcome is read while the match still holds its slot, because GetWinningOrLosing reads
	/// slot state. Stats and the versus reward follow, then the match is removed and its pending
	/// entry, keyed by match id, is cleared before the queue moves on.
	/// </summary>
	private void OnFinishCompleted( RequestResult result, OVOFinishRequest request )
	{
		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SentRequestCompleted();
		if ( result == RequestResult.Succeeded )
		{
			WWWPlayer.TurnBasedMatch turnBasedMatch = _turnBasedMatches.Find( item => { return item.Id == request.RequestTurnBasedMatch.Id; } );
			if ( turnBasedMatch != null )
			{
				TurnBasedMatchWinning winning = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing( turnBasedMatch.Id );

				if ( turnBasedMatch.IsRankedMatch() )
				{
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterRankdedGamesPlayed();
				}
				else
				{
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFriendlyGamesPlayed();
					// Friendly matches also count toward the friendly-play achievement, and a win
					// is recorded separately.
					UnityService<AchievementHandler>.Instance.IncrementAchievement( AchievementIdentifier.PlayFriendly1.ToString(), 1 );
					if ( winning == TurnBasedMatchWinning.Winning )
					{
						UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFriendlyGamesWon();
					}
				}
				UnityService<PersistentManager>.Instance.ProfilePlayerStats.GiveVersusReward( turnBasedMatch.Id, winning, false );
			}
			RemoveMatchFromList( request.RequestTurnBasedMatch.Id );
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearPendingNetworkRequest( request.RequestTurnBasedMatch.Id );
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(false);
		}
		else
		{
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(true);
		}
	}

	/// <summary>
	/// Joins the match in the given slot. Slot -1 is ignored.
	/// </summary>
	public void JoinMatch( int slotNum )
	{
		if ( slotNum != -1 )
		{
			OVOJoinRequest request = new OVOJoinRequest();
			request.SetupRequest( _turnBasedMatches[slotNum].Id );
			request.OnCompleted += OnJoinCompleted;

			UnityService<WWWManager>.Instance.Commit( request );
		}
	}

	public void JoinMatch( string matchId )
	{
		JoinMatch( GetSlotNumFromMatchId( matchId ) );
	}

	/// <summary>
	/// Joins by id without needing a slot, as used when the ranked match found has not been listed
	/// yet.
	/// </summary>
	public void JoinRankedMatch( string matchId )
	{
		OVOJoinRequest request = new OVOJoinRequest();
		request.SetupRequest( matchId );
		request.OnCompleted += OnJoinCompleted;
		
		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// A joined match with no slot is added without notification. An existing one is replaced in
	/// place, so its game-data flag is kept. Listeners get the match, or null on failure.
	/// </summary>
	private void OnJoinCompleted( RequestResult result, OVOJoinRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			if ( GetSlotNumFromMatchId( request.RequestTurnBasedMatch.Id ) == -1 )
			{
				UpdateMatch( request.RequestTurnBasedMatch, false );
			}
			else
			{
				UpdateMatchInList( request.RequestTurnBasedMatch );
			}
			OnJoinRequestCompleted( request.RequestTurnBasedMatch );
		}
		else
		{
			OnJoinRequestCompleted( null );
		}
	}

	private void OnParticipantSet( RequestResult result, OVOSetPendingParticipantRequest request )
	{
		if ( result == RequestResult.Succeeded )
		{
			UpdateMatchInList( request.RequestTurnBasedMatch );
		}
	}

	/// <summary>
	/// Does nothing unless the stored state is MyTurn. The pending flag is set before sending, so
	/// GetMatchState reports PendingTurnSubmission until OnSendTurnCompleted clears it.
	/// </summary>
	public void AddAndSendTurnData( int slotNum, int levelNum, int strokes, int points, List<WWWPlayer.TurnBasedMatchScoreInformation> pointActions, bool passTurnToOpponent, LevelReplay levelReplay,
	                               bool finishAfterTurn = false, bool incompleteTurn = false )
	{
		if ( slotNum == -1 || _matchStates[slotNum] != MatchState.MyTurn )
		{
			return;
		}
		WWWPlayer.TurnBasedMatch match = _turnBasedMatches[slotNum];
		_pendingTurnRequest[slotNum] = true;
		AddTurnResult( match.Id, WWWCache.Instance.LoginUserId, levelNum, strokes, points, pointActions );
		SendTurnData( slotNum, levelNum, strokes, passTurnToOpponent, levelReplay, finishAfterTurn, incompleteTurn );
	}

	/// <summary>
	/// Requires game data for the slot and returns silently otherwise. It stores the replay, builds
	/// a summary for the next participant, and queues the turn through the pending-request queue
	/// rather than sending it directly.
	/// </summary>
	public void SendTurnData( int slotNum, int levelNum, int strokes, bool passTurnToOpponent, LevelReplay levelReplay, bool finishAfterTurn = false, bool incompleteTurn = false )
	{
		if ( slotNum == -1 )
		{
			return;
		}
		if ( !_gotGameData[slotNum] )
		{
			return;
		}
		WWWPlayer.TurnBasedMatch match = _turnBasedMatches[slotNum];
		if ( !incompleteTurn ) 
		{
			// A complete turn stores its replay as a deflated Base64 string.
			_turnBasedMatches[slotNum].Data.Data.LastLevelReplayDeflatedInBase64 = ReplayDataUtils.GetDeflatedBase64( levelReplay );
		}
		else if ( !string.IsNullOrEmpty(_turnBasedMatches[slotNum].Data.Data.LastLevelReplayDeflatedInBase64) )
		{
			// An incomplete turn keeps the stored replay but resets it and stores it again. When
			// nothing is stored, the replay field stays empty.
			LevelReplay replay = ReplayDataUtils.GetReplayFromDeflatedBase64(match.Data.Data.LastLevelReplayDeflatedInBase64);
			replay.Reset();
			_turnBasedMatches[slotNum].Data.Data.LastLevelReplayDeflatedInBase64 = ReplayDataUtils.GetDeflatedBase64(replay);
		}
		string nextParticipantId = match.GetNextParticipantIdFromPlayerId( WWWCache.Instance.LoginUserId );
		
		WWWPlayer.TurnBasedMatchSummary summary = new WWWPlayer.TurnBasedMatchSummary();
		string nextPlayerId = match.GetPlayerIdFromParticipantId( nextParticipantId );
		
		// The summary carries the next player's relative score, which GetWinningOrLosing reads
		// back when slot data is missing.
		int pendingScore = match.Data.Data.GetRelativeScoreForPlayerId( nextPlayerId );
		if ( _matchStates[slotNum] == MatchState.GameComplete )
		{
			TurnBasedMatchWinning winning = GetWinningOrLosing( slotNum );
			switch ( winning )
			{
				case TurnBasedMatchWinning.Tied:
					// "tied" is the marker GetWinningOrLosing checks for a draw. An Error outcome
					// leaves both ids at their defaults.
					summary.WinningPlayerId = "tied";
					summary.LosingPlayerId = "tied";
					break;
				
				case TurnBasedMatchWinning.Winning:
					summary.WinningPlayerId = WWWCache.Instance.LoginUserId;
					summary.LosingPlayerId = nextPlayerId;
					break;
				
				case TurnBasedMatchWinning.Losing:
					summary.WinningPlayerId = nextPlayerId;
					summary.LosingPlayerId = WWWCache.Instance.LoginUserId;
					break;
				
				default:
					break;
			}
		}
		else
		{
			// For an ongoing match, the summary records the round length and the position of the
			// opponent's next level.
			int nextLevel = GetNextLevelToPlay( slotNum, nextPlayerId );
			summary.PendingParticipantNumLevelsInRound = match.CustomData.LevelsToPlay.Count;
			summary.PendingParticipantLevelOrdinalToPlay = match.GetLevelOrderInMatch( nextLevel );
		}
		summary.PendingParticipantRelativeScore = pendingScore;
		// On the first level of the match, the player's current rank level is appended to the
		// match data.
		if ( match.GetLevelOrderInMatch( levelNum ) == 1 )
		{
			match.Data.Data.PlayerRankLevels.Add( UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel() );
		}
		// The turn is queued under the match id before it is sent, so a failed send stays in the
		// queue. The in-progress match id is cleared.
		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingTurnResultRequest( match.Id, WWWCache.Instance.LoginUserId, match.Data.Data, summary );
		UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId( string.Empty );
        UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendTurnResultRequest( match.Id );
	}

	public void SendTurnData( string matchId, int levelNum, int strokes, bool passTurnToOpponent, LevelReplay levelReplay )
	{
		int slotNum = GetSlotNumFromMatchId( matchId );
		SendTurnData( slotNum, levelNum, strokes, passTurnToOpponent, levelReplay );
	}

	public void AddAndSendTurnData( string matchId, int levelNum, int strokes, int points, List<WWWPlayer.TurnBasedMatchScoreInformation> pointsAction, bool passTurnToOpponent, LevelReplay levelReplay, bool finishAfterTurn = false, bool incompleteTurn = false )
	{
		int slotNum = GetSlotNumFromMatchId( matchId );
		AddAndSendTurnData( slotNum, levelNum, strokes, points, pointsAction, passTurnToOpponent, levelReplay, finishAfterTurn, incompleteTurn );
	}
	/// <summary>
	/// The match must already hold a slot, because the looked-up index is used directly. The slot
	/// is refreshed only when the data accepted the new turn result.
	/// </summary>
	public void AddTurnResult( string matchId, string playerId, int levelNum, int strokes, int points, List<WWWPlayer.TurnBasedMatchScoreInformation> pointActions )
	{
		WWWPlayer.TurnBasedMatch match = _turnBasedMatches[GetSlotNumFromMatchId(matchId)];
		if ( match.Data.Data.AddTurnResult( playerId, levelNum, strokes, points, pointActions ) )
		{
			UpdateMatchInList( match );
		}
	}

	/// <summary>
	/// Called from the pending-request queue with a stored match id and game data, so a turn can be
	/// sent again after a failure or a restart.
	/// </summary>
	public void SendPendingTurnRequest( TurnBasedPendingNetworkRequest pendingTurnRequest )
	{
		OVOTurnResultRequest request = new OVOTurnResultRequest();
		request.SetupRequest( pendingTurnRequest.MatchId, pendingTurnRequest.GameData );
		request.OnCompleted += OnSendTurnCompleted;

		UnityService<WWWManager>.Instance.Commit( request );
	}

	/// <summary>
	/// On success the slot's pending flag clears and its data is marked as present, the returned
	/// data is applied, the queue entry keyed by match id is removed, and the next request goes
	/// out. A failure passes true to SendNextPendingNetworkRequest.
	/// </summary>
	private void OnSendTurnCompleted( RequestResult result, OVOTurnResultRequest request )
	{
		UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SentRequestCompleted();
		if ( result == RequestResult.Succeeded )
		{
			int slotNum = GetSlotNumFromMatchId( request.RequestTurnBasedMatchDataContainer.IdMatch );
			if ( slotNum != -1 )
			{
				_pendingTurnRequest[slotNum] = false;
				_gotGameData[slotNum] = true;
			}
			UpdateMatchInList( request.RequestTurnBasedMatchDataContainer );
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.ClearPendingNetworkRequest( request.RequestTurnBasedMatchDataContainer.IdMatch );
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(false);
		}
		else
		{
			UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendNextPendingNetworkRequest(true);
		}
	}

	/// <summary>
	/// Merges another copy's turn results into the local match with zero points and no point
	/// actions. It returns whether anything was added and raises MatchScoresChanged only in that
	/// case.
	/// </summary>
	public bool FillMissingTurnData( string matchId, WWWPlayer.TurnBasedMatchFullGameData inGameData )
	{
		WWWPlayer.TurnBasedMatchFullGameTurnDataSorted sortGameData = inGameData.GetSortedTurnData();
		WWWPlayer.TurnBasedMatch match = _turnBasedMatches[GetSlotNumFromMatchId(matchId)];
		bool addedTurnData = false;
		foreach ( string playerId in sortGameData.FullGameTurnDataDict.Keys )
		{
			foreach ( WWWPlayer.TurnBasedMatchTurnResultData turnResult in sortGameData.FullGameTurnDataDict[playerId] )
			{
				if ( match.Data.Data.AddTurnResult( playerId, turnResult.LevelNumber, turnResult.Strokes, 0, null ) )
				{
					addedTurnData = true;
				}
			}
		}
		if ( addedTurnData )
		{
			OnMatchScoresChanged( match );
		}
		return addedTurnData;
	}

	/// <summary>
	/// Returns true if any turn in inGameData, identified by player and level, is missing locally.
	/// The check does not change local data.
	/// </summary>
	public bool CheckForMissingTurnData( string matchId, WWWPlayer.TurnBasedMatchFullGameData inGameData )
	{
		WWWPlayer.TurnBasedMatch match = _turnBasedMatches[GetSlotNumFromMatchId(matchId)];
		bool missingTurnData = false;
		foreach ( WWWPlayer.TurnBasedMatchTurnResultData turnResult in inGameData.TurnData )
		{
			if ( !match.Data.Data.ContainsTurnResult(turnResult.PlayerId, turnResult.LevelNumber ) )
			{
				missingTurnData = true;
			}
		}
		return missingTurnData;
	}
	/// <summary>
	/// Empties all per-slot lists and the notifier, resets the selection, and raises a single
	/// list-changed event.
	/// </summary>
	private void ClearStoredMatches()
	{
		_currentTurnBasedMatch = new WWWPlayer.TurnBasedMatch();
		_matchStates.Clear();
		_turnBasedMatches.Clear();
		_gotGameData.Clear();
		_pendingTurnRequest.Clear();
		_turnNotifier.Clear();
		OnMatchListDataChanged();
	}

	/// <summary>
	/// An unknown match is appended. A known match is replaced only when its timestamp is newer or
	/// the update is forced. For example, an incoming 09:59 copy of a match stored at 10:00 is
	/// ignored unless forceUpdate is set.
	/// </summary>
	private void UpdateMatch( WWWPlayer.TurnBasedMatch match, bool notify = true, bool forceUpdate = false )
	{
		int slotNum = GetSlotNumFromMatchId(match.Id);
		bool addedMatch = false;
		if ( slotNum == -1 )
		{
			addedMatch = true;
			// The match and its data flag are appended before the state is computed, because
			// CalculateMatchState looks up the slot and indexes _gotGameData.
			_turnBasedMatches.Add( match );
			_gotGameData.Add( false );
			_matchStates.Add(CalculateMatchState(match));
			_pendingTurnRequest.Add( UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest( match.Id ) != null );
		}
		else if ( match.Timestamp > _turnBasedMatches[slotNum].Timestamp || forceUpdate )
		{
			addedMatch = true;
			_turnBasedMatches[slotNum] = match;
			// The flag is reset before the state is recomputed, so a replaced match is not judged
			// complete from its level data until the data is fetched again.
			_gotGameData[slotNum] = false;
			_matchStates[slotNum] = CalculateMatchState(match);
			_pendingTurnRequest[slotNum] = UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest( match.Id ) != null;
		}
		if ( notify && addedMatch )
		{
			OnMatchListDataChanged();
		}
	}

	/// <summary>
	/// Unknown ids are ignored. A known match also loses its turn-notifier entry.
	/// </summary>
	private void RemoveMatchFromList( string matchId, bool notify = true )
	{
		WWWPlayer.TurnBasedMatch turnBasedMatch = _turnBasedMatches.Find( item => { return item.Id == matchId; } );
		if ( turnBasedMatch != null )
		{
			int slotNum = GetSlotNumFromMatchId( matchId );
			RemoveMatchFromList( slotNum, notify );
			_turnNotifier.Remove( matchId );
		}
	}

	/// <summary>
	/// Clears the selection if it points at this slot, then removes the same index from all four
	/// parallel lists to keep them aligned.
	/// </summary>
	private void RemoveMatchFromList( int slot, bool notify = true )
	{
		if ( _turnBasedMatches[slot].Id == CurrentTurnBasedMatch.Id )
		{
			_currentTurnBasedMatch = new WWWPlayer.TurnBasedMatch();
		}
		_turnBasedMatches.RemoveAt( slot );
		_gotGameData.RemoveAt( slot );
		_matchStates.RemoveAt( slot );
		_pendingTurnRequest.RemoveAt( slot );
		if ( notify )
		{
			OnMatchListDataChanged();
		}
	}

	/// <summary>
	/// Replaces the slot's match and recomputes its state without resetting the data flag. The
	/// selection follows the new object, and MatchScoresChanged is raised.
	/// </summary>
	private void UpdateMatchInList( WWWPlayer.TurnBasedMatch match )
	{
		int slotNum = GetSlotNumFromMatchId( match.Id );
		if ( slotNum != -1 )
		{
			_turnBasedMatches[slotNum] = match;
			_matchStates[slotNum] = CalculateMatchState( match );
			if ( match.Id == _currentTurnBasedMatch.Id )
			{
				_currentTurnBasedMatch = match;
			}
			OnMatchScoresChanged( match );
		}
	}

	/// <summary>
	/// Puts the new data container on the existing match object and recomputes its state. The turn
	/// notifier only sees the change when push notifications are not registered.
	/// </summary>
	private void UpdateMatchInList( WWWPlayer.TurnBasedMatchGameDataContainer gameDataContainer )
	{
		int slotNum = GetSlotNumFromMatchId( gameDataContainer.IdMatch );
		if ( slotNum != -1 )
		{
			WWWPlayer.TurnBasedMatch match = _turnBasedMatches[slotNum];
			match.Data = gameDataContainer;
			_matchStates[slotNum] = CalculateMatchState( match );
			if ( gameDataContainer.IdMatch == _currentTurnBasedMatch.Id )
			{
				_currentTurnBasedMatch = match;
			}
			OnMatchScoresChanged( match );
			if ( !UnityService<PNService>.Instance.IsRegistered )
			{
				_turnNotifier.ProcessMatchInfo( match, _matchStates[slotNum] );
			}
		}
	}

	private MatchState CalculateMatchState( WWWPlayer.TurnBasedMatch match )
	{
		MatchState matchState = MatchState.None;
		// Closed matches are judged from participant statuses, then the winner in the summary,
		// then level progress and turn timers.
		if ( match.MatchStatus == "Closed" )
		{
			List<WWWPlayer.TurnBasedPlayerStatus> participantsToIgnore = match.GetParticipantsToIgnore();
			int participantsJoined = 0;
			foreach ( WWWPlayer.TurnBasedPlayerStatus participant in match.PlayersStatus )
			{
				// The player's own Left, Done or Declined status returns at once. Joined adds to
				// the joined count.
				if ( participant.IdPlayer == WWWCache.Instance.LoginUserId )
				{
					if ( participant.MatchingStatus == "Left" )
					{
						return MatchState.ILeft;
					}
					else if ( participant.MatchingStatus == "Done" )
					{
						return MatchState.IFinished;
					}
					else if ( participant.MatchingStatus == "Declined" )
					{
						return MatchState.IDeclined;
					}
					else if ( participant.MatchingStatus == "Joined" )
					{
						participantsJoined++;
					}
				}
				else if ( !participantsToIgnore.Contains(participant) )
				{
					if ( participant.MatchingStatus == "Declined" )
					{
						matchState = MatchState.OpponentDeclined;
					}
					else if ( participant.MatchingStatus == "Left" )
					{
						matchState = MatchState.OpponentLeft;
					}
					else if ( participant.MatchingStatus == "Joined" || participant.MatchingStatus == "Done" )
					{
						participantsJoined++;
					}
				}
			}
			// A winner id already in the summary makes the match GameComplete, whatever the
			// participants' statuses are.
			if ( match.Data.Data.Summary.WinningPlayerId.Length > 0 )
			{
				return MatchState.GameComplete;
			}
			if ( matchState == MatchState.OpponentDeclined || matchState == MatchState.OpponentLeft || matchState == MatchState.OpponentTimedOut )
			{
				return matchState;
			}
			// Continues only when every non-ignored participant has joined. For example, with 2
			// players, none ignored and both Joined, the count is 2 == 2 - 0.
			if ( participantsJoined == match.PlayersStatus.Count - participantsToIgnore.Count && matchState == MatchState.None )
			{
				int slot = GetSlotNumFromMatchId( match.Id );
				// Level progress is checked only once game data for the slot has arrived.
				if ( slot != -1 && _gotGameData[slot] )
				{
					WWWPlayer.TurnBasedMatchFullGameTurnDataSorted playerSortedTurnData = _turnBasedMatches[slot].Data.Data.GetSortedTurnData();
					int numPlayersFinished = 0;
					foreach ( string playerId in playerSortedTurnData.FullGameTurnDataDict.Keys )
					{
						int lastLevelPlayed = GetLastLevelPlayed( slot, playerId );
						// A player counts as finished when their last level played is the last
						// entry in LevelsToPlay. With [19, 20, 21], a last level of 21 counts.
						if ( lastLevelPlayed == _turnBasedMatches[slot].CustomData.LevelsToPlay[_turnBasedMatches[slot].CustomData.LevelsToPlay.Count - 1] )
						{
							numPlayersFinished++;
						}
					}
					// Only players who have turn data are counted, so every non-ignored player
					// must have finished the final level.
					if ( numPlayersFinished == _turnBasedMatches[slot].PlayersStatus.Count - participantsToIgnore.Count )
					{
						return MatchState.GameComplete;
					}
				}
				if ( match.PendingPlayerId == WWWCache.Instance.LoginUserId )
				{
					// When less than zero time is left on the turn, the match reads as a timeout
					// for whoever is pending.
					if ( GetTurnTimeRemaining( match.Id ).Ticks <= 0 )
					{
						matchState = MatchState.ITimedOut;
					}
					else
					{
						matchState = MatchState.MyTurn;
					}
				}
				else
				{
					if ( GetTurnTimeRemaining( match.Id ).Ticks <= 0 )
					{
						matchState = MatchState.OpponentTimedOut;
					}
					else
					{
						matchState = MatchState.NotMyTurn;
					}
				}
			}
		}
		else if ( match.MatchStatus == "Opened" )
		{
			// Opened matches wait for a join. They read as expired only when they already hold a
			// slot and the turn timer has run out.
			matchState = MatchState.WaitingForJoin;
			int slot = GetSlotNumFromMatchId( match.Id );
			if ( slot != -1 )
			{
				if ( GetTurnTimeRemaining( match.Id ).Ticks <= 0 )
				{
					matchState = MatchState.WaitingForJoinExpired;
				}
			}
		}
		else if ( match.MatchStatus == "WaitingInvitees" )
		{
			// The player's own Declined or Invited status returns at once. Otherwise the state
			// comes from the last participant examined, so the order of PlayersStatus matters.
			foreach ( WWWPlayer.TurnBasedPlayerStatus participant in match.PlayersStatus )
			{
				if ( participant.IdPlayer == WWWCache.Instance.LoginUserId )
				{
					if ( participant.MatchingStatus == "Declined" )
					{
						return MatchState.IDeclined;
					}
					else if ( participant.MatchingStatus == "Invited" )
					{
						return MatchState.IAmInvited;
					}
					else if ( participant.MatchingStatus == "Joined" )
					{
						matchState = MatchState.WaitingForJoin;
					}
				}
				else
				{
					if ( participant.MatchingStatus == "Declined" )
					{
						matchState = MatchState.OpponentDeclined;
					}
					else if ( participant.MatchingStatus == "Invited" )
					{
						matchState = MatchState.WaitingForJoin;
					}
					else if ( participant.MatchingStatus == "Joined" )
					{
						matchState = MatchState.IAmInvited;
					}
				}
			}
		}
		// A match whose status is none of the three handled here reads as None.
		return matchState;
	}

	/// <summary>
	/// True only if every participant is Done or Left. An empty participant list gives true.
	/// </summary>
	private bool AllParticipantsFinishedOrLeft( WWWPlayer.TurnBasedMatch match )
	{
		bool finishedOrLeft = true;
		foreach ( WWWPlayer.TurnBasedPlayerStatus participant in match.PlayersStatus )
		{
			if ( participant.MatchingStatus != "Done" && participant.MatchingStatus != "Left" )
			{
				finishedOrLeft = false;
				break;
			}
		}
		return finishedOrLeft;
	}

	/// <summary>
	/// A slot of -1 reports no data instead of indexing.
	/// </summary>
	public bool HasMatchData( int slot )
	{
		if ( slot != -1 )
		{
			return _gotGameData[slot];
		}
		return false;
	}

	public bool HasMatchData( string matchId )
	{
		return HasMatchData( GetSlotNumFromMatchId(matchId) );
	}

	/// <summary>
	/// Prefers the data container's timestamp and falls back to the match's own when that is the
	/// default value. An unknown match returns DateTime(0), which puts its remaining time far below
	/// zero.
	/// </summary>
	public DateTime GetMatchUpdateTimestamp( string matchId )
	{
		int slotNum = GetSlotNumFromMatchId( matchId );
		if ( slotNum == -1 )
		{
			return new DateTime(0);
		}
		return _turnBasedMatches[slotNum].Data.Timestamp != default(DateTime) ? _turnBasedMatches[slotNum].Data.Timestamp : _turnBasedMatches[slotNum].Timestamp;
	}

	/// <summary>
	/// The turn limit is 24 hours, or 60 seconds with the fast-timeout cheat. For example, an
	/// update at 08:00 checked at 20:00 server time leaves 12 hours.
	/// </summary>
	public TimeSpan GetTurnTimeRemaining( string matchId )
	{
		TimeSpan timeLimit = TimeSpan.FromHours( 24 );
		if ( Cheats.EnableFastTurnTimeOut )
		{
			timeLimit = TimeSpan.FromSeconds( 60 );
		}
		return ( GetMatchUpdateTimestamp(matchId) + timeLimit ) - WWWCache.Instance.GetServerTime();
	}

	public WWWPlayer.TurnBasedMatch GetMatch( string matchId )
	{
		int slotNum = GetSlotNumFromMatchId( matchId );
		if ( slotNum != -1 )
		{
			return _turnBasedMatches[slotNum];
		}
		return null;
	}

	/// <summary>
	/// A local pending flag, or any queued network request for the match, overrides the stored
	/// state with PendingTurnSubmission.
	/// </summary>
	public MatchState GetMatchState( int slot )
	{
		if ( slot == -1 )
		{
			return MatchState.None;
		}
		if ( _pendingTurnRequest[slot] || UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest( _turnBasedMatches[slot].Id ) != null )
		{
			return MatchState.PendingTurnSubmission;
		}
		return _matchStates[slot];
	}

	public MatchState GetMatchState( string matchId )
	{
		return GetMatchState( GetSlotNumFromMatchId(matchId) );
	}

	/// <summary>
	/// Returns the level after the player's last one in LevelsToPlay. With [19, 20, 21], a last
	/// level of 20 gives 21, a last level of 21 gives -1, and no turns give 19. A last level
	/// missing from the list makes IndexOf return -1, so the result is the first entry.
	/// </summary>
	public int GetNextLevelToPlay( int slotNum, string playerId )
	{
		if ( slotNum == -1 )
		{
			return -1;
		}
		WWWPlayer.TurnBasedMatchFullGameTurnDataSorted playerSortedTurnData = _turnBasedMatches[slotNum].Data.Data.GetSortedTurnData();
		if ( playerSortedTurnData.FullGameTurnDataDict.ContainsKey(playerId) )
		{
			int levelPlayed = playerSortedTurnData.FullGameTurnDataDict[playerId][playerSortedTurnData.FullGameTurnDataDict[playerId].Count - 1].LevelNumber;
			int nextLevelIndex = _turnBasedMatches[slotNum].CustomData.LevelsToPlay.IndexOf( levelPlayed );
			if ( nextLevelIndex < _turnBasedMatches[slotNum].CustomData.LevelsToPlay.Count - 1 )
			{
				return _turnBasedMatches[slotNum].CustomData.LevelsToPlay[nextLevelIndex + 1];
			}
			return -1;
		}
		return _turnBasedMatches[slotNum].CustomData.LevelsToPlay[0];
	}

	public int GetNextLevelToPlay( string matchId, string playerId )
	{
		return GetNextLevelToPlay( GetSlotNumFromMatchId(matchId), playerId );
	}

	/// <summary>
	/// Uses the selected match. An empty selection maps to slot -1 and returns -1.
	/// </summary>
	public int GetNextLevelToPlay( string playerId )
	{
		return GetNextLevelToPlay( GetSlotNumFromMatchId(_currentTurnBasedMatch.Id), playerId );
	}

	/// <summary>
	/// Returns 0 for an unknown slot or a player with no turns. Otherwise it returns the level of
	/// the last entry in the player's sorted turn data.
	/// </summary>
	public int GetLastLevelPlayed( int slotNum, string playerId )
	{
		if ( slotNum == -1 )
		{
			return 0;
		}
		WWWPlayer.TurnBasedMatchFullGameTurnDataSorted playerSortedTurnData = _turnBasedMatches[slotNum].Data.Data.GetSortedTurnData();
		if ( playerSortedTurnData.FullGameTurnDataDict.ContainsKey(playerId) )
		{
			return playerSortedTurnData.FullGameTurnDataDict[playerId][playerSortedTurnData.FullGameTurnDataDict[playerId].Count - 1].LevelNumber;
		}
		return 0;
	}

	public int GetLastLevelPlayed( string matchId, string playerId )
	{
		return GetLastLevelPlayed( GetSlotNumFromMatchId(matchId), playerId );
	}

	/// <summary>
	/// Linear search by id. The returned index is valid for all four parallel lists.
	/// </summary>
	public int GetSlotNumFromMatchId( string matchId )
	{
		for ( int i = 0; i < _turnBasedMatches.Count; i++ )
		{
			if ( _turnBasedMatches[i].Id == matchId )
			{
				return i;
			}
		}
		return -1;
	}

	public string GetOpponentName( int slotNum )
	{
		if ( slotNum == -1 )
		{
			return string.Empty;
		}
		return _turnBasedMatches[slotNum].GetOpponentName();
	}

	public string GetOpponentPlayerId( int slotNum )
	{
		if ( slotNum == -1 )
		{
			return string.Empty;
		}
		return _turnBasedMatches[slotNum].GetOpponentPlayerId();
	}

	public string GetOpponentPlayerId( string matchId )
	{
		return GetOpponentPlayerId( GetSlotNumFromMatchId(matchId) );
	}

	/// <summary>
	/// Reads through GetMatchState, so a pending submission shows as a submit message. Slot -1 maps
	/// to None and returns an empty string without indexing.
	/// </summary>
	public string GetMatchStatusString( int slotNum )
	{
		switch ( GetMatchState(slotNum) )
		{
			case MatchState.IAmInvited:
				return Localization.instance.Get("id_versus_invite_friendly_pending");
			
			case MatchState.WaitingForJoin:
			case MatchState.WaitingForJoinExpired:
				if ( _turnBasedMatches[slotNum].IsRankedMatch() )
				{
					return Localization.instance.Get("id_versus_not_your_turn");
				}
				return Localization.instance.Get("id_versus_invite_pending");
			
			case MatchState.OpponentDeclined:
				return Localization.instance.Get("id_versus_opponent_declined");
			
			case MatchState.OpponentLeft:
				return Localization.instance.Get("id_versus_opponent_left");
			
			case MatchState.OpponentTimedOut:
				return Localization.instance.Get("id_versus_opponent_timeout");
			
			case MatchState.ITimedOut:
				return Localization.instance.Get("id_versus_my_timeout");
			
			case MatchState.MyTurn:
				return Localization.instance.Get("id_versus_my_turn");
			
			case MatchState.NotMyTurn:
				if ( _turnBasedMatches[slotNum].IsRankedMatch() )
				{
					return Localization.instance.Get("id_versus_opponent_turn");
				}
				return Localization.instance.Get("id_versus_friend_turn");
			
			case MatchState.GameComplete:
				// A finished match whose reward has not been collected asks the player to see the
				// results before it shows won, lost or tied.
				if ( !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasReceivedVersusReward( _turnBasedMatches[slotNum].Id ) )
				{
					return Localization.instance.Get("id_versus_see_results");
				}
				if ( _turnBasedMatches[slotNum].Summary.WinningPlayerId == WWWCache.Instance.LoginUserId )
				{
					return Localization.instance.Get("id_versus_you_won");
				}
				if ( _turnBasedMatches[slotNum].Summary.LosingPlayerId == WWWCache.Instance.LoginUserId )
				{
					return Localization.instance.Get("id_versus_you_lost");
				}
				return Localization.instance.Get("id_versus_tied_game");
			
			case MatchState.PendingTurnSubmission:
				return Localization.instance.Get("id_versus_submit_pending");
			
			case MatchState.AllJoinedNotStarted:
				return Localization.instance.Get("id_versus_join_not_started");
			
			case MatchState.None:
				return string.Empty;
			
			default:
				return Localization.instance.Get("id_versus_turn_based_status_string_error");
		}
	}

	public string GetMatchStatusString( string matchId )
	{
		return GetMatchStatusString( GetSlotNumFromMatchId(matchId) );
	}

	public string GetOpponentName( string matchId )
	{
		return GetOpponentName( GetSlotNumFromMatchId(matchId)) ;
	}
	
	/// <summary>
	/// Out-of-range slots are ignored and -1 clears the selection. Selecting a slot without data
	/// starts a fetch, and UpdateMatchInList replaces the selection when the data arrives.
	/// </summary>
	public void SelectMatch( int slotNum )
	{
		if ( slotNum >= _turnBasedMatches.Count )
		{
			return;
		}
		if ( slotNum == -1 )
		{
			_currentTurnBasedMatch = new WWWPlayer.TurnBasedMatch();
		}
		else
		{
			if ( !_gotGameData[slotNum] )
			{
				GetMatchData( _turnBasedMatches[slotNum].Id );
			}
			_currentTurnBasedMatch = _turnBasedMatches[slotNum];
		}
	}

	public void SelectMatch( string matchId )
	{
		SelectMatch( GetSlotNumFromMatchId(matchId) );
	}

	/// <summary>
	/// Level numbers are courseIndex * 18 + hole (1 to 18). For courseIndex 2, Holes9In gives 37 to
	/// 45 and Holes9Out gives 46 to 54.
	/// </summary>
	public List<int> GetLevelsForMatch( RoundLength roundLength, int courseIndex )
	{
		List<int> retVal = new List<int>();
		switch ( roundLength )
		{
			case RoundLength.Holes18:
				for ( int i = 0; i < 18; i++ )
				{
					retVal.Add( courseIndex * 18 + (i + 1) );
				}
				break;
			
			case RoundLength.Holes9In:
				for ( int i = 0; i < 9; i++ )
				{
					retVal.Add( courseIndex * 18 + (i + 1) );
				}
				break;
			
			case RoundLength.Holes9Out:
				for ( int i = 9; i < 18; i++ )
				{
					retVal.Add( courseIndex * 18 + (i + 1) );
				}
				break;
			
			case RoundLength.Random3:
				for ( int i = 0; i < 18; i++ )
				{
					retVal.Add( courseIndex * 18 + (i + 1) );
				}
				// Random3 removes random entries from the 18 until 3 remain, so the result stays
				// in ascending order.
				while ( retVal.Count > 3 )
				{
					retVal.RemoveAt( UnityEngine.Random.Range(0, retVal.Count) );
				}
				break;
			
			default:
				break;
		}
		return retVal;
	}

	/// <summary>
	/// Builds one hole per entry in the course pool. It pairs shuffled course index i with shuffled
	/// par i and picks a random level of that par that has not already been chosen, then sorts the
	/// result.
	/// </summary>
	public List<int> GetLevelsForMatch( VersusGameHoleSettings availableHoleSettings )
	{
		List<int> retVal = new List<int>();
		List<int> courseIndexPool = new List<int>();
		List<ParType> parPool = new List<ParType>();

		// Populate the courseIndexPool with course indexes based on the number of holes per course we have.
		for ( int i = 0; i < availableHoleSettings.AvailableCourses.Count; i++ )
		{
			for ( int j = 0; j < availableHoleSettings.HoleAmountPerCourse[i]; j++ )
			{
				// Courses are stored 1-based and converted to 0-based indexes. For example,
				// AvailableCourses [1, 3] with HoleAmountPerCourse [2, 1] gives the pool [0, 0,
				// 2].
				courseIndexPool.Add( availableHoleSettings.AvailableCourses[i] - 1 );
			}
		}
		
		// Populate the parPool based on the number of holes we have per par.
		for ( int i = 0; i < availableHoleSettings.AvailableParTypes.Count; i++ )
		{
			for ( int j = 0; j < availableHoleSettings.HoleAmountPerParType[i]; j++ )
			{
				parPool.Add( availableHoleSettings.AvailableParTypes[i] );
			}
		}
		
		// Shuffle the pool lists.
		Utilities.Shuffle( courseIndexPool );
		Utilities.Shuffle( parPool );
		
		// The par pool is indexed in step with the course pool, so it must hold at least as many
		// entries.
		for ( int i = 0; i < courseIndexPool.Count; i++ )
		{
			List<LevelInfo> possibleHoles = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(courseIndexPool[i]).Levels.FindAll( x => x.Par == (int)parPool[i] && !retVal.Contains(x.LevelNumber) );

			retVal.Add(possibleHoles[UnityEngine.Random.Range(0, possibleHoles.Count)].LevelNumber);
		}
		retVal.Sort();
		return retVal;
	}
	/// <summary>
	/// Copies the match's cup, pin, tee and wind-speed settings into the level, then decides
	/// whether to roll new wind or reuse the wind stored on the match.
	/// </summary>
	public void ConfigureLevelWithSlotSettings( int slotNum, LevelInfo levelInfo )
	{
		levelInfo.CupSize = _turnBasedMatches[slotNum].CustomData.CupSize;
		levelInfo.HolePlacementDifficulty = _turnBasedMatches[slotNum].CustomData.PinPlacement;
		levelInfo.SetTeePosition( _turnBasedMatches[slotNum].CustomData.TeeStartPosition );
		levelInfo.LevelWindSpeed = _turnBasedMatches[slotNum].CustomData.WindSpeedRange;
		WWWPlayer.TurnBasedMatchFullGameTurnDataSorted playerSortedTurnData = _turnBasedMatches[slotNum].Data.Data.GetSortedTurnData();
		
		// Determines whether to randomize the wind parameters based.
		// If it is not Intro, or we are in Replay mode, we use the RandomizeLevelParameters flag and use it to set the wind from turn based match settings.
		bool? animGroupIntro;
		animGroupIntro = null;
		if ( UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay )
		{
			animGroupIntro = false;
		}
		else if ( playerSortedTurnData.FullGameTurnDataDict.Keys.Count == 0 )
		{
			// No turn data at all means the round starts fresh, so the wind is randomized.
			animGroupIntro = true;
		}
		else if ( playerSortedTurnData.FullGameTurnDataDict.Keys.Count < _turnBasedMatches[slotNum].Participants.Count )
		{
			// When some participants have no turns yet, the stored wind is reused so they play the
			// same conditions.
			animGroupIntro = false;
		}
		else
		{
			// When everyone has played, equal turn counts mean a new round, which is randomized.
			// Unequal counts mean someone is catching up and reuses the stored wind.
			animGroupIntro = true;
			int playersTurn = -1;
			foreach ( string playerId in playerSortedTurnData.FullGameTurnDataDict.Keys )
			{
				if ( playersTurn == -1 )
				{
					playersTurn = playerSortedTurnData.FullGameTurnDataDict[playerId].Count;
				}
				else if ( playersTurn != playerSortedTurnData.FullGameTurnDataDict[playerId].Count )
				{
					animGroupIntro = false;
					break;
				}
			}
		}
		
		// One branch above always assigns the flag, so exactly one of these two branches runs.
		if ( animGroupIntro == true )
		{
			UnityService<TransientDataManager>.Instance.RandomizeLevelParameters = true;
		}
		else if ( animGroupIntro == false )
		{
			UnityService<TransientDataManager>.Instance.RandomizeLevelParameters = false;
			levelInfo.WindDirection = _turnBasedMatches[slotNum].CustomData.WindDirection.ToUEVector3();
			levelInfo.WindForce = _turnBasedMatches[slotNum].CustomData.WindForce;
		}
	}

	public void ConfigureLevelWithCurrentSlotSettings( LevelInfo levelInfo ) 
	{
		ConfigureLevelWithSlotSettings( GetSlotNumFromMatchId(_currentTurnBasedMatch.Id), levelInfo);
	}

	/// <summary>
	/// An opponent who left or timed out counts as a win. With game data, a positive relative score
	/// means losing and a negative one winning, and a tie on score is broken by relative points,
	/// where a positive value wins.
	/// </summary>
	public TurnBasedMatchWinning GetWinningOrLosing( int slot )
	{
		if ( slot == -1 )
		{
			return TurnBasedMatchWinning.Error;
		}
		if ( _matchStates[slot] == MatchState.OpponentLeft || _matchStates[slot] == MatchState.OpponentTimedOut )
		{
			return TurnBasedMatchWinning.Winning;
		}
		if ( _gotGameData[slot] )
		{
			int relativeScore = _turnBasedMatches[slot].Data.Data.GetRelativeScoreForPlayerId( WWWCache.Instance.LoginUserId );
			if ( relativeScore > 0 )
			{
				return TurnBasedMatchWinning.Losing;
			}
			else if ( relativeScore < 0 )
			{
				return TurnBasedMatchWinning.Winning;
			}
			int relativePoints = _turnBasedMatches[slot].Data.Data.GetRelativePointsForPlayerId( WWWCache.Instance.LoginUserId );
			if ( relativePoints > 0 )
			{
				return TurnBasedMatchWinning.Winning;
			}
			else if ( relativePoints < 0 )
			{
				return TurnBasedMatchWinning.Losing;
			}
			return TurnBasedMatchWinning.Tied;
		}
		else
		{
			// Without game data, the result comes from the summary's pending relative score, which
			// belongs to the pending player. Its sign is read the other way round when it is not
			// the player's turn.
			if ( _matchStates[slot] == MatchState.MyTurn )
			{
				if ( _turnBasedMatches[slot].Summary.PendingParticipantRelativeScore < 0 )
				{
					return TurnBasedMatchWinning.Winning;
				}
				else if ( _turnBasedMatches[slot].Summary.PendingParticipantRelativeScore > 0 )
				{
					return TurnBasedMatchWinning.Losing;
				}
				return TurnBasedMatchWinning.Tied;
			}
			else if ( _matchStates[slot] == MatchState.NotMyTurn )
			{
				if ( _turnBasedMatches[slot].Summary.PendingParticipantRelativeScore > 0 )
				{
					return TurnBasedMatchWinning.Winning;
				}
				else if ( _turnBasedMatches[slot].Summary.PendingParticipantRelativeScore < 0 )
				{
					return TurnBasedMatchWinning.Losing;
				}
				return TurnBasedMatchWinning.Tied;
			}
			else if ( _matchStates[slot] == MatchState.GameComplete )
			{
				// A finished match without data is judged by the winner and loser ids in the
				// summary and the "tied" marker. Any other case returns Error.
				if ( _turnBasedMatches[slot].Summary.WinningPlayerId == WWWCache.Instance.LoginUserId )
				{
					return TurnBasedMatchWinning.Winning;
				}
				else if ( _turnBasedMatches[slot].Summary.LosingPlayerId == WWWCache.Instance.LoginUserId )
				{
					return TurnBasedMatchWinning.Losing;
				}
				else if ( _turnBasedMatches[slot].Summary.WinningPlayerId == "tied" )
				{
					return TurnBasedMatchWinning.Tied;
				}
			}
		}
		return TurnBasedMatchWinning.Error;
	}

	public TurnBasedMatchWinning GetWinningOrLosing( string matchId )
	{
		return GetWinningOrLosing( GetSlotNumFromMatchId(matchId) );
	}

	/// <summary>
	/// False until the full refresh has finished. After that, every ranked slot must have its game
	/// data.
	/// </summary>
	public bool HasMatchDataForAllRankedMatches()
	{
		if ( _refreshCompletedStep != MatchRefreshCompleted.AllListed )
		{
			return false;
		}
		for ( int i = 0; i < _turnBasedMatches.Count; i++ )
		{
			if ( _turnBasedMatches[i].IsRankedMatch() && !HasMatchData(i) )
			{
				return false;
			}
		}
		return true;
	}

	public bool HasListedAllMatches()
	{
		return _refreshCompletedStep == MatchRefreshCompleted.AllListed;
	}

	/// <summary>
	/// Matches are told apart by the creation timestamp stored in their custom data, which must be
	/// exactly equal.
	/// </summary>
	public bool MatchIsNotAlreadyCreated( DateTime time )
	{
		return _turnBasedMatches.Find( x => x.CustomData.CreationTimeStamp == time ) == null;
	}

	public WWWPlayer.TurnBasedMatch GetMatchByCreationTimeStamp( DateTime time )
	{
		return _turnBasedMatches.Find( x => x.CustomData.CreationTimeStamp == time );
	}

	/// <summary>
	/// Sets the refresh marker back to None, which blocks SyncMatches and the AllListed checks
	/// until a full refresh completes.
	/// </summary>
	public void ResetRefreshedMatches()
	{
		_refreshCompletedStep = MatchRefreshCompleted.None;
	}

	/// <summary>
	/// Recomputes the state of a listed match, for example after a turn timer has run out, and
	/// raises MatchScoresChanged.
	/// </summary>
	public void RefreshMatchInList( string matchId )
	{
		WWWPlayer.TurnBasedMatch match = GetMatch( matchId );
		if ( match != null )
		{
			UpdateMatchInList( match );
		}
	}

	/// <summary>
	/// Goes through GetMatchState, so a match with a turn waiting to be submitted does not count as
	/// playable.
	/// </summary>
	public bool HasPlayableActiveMatch()
	{
		MatchState matchState = MatchState.None;
		foreach ( WWWPlayer.TurnBasedMatch match in TurnBasedMatches )
		{
			matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState( match.Id );
			if ( matchState == MatchState.MyTurn )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The Description attributes hold localization keys for display. Count marks the number of
	/// real values.
	/// </summary>
	public enum PowerUpLimit
	{
		none,

		[Description("id_versus_poweruplimit_1")]
		one,

		[Description("id_versus_poweruplimit_nolimit")]
		noLimit,

		Count
	};

	public enum RoundLength
	{
		[Description("id_versusGameMode_18_holes")]
		Holes18 = 0,

		[Description("id_versusGameMode_9_holes_in")]
		Holes9In,

		[Description("id_versusGameMode_9_holes_out")]
		Holes9Out,

		[Description("id_versusGameMode_3_random_holes")]
		Random3,

		Count
	};

	public enum TurnTimeLimit
	{
		None,
		Hours24,
		Hours72,
		Count
	};

}
