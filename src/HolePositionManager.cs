/*
 * Picks where the level's hole goes and places it there. SetHolePlacement uses the game mode to
 * choose a path. It either picks a random spot at a given difficulty through ChoseHolePlacement,
 * or restores a stored difficulty and index from a daily or a turn-based match through
 * SetChosenHole. Both paths end by calling Init on the Hole singleton with that spot's position.
 * Candidate spots are child transforms of a scene object named "HolePositions", which
 * GetHolePositions gathers lazily into three lists. The chosen difficulty and index are kept so
 * callers can read them back or turn them into a spot name.
 */
using System.Collections.Generic;
using UnityEngine;

public class HolePositionManager : ManagerSingleton<HolePositionManager>
{
	[HideInInspector]
	public List<Transform> EasyHolePositions;
	
	[HideInInspector]
	public List<Transform> MediumHolePositions;
	
	[HideInInspector]
	public List<Transform> HardHolePositions;
	
	
	public LevelInfo.HoleDifficulty debugDifficulty;
	
	
	public bool ShowMeshGizmos;
	
	public MeshFilter LevelMesh;
	private Vector3[] _vertices;
	private int[] _triangles;
	
	private LevelInfo.HoleDifficulty _chosenHoleDifficulty;
	private int _chosenHoleIndex;
	
	/// <summary>
	/// Set only when every list holds at least four spots; until then each call to GetHolePositions
	/// scans the scene again.
	/// </summary>
	private bool _gotHolePositions;
	
	
	
	
	public LevelInfo.HoleDifficulty ChosenHoleDifficulty
	{
		get { return _chosenHoleDifficulty; }
	}
	
	public int ChosenHoleIndex
	{
		get { return _chosenHoleIndex; }
	}
	
	
	
	
	private void GetHolePositions()
	{
		if(_gotHolePositions)
			return;
		
		GameObject holePositionRoot = GameObject.Find("HolePositions");
		if(holePositionRoot == null)
			return;
		
		// Clearing first keeps a repeated scan from adding the same transforms twice.
		EasyHolePositions.Clear();
		MediumHolePositions.Clear();
		HardHolePositions.Clear();
		
		
		// Children must be named with the difficulty plus a number starting at 1 with no gaps,
		// because the scan stops at the first missing number. With Easy1, Easy2 and Easy4, only
		// two easy spots are found.
		int count = 1;
		Transform holeTransform = holePositionRoot.transform.FindChild("Easy" + count);
		while(holeTransform != null)
		{
			EasyHolePositions.Add(holeTransform);
			
			count++;
			holeTransform = holePositionRoot.transform.FindChild("Easy" + count);
		}
		
		
		count = 1;
		holeTransform = holePositionRoot.transform.FindChild("Medium" + count);
		while(holeTransform != null)
		{
			MediumHolePositions.Add(holeTransform);
			
			count++;
			holeTransform = holePositionRoot.transform.FindChild("Medium" + count);
		}
		
		
		count = 1;
		holeTransform = holePositionRoot.transform.FindChild("Hard" + count);
		while(holeTransform != null)
		{
			HardHolePositions.Add(holeTransform);
			
			count++;
			holeTransform = holePositionRoot.transform.FindChild("Hard" + count);
		}
		
		
		// With fewer than four spots in any list, the gathered lists are kept but the flag stays
		// false, so the next call rescans.
		if(EasyHolePositions.Count < 4 ||
		   MediumHolePositions.Count < 4 ||
		   HardHolePositions.Count < 4)
		{
		}
		else
		{
			_gotHolePositions = true;
		}
	}
	
	
	
	
	public void SetHolePlacement()
	{
		// Without a Hole instance there is nothing to place, so the method returns before reading
		// any mode data.
		if(ManagerSingleton<Hole>.Instance == null)
			return;
		
		
		// Debug mode
		if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo == null)
		{
			ChoseHolePlacement(debugDifficulty);
		}
		else if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
		{
			SetChosenHole(UnityService<DailyManager>.Instance.CurrentDaily.GetHoleDifficulty(),
			              UnityService<DailyManager>.Instance.CurrentDaily.GetCupPlacementIndex());
		}
		else if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay ||
		        (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus &&
		         UnityService<TransientDataManager>.Instance.RandomizeLevelParameters == false))
		{
			// Replay, and Versus without randomized parameters, reuse the difficulty and index
			// stored in the match's custom data instead of picking a new spot.
			SetChosenHole(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.PinPlacement,
			              UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.PinPlacementIndex);
		}
		else
		{
			// All remaining modes pick a random spot at the level's configured difficulty.
			ChoseHolePlacement(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.HolePlacementDifficulty);
		}
	}
	
	public void ChoseHolePlacement(LevelInfo.HoleDifficulty difficulty)
	{
		GetHolePositions();
		
		int chosenIndex = 0;
		switch(difficulty)
		{
			case LevelInfo.HoleDifficulty.Easy:
				// The integer Random.Range excludes its upper bound, so a list of five spots
				// yields an index from 0 to 4.
				chosenIndex = Random.Range(0, EasyHolePositions.Count);
				SetChosenHole(difficulty, chosenIndex, EasyHolePositions[chosenIndex].position);
				break;
			
			case LevelInfo.HoleDifficulty.Medium:
				chosenIndex = Random.Range(0, MediumHolePositions.Count);
				SetChosenHole(difficulty, chosenIndex, MediumHolePositions[chosenIndex].position);
				break;
			
			case LevelInfo.HoleDifficulty.Hard:
				chosenIndex = Random.Range(0, HardHolePositions.Count);
				SetChosenHole(difficulty, chosenIndex, HardHolePositions[chosenIndex].position);
				break;
		}
	}
	
	/// <summary>
	/// This overload receives the position directly, so it does not load the lists.
	/// </summary>
	public void SetChosenHole(LevelInfo.HoleDifficulty difficulty, int holeIndex, Vector3 position)
	{
		_chosenHoleDifficulty = difficulty;
		_chosenHoleIndex = holeIndex;
		ManagerSingleton<Hole>.Instance.Init(position);
	}
		
	
	/// <summary>
	/// The stored index must fall inside the list for its difficulty. The lists are loaded first so
	/// that index 0 maps to the child numbered 1, index 1 to the child numbered 2, and so on.
	/// </summary>
	public void SetChosenHole(LevelInfo.HoleDifficulty difficulty, int holeIndex)
	{
		GetHolePositions();
		
		_chosenHoleDifficulty = difficulty;
		_chosenHoleIndex = holeIndex;
		
		switch(difficulty)
		{
			case LevelInfo.HoleDifficulty.Easy:
				ManagerSingleton<Hole>.Instance.Init(EasyHolePositions[holeIndex].position);
				break;
			
			case LevelInfo.HoleDifficulty.Medium:
				ManagerSingleton<Hole>.Instance.Init(MediumHolePositions[holeIndex].position);
				break;
			
			case LevelInfo.HoleDifficulty.Hard:
				ManagerSingleton<Hole>.Instance.Init(HardHolePositions[holeIndex].position);
				break;
		}
	}
	
	
	
	
	public LevelInfo.HoleDifficulty GetChosenHoleDifficulty()
	{
		return _chosenHoleDifficulty;
	}
	
	public int GetChosenHoleIndex()
	{
		return _chosenHoleIndex;
	}
	
	/// <summary>
	/// Gives the chosen spot's object name, for example Medium3 for Medium with index 2. It returns
	/// an empty string when the index is out of range or the difficulty matches no case.
	/// </summary>
	public string GetChosenHoleName()
	{
		GetHolePositions();
		
		switch(_chosenHoleDifficulty)
		{
			case LevelInfo.HoleDifficulty.Easy:
				return GetHoleName(EasyHolePositions, _chosenHoleIndex);
			
			case LevelInfo.HoleDifficulty.Medium:
				return GetHoleName(MediumHolePositions, _chosenHoleIndex);
			
			case LevelInfo.HoleDifficulty.Hard:
				return GetHoleName(HardHolePositions, _chosenHoleIndex);
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// The null and range checks turn a bad list or index into an empty string.
	/// </summary>
	public string GetHoleName(List<Transform> transformList, int index)
	{
		if(transformList != null && index >=0 && index < transformList.Count)
			return transformList[index].gameObject.name;
		else
			return string.Empty;
	}
}
