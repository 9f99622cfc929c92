/*
 * Defines versus game types, each with an entry fee, reward, hole count, hole options and menu
 * data, plus retry rules keyed by hole count. VersusGameDataSettings looks up a game type by
 * GameTypeId, taking the first match. It then returns the game's data, localized name or hole
 * settings, or finds its allowed retries through the hole count. Unknown ids give null, 0 or an
 * empty string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VersusGameHoleSettings
{

	public List<int> AvailableCourses;
	
	public List<int> HoleAmountPerCourse;
	
	public List<ParType> AvailableParTypes;
	
	public List<int> HoleAmountPerParType;
	
	public List<LevelInfo.StartPosition> AvailableTees;

	public List<LevelInfo.WindSpeed> AvailableWind;
	
	public List<LevelInfo.HoleDifficulty> AvailableHoleDifficulties;
	
	public List<LevelInfo.Size> AvailableCupSizes;
	
	public TurnBasedMatchManager.PowerUpLimit PowerUpUseLimit;
		
	public List<PowerUpType> AvailablePowerUps;

	public List<string> InfoBoxDescriptionLines;	
}

[Serializable]
public class VersusGameData
{
	public string GameNameId;

	public int GameTypeId;

	public VersusGameType Type;

	public bool IsVisibleInMenu;

	public int MenuPositionIndex;
	
	public int EntryFee;

	public int WinReward;

	public int NumberOfHoles;
	
	[TextureStringAttribute(
		"_Bundles/Textures/Versus")]
	public string NewGameTextureName;	
	
	public VersusGameHoleSettings HoleSettings;
	
	public int BonusForInvitingFriend;
	
	public string CrestIconSprite;
		
}

[Serializable]
public class VersusRetryData
{
	public int NumberOfHoles;
	
	public int RetriesAllowed;
}

public class VersusGameSettings : ScriptableObject
{
	public List<VersusGameData> VersusGameDataList;
	public List<VersusRetryData> VersusRetryDataList;
	
}

public class VersusGameDataSettings : DownloadableConfig<VersusGameDataSettings, VersusGameSettings>
{
	#region Data
	public List<VersusGameData> VersusGameDataList { 
		get { 
			// This is null until the config asset is loaded.
			return _config ? _config.VersusGameDataList : null; 
		} 
	}
	#endregion

	#region Interface
	public VersusGameData GetVersusGameData(int gameTypeId)
	{		
 		// This reads _config directly and returns null when no game has the id.
 		return _config.VersusGameDataList.Find(g => g.GameTypeId == gameTypeId);
	}
	
	public int GetRetriesForGameType(int gameTypeId)
	{		
 		VersusGameData gameData = Config.VersusGameDataList.Find(g => g.GameTypeId == gameTypeId);

		if (gameData != null)
		{
			// Retries are looked up by the game's hole count, not its id. A 9-hole game uses the
			// retry row with NumberOfHoles 9, and if there is no such row it gets 0 retries.
			VersusRetryData retryData = Config.VersusRetryDataList.Find(x => x.NumberOfHoles == gameData.NumberOfHoles);
			if (retryData != null)
				return retryData.RetriesAllowed;
		}
		return 0;
		
	}
	
	public string GetNameForGameType(int gameTypeId)
	{	
		VersusGameData gameData = Config.VersusGameDataList.Find(g => g.GameTypeId == gameTypeId);

		if (gameData != null)
			return Localization.instance.Get(gameData.GameNameId);
		
		return string.Empty;
	}
	
	public VersusGameHoleSettings GetHoleSettingsForGameType(int gameTypeId)
	{	
		VersusGameData gameData = Config.VersusGameDataList.Find(g => g.GameTypeId == gameTypeId);

		if (gameData != null)
			return gameData.HoleSettings;
		return null;
	}
	#endregion
}
