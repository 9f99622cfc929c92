/*
 * Shows the versus leaderboard, whose entries carry one value: the raw leaderboard value as
 * value1, with value2 always 0. SetupVersusLeaderboard must run first to store the collection,
 * owner and id that SendLeaderboardRequest uses. When online, the fetch ends in
 * OnFetchLeaderboardCompleted, which drops stale responses, stores the result and picks the online
 * or offline display. Slots sort by value1, highest first.
 */
using System;
using UnityEngine;

/// <summary>
/// Manage the way the versus leaderboard is displayed,
/// based on WWW leaderboard entries.
/// </summary>
public class LeaderboardWidgetVersus : LeaderboardWidgetBase<ShortLeaderboardDisplayItemVersus>
{
	//----------
	// Constructor
	//----------
	public LeaderboardWidgetVersus()
	{
	}

	//----------
	// Properties
	//----------
	private string _currentLeaderboardId;
	
	public void SetupVersusLeaderboard(GameObject owner, LeaderboardCollection collection, string leaderboardId)
	{
		SetLeaderboardCollection(collection);
		Owner = owner;
		_currentLeaderboardId = leaderboardId;
	}

	/**
	 * Overriden from LeaderboardWidget
	 * Send the Leaderboard request depending on current context
	 */
	protected override void SendLeaderboardRequest()
	{
		// When offline, the offline board is shown directly and no fetch-completed callback runs.
		if (WWWStashboard.IsConnectedToServer)
		{
			FetchVersusLeaderboard();
		}
		else
		{
			DisplayOfflineLeaderboard(false);
		}
	}

	private void FetchVersusLeaderboard()
	{
		if (String.IsNullOrEmpty(_currentLeaderboardId))
		{
			// A null request passes the stale check in the handler, so a missing id ends in the
			// failure branch and a Failed callback.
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
		// A response whose uid is not the latest request's is discarded: the base handler is
		// skipped and callers get Failed.
		if (request != null && request.RequestUid != _requestUid)
		{
			ExecuteLeaderboardFetchCompletedCallback(RequestResult.Failed);
			return;
		}
		base.OnFetchLeaderboardCompleted(result, request);
		if (result == RequestResult.Succeeded)
		{
			_leaderboard = request.ResponseLeaderboard;

			if (_leaderboard != null && _leaderboard.HasPlayerEntries())
			{
				DisplayOnlineLeaderboard();
			}
			else
			{
				// A successful but empty board shows the offline view with true, a failure with
				// false.
				DisplayOfflineLeaderboard(true);
			}
		}
		else
		{
			DisplayOfflineLeaderboard(false);
		}
		ExecuteLeaderboardFetchCompletedCallback(result);
	}

	protected override LeaderboardPlayerSlot CreateSlot(WWWPlayer.LeaderboardEntry entry)
	{
		int? firstValue, secondValue;
		
		ConvertFromLeaderboardScore(entry.Value, out firstValue, out secondValue);
		return new LeaderboardPlayerSlot(entry.Rank, entry.Player.Id, entry.Player.Name, firstValue, secondValue, entry.Player.AvatarImageUrl, entry.Appended);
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
		
		// The player's own offline value is the current weekly versus reward from saved stats,
		// with rank 0 and value2 0.
		return new LeaderboardPlayerSlot(rank, playerId, GetMyName(), UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentWeeklyVersusReward, 0, avatarURI, false);
	}
	
	protected override void DisplayPlayerSlotProgression(LeaderboardPlayerSlot slot, ShortLeaderboardDisplayItemVersus displayItem, bool hasScore, bool hasPoints)
	{
		// Versus slots always show rank and value; hasScore and hasPoints are not used.
		displayItem.DisplayPlayerCompleted(slot);
	}
	
	protected override void ConvertFromLeaderboardScore(int lbScore, out int? value1, out int? value2)
	{
		value1 = lbScore;
		value2 = 0;
	}
	
	protected override void ConvertToLeaderboardScore(int? value1, int? value2, out int lbScore)
	{
		// Only value1 is stored; value2 is dropped and a null value1 becomes 0.
		lbScore = value1.HasValue ? value1.Value : 0;
	}

	protected override int ComparePlayerSlotValues(LeaderboardPlayerSlot slot1, LeaderboardPlayerSlot slot2)
	{
		int returnedValue;
		bool isValueChecked = PlayerSlotValueNullCheck(slot1.value1, slot2.value1, out returnedValue);
		if (isValueChecked)
		{
			return returnedValue;
		}
		else if (slot1.value1 == slot2.value1)
		{
			return 0;
		}

		// Ascending order: 1 when slot1's value is the larger.
		return slot1.value1 > slot2.value1 ? 1 : -1;
	}

	protected override int PlayerSlotComparer(LeaderboardPlayerSlot x, LeaderboardPlayerSlot y)
	{
		int returnedValue;
		bool isValueChecked = PlayerSlotValueNullCheck(x.value1, y.value1, out returnedValue);
		if (isValueChecked)
		{
			return returnedValue;
		}
				
		// The arguments are swapped for descending order: 500 against 200 returns -1, so 500 comes
		// first.
		return ((int)y.value1).CompareTo((int)x.value1);
	}

	public void ToggleHightlight(bool on)
	{
		for (int i=0; i < _playerDisplayItems.Count; i++)
		{
			_playerDisplayItems[i].ToggleHightlight(on);
		}
	}
}
