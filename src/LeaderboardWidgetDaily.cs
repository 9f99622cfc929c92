using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Manage the way the daily and weekly leaderboard are displayed,
/// based on WWW leaderboard entries.
/// </summary>
public class LeaderboardWidgetDaily : LeaderboardWidgetBase<ShortLeaderboardDisplayItem>
{
	//----------
	// Properties
	//----------
	private DailyWeekTable.Day _currentLeaderboardDay;
	/// <summary>
	/// Leaderboard id of the day being fetched; the weekly fallback rewrites it with each earlier
	/// day it tries.
	/// </summary>
	private string _currentLeaderboardId;
	private bool _isLeagueLeaderboard;
	private bool _isWeeklyLeaderboard;
    /// <summary>
    /// Counts online requests since setup, so the weekly board can tell its first response
    /// (replace) from later ones (append).
    /// </summary>
    private int _requestCount;


	/// <summary>
	/// Resets the request count, so every setup starts a fresh weekly fallback chain.
	/// </summary>
	public void SetupDailyLeaderboard(GameObject owner, LeaderboardCollection collection, DailyWeekTable.Day leaderboardDay, string leaderboardId, bool isWeeklyLeaderboard, bool isLeagueLeaderboard)
	{
		SetLeaderboardCollection(collection);
		Owner = owner;
		_currentLeaderboardDay = leaderboardDay;
		_currentLeaderboardId = leaderboardId;
		_isWeeklyLeaderboard = isWeeklyLeaderboard;
		_isLeagueLeaderboard = isLeagueLeaderboard;
        _requestCount = 0;
	}

	/**
	 * Overriden from LeaderboardWidget
	 * Send the Leaderboard request depending on current context
	 */
	protected override void SendLeaderboardRequest()
	{
		// Only requests sent online are counted, so an offline call leaves the next response first.
		if (WWWStashboard.IsConnectedToServer)
		{
			++_requestCount;
			FetchDailyLeaderboard();
		}
		else
		{
			DisplayOfflineLeaderboard(false);
		}
	}

	private void FetchDailyLeaderboard()
	{
		// A null or empty id is reported as a failed fetch rather than sent to the server.
		if (String.IsNullOrEmpty(_currentLeaderboardId))
		{
			OnFetchLeaderboardCompleted(RequestResult.Failed, null);
			return;
		}
		FetchLeaderboard(LeaderboardName.COUNT, _leaderboardCollection, _currentLeaderboardId);
	}

	/**
	 *  Overriden from LeaderboardWidget
	 *  Called when leaderboard has been fetched
	 */
	protected override void OnFetchLeaderboardCompleted(RequestResult result, FetchLeaderboardRequest request)
	{
		// A response whose uid is not the latest request is stale; it only fires the callback as
		// failed and changes no state.
		if (request != null && request.RequestUid != _requestUid)
		{
			ExecuteLeaderboardFetchCompletedCallback(RequestResult.Failed);
			return;
		}
		base.OnFetchLeaderboardCompleted(result, request);
		if (result == RequestResult.Succeeded)
		{
			if (request != null && request.ResponseLeaderboard != null)
			{
				if (_isWeeklyLeaderboard)
				{
				    // The first weekly response replaces the board; responses for earlier days are
				    // appended to it.
				    if (_requestCount == 1)
				    {
				        _leaderboard = request.ResponseLeaderboard;
                    }
				    else
				    {
                        _leaderboard.AppendItems(request.ResponseLeaderboard, true);
				    }
				}
				else
				{
					_leaderboard = request.ResponseLeaderboard;
				}
			}

            if (_isWeeklyLeaderboard)
            {
                // Too few entries to fill NbSlots: step back one day and fetch again, down to
                // Monday at the latest.
                if (_leaderboard == null || _leaderboard.Items == null || _leaderboard.Items.Count < NbSlots)
                {
                    if (_currentLeaderboardDay > DailyWeekTable.Day.Monday)
                    {
                        // We will try with the day before
                        _currentLeaderboardDay--;
                        _currentLeaderboardId = LeaderboardConvertor.GenerateCurrentDailyLeaderboardId(_currentLeaderboardDay, _isLeagueLeaderboard);
                        // The callback is not fired here; it fires once, when the chain ends on a
                        // day that fills the slots or on Monday.
                        SendLeaderboardRequest();
                        return;
                    }
                }
            }

			if (_leaderboard != null && _leaderboard.HasPlayerEntries())
			{
				DisplayOnlineLeaderboard();
			}
			else
			{
				DisplayOfflineLeaderboard(true);
			}
		}
		else
		{
			// On failure, entries fetched earlier in the chain are still shown rather than
			// dropped.
			if (_leaderboard != null && _leaderboard.HasPlayerEntries())
			{
				DisplayOnlineLeaderboard();
			}
			else
			{
				DisplayOfflineLeaderboard(false);
			}
		}
		ExecuteLeaderboardFetchCompletedCallback(result);
	}

	protected override LeaderboardPlayerSlot CreateSlot(WWWPlayer.LeaderboardEntry entry)
	{
		int? nbHit, hitRelativeToPar;

		// The packed value splits into points first and score relative to par second, so those go
		// in as nbHit and hitRelativeToPar.
		ConvertFromLeaderboardScore(entry.Value, out nbHit, out hitRelativeToPar);
		return new LeaderboardPlayerSlot(entry.Rank, entry.Player.Id, entry.Player.Name, nbHit, hitRelativeToPar, entry.Player.AvatarImageUrl, entry.Appended);
	}

	protected override LeaderboardPlayerSlot CreateMySlotWithOnlineEntry(WWWPlayer.LeaderboardEntry myEntry)
	{
		return CreateSlot(myEntry);
	}

	protected override LeaderboardPlayerSlot CreateMySlotOffline()
	{
		// No online entry found for the player
		// Add player slot with default value
		int rank = 0; // No rank
		string playerId = WWWCache.Instance.LoginUserId;
		string avatarURI = String.Empty; // No image

		int? hitNumber;
		int? hitRelativeToPar;
		// ComputeWeeklyScore gives a partial total even before all days are played, so weekly
		// always has values.
		if (_isWeeklyLeaderboard) // Weekly, always partial score propaged
		{
			int score, points;
			UnityService<DailyManager>.Instance.ComputeWeeklyScore(out score, out points);

			hitRelativeToPar = score;
			hitNumber = points;
		}
		else if (UnityService<DailyManager>.Instance.IsCurrentDailyCompleted() == true)
		{
			hitNumber = UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerPoint;
			hitRelativeToPar = UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerScore;
		}
		else
		{
			hitNumber = null;
			hitRelativeToPar = null;
		}
		// Score goes before points here, the reverse of CreateSlot's argument order.
		return new LeaderboardPlayerSlot(rank, playerId, GetMyName(), hitRelativeToPar, hitNumber, avatarURI, false) {
			appended = true
		};
	}

	/// <summary>
	/// Weekly rows and rows with no current daily always show as completed; otherwise a row lacking
	/// score or points shows holes still to play.
	/// </summary>
	protected override void DisplayPlayerSlotProgression(LeaderboardPlayerSlot slot, ShortLeaderboardDisplayItem displayItem, bool hasScore, bool hasPoints)
	{
		if ((hasScore && hasPoints) || _isWeeklyLeaderboard || UnityService<DailyManager>.Instance.CurrentDaily == null)
		{
			displayItem.DisplayPlayerCompleted(slot);
		}
		else
		{
			displayItem.DisplayPlayerInProgress(UnityService<DailyManager>.Instance.CurrentDaily.Data.NumberOfHoles);
		}
	}

	protected override void CreatePlayerSlots(int slotCount, out bool isTopEntriesIncludingMe, out int lastTopEntryValue)
	{
		base.CreatePlayerSlots(slotCount, out isTopEntriesIncludingMe, out lastTopEntryValue);
		if (_isWeeklyLeaderboard)
		{
			// Weekly leaderboard, sort all the slots and separate the best results from the appended ones
			SortPlayerSlots();
		}
	}

	protected override void ConvertFromLeaderboardScore(int lbScore, out System.Nullable<int> score, out System.Nullable<int> points)
	{
		LeaderboardConvertor.ConvertToScoreNPoints(lbScore, out score, out points);
	}
	
	/// <summary>
	/// A missing score or points is packed as 0.
	/// </summary>
	protected override void ConvertToLeaderboardScore(System.Nullable<int> score, System.Nullable<int> points, out int lbScore)
	{
		lbScore = LeaderboardConvertor.ConvertFromScoreNPoints((score.HasValue ? score.Value : 0), points.HasValue ? points.Value : 0);
	}

	/// <summary>
	/// Weekly keeps every played slot ahead of every appended slot, each group sorted by
	/// PlayerSlotComparer.
	/// </summary>
	protected override void SortPlayerSlots()
	{
		if (_isWeeklyLeaderboard)
		{
			// Weekly : 2 diffent sort
			// One for played player, one for appended (based on score and nb of holes played)
			List<LeaderboardPlayerSlot> played = new List<LeaderboardPlayerSlot>();
			List<LeaderboardPlayerSlot> append = new List<LeaderboardPlayerSlot>();

			for (int i = 0 ; i < _playerSlots.Count ; ++i)
			{
				if (!_playerSlots[i].appended)
				{
					played.Add(_playerSlots[i]);
				}
				else
				{
					append.Add(_playerSlots[i]);
				}
			}

			played.Sort(PlayerSlotComparer);
			append.Sort(PlayerSlotComparer);

			_playerSlots.Clear();
			_playerSlots.AddRange(played);
			_playerSlots.AddRange(append);
		}
		else
		{
			base.SortPlayerSlots();
		}
	}

	public void ToggleHightlight(bool on)
	{
		for (int i=0; i < _playerDisplayItems.Count; i++)
		{
			_playerDisplayItems[i].ToggleHightlight(on);
		}
	}
}
