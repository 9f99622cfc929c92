using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The versus main menu's list of the player's matches of the current versus mode (friendly or
/// ranked), one slot per match with its turn timer, then the slot that makes a new match while
/// slots are free. A "no game" picture stands in for an empty list.
/// </summary>
public class VersusGameListDisplay : MonoBehaviour
{
	/// <summary>
	/// Matches a player may have at once of each mode; a VIP member has twice as many.
	/// </summary>
	private const int kMaxSlots = 5;
	private const int kMaxVipSlots = 10;

	public UIGrid Grid;
	public UIDraggablePanel DraggablePanel;
	public VersusFriendlyGameSlot GameSlotPrefab;
	public VersusCreateGameSlot CreateGameSlotPrefab;
	public VersusCreateRankedGameSlot CreateRankedGameSlotPrefab;
	public UITexture NoGameTexture;

	private readonly List<VersusFriendlyGameSlot> _gameSlots = new List<VersusFriendlyGameSlot>();
	private GameObject _createSlot;
	private Transform _cachedTransform;

	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	/// <summary>
	/// Shows or hides the list (the slots and the "no game" picture).
	/// </summary>
	public void DisplayGameList(bool show)
	{
		Grid.gameObject.SetActive(show);
		NoGameTexture.gameObject.SetActive(show && _gameSlots.Count == 0);
	}

	/// <summary>
	/// The "no game" picture of each mode.
	/// </summary>
	public void SetNoGameMaterial(Material rankedMaterial, Material friendlyMaterial)
	{
		NoGameTexture.material = IsRankedMode() ? rankedMaterial : friendlyMaterial;
	}

	public int GetMaxFriendlySlots()
	{
		return UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership ? kMaxVipSlots : kMaxSlots;
	}

	public int GetMaxRankedSlots()
	{
		return GetMaxFriendlySlots();
	}

	public int GetNumUsedFriendlySlots()
	{
		return UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.FindAll(x => x.IsFriendlyMatch()).Count;
	}

	public int GetNumUsedRankedSlots()
	{
		return UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.FindAll(x => x.IsRankedMatch()).Count;
	}

	public void ResetDraggablePanelPosition()
	{
		DraggablePanel.ResetPosition();
	}

	/// <summary>
	/// Builds the slots again from the matches TurnBasedMatchManager holds, then tells the menu the
	/// list is made.
	/// </summary>
	public void UpdateGameSlotList()
	{
		ClearSlots();
		bool ranked = IsRankedMode();
		TurnBasedMatchManager manager = UnityService<TurnBasedMatchManager>.Instance;
		foreach (WWWPlayer.TurnBasedMatch match in manager.TurnBasedMatches)
		{
			if (match.IsRankedMatch() != ranked)
			{
				continue;
			}

			VersusFriendlyGameSlot slot = AddToGrid(GameSlotPrefab.gameObject).GetComponent<VersusFriendlyGameSlot>();
			slot.MatchId = match.Id;
			slot.StrokesOpponentNameLabel.text = manager.GetOpponentName(match.Id);
			slot.StrokesGameStatusLabel.text = manager.GetMatchStatusString(match.Id);
			slot.StrokesRelativeScoreLabel.text = match.Data.Data.GetGolfScoreStringForPlayerId(WWWCache.Instance.LoginUserId);
			slot.StrokesNextLevelNumLabel.text = match.GetLevelOrderInMatch(manager.GetNextLevelToPlay(match.Id, WWWCache.Instance.LoginUserId)).ToString();
			if (ranked)
			{
				slot.SetRankedLevel(match.GetRankLevelFromPlayerId(match.GetOpponentPlayerId()));
			}
			_gameSlots.Add(slot);
		}

		if (ranked && GetNumUsedRankedSlots() < GetMaxRankedSlots())
		{
			VersusCreateRankedGameSlot createSlot = AddToGrid(CreateRankedGameSlotPrefab.gameObject).GetComponent<VersusCreateRankedGameSlot>();
			createSlot.RankedSlotsLabel.text = GetNumUsedRankedSlots() + "/" + GetMaxRankedSlots();
			_createSlot = createSlot.gameObject;
		}
		else if (!ranked && GetNumUsedFriendlySlots() < GetMaxFriendlySlots())
		{
			VersusCreateGameSlot createSlot = AddToGrid(CreateGameSlotPrefab.gameObject).GetComponent<VersusCreateGameSlot>();
			createSlot.FriendlySlotsLabel.text = GetNumUsedFriendlySlots() + "/" + GetMaxFriendlySlots();
			_createSlot = createSlot.gameObject;
		}

		NoGameTexture.gameObject.SetActive(Grid.gameObject.activeSelf && _gameSlots.Count == 0);
		Grid.repositionNow = true;
		FindObjectOfType<VersusMainMenu>().OnGameListGenerated();
	}

	/// <summary>
	/// Shows each slot's turn time left while a turn runs (the player's or the opponent's).
	/// </summary>
	public void UpdateGameListTimers()
	{
		TurnBasedMatchManager manager = UnityService<TurnBasedMatchManager>.Instance;
		foreach (VersusFriendlyGameSlot slot in _gameSlots)
		{
			TurnBasedMatchManager.MatchState state = manager.GetMatchState(slot.MatchId);
			if (state == TurnBasedMatchManager.MatchState.MyTurn || state == TurnBasedMatchManager.MatchState.NotMyTurn)
			{
				slot.DisplayTimeRemaining(manager.GetTurnTimeRemaining(slot.MatchId));
			}
			else
			{
				slot.HideTimer();
			}
		}
	}

	private static bool IsRankedMode()
	{
		return UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Ranked;
	}

	private GameObject AddToGrid(GameObject prefab)
	{
		GameObject item = Instantiate(prefab) as GameObject;
		Transform itemTransform = item.transform;
		itemTransform.parent = Grid.transform;
		itemTransform.localScale = Vector3.one;
		itemTransform.localPosition = Vector3.zero;
		return item;
	}

	private void ClearSlots()
	{
		foreach (VersusFriendlyGameSlot slot in _gameSlots)
		{
			Destroy(slot.gameObject);
		}
		_gameSlots.Clear();
		if (_createSlot != null)
		{
			Destroy(_createSlot);
			_createSlot = null;
		}
	}
}
