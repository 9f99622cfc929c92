/*
 * Defines the serializable records for a downloadable daily challenge. These cover its course and
 * hole setup, its leaderboard id, per-hole play info, and the player's progress, scores and
 * rewards. WeeklyDailyConfig is the ScriptableObject that holds the list of dailies.
 * WeeklyDailyDataConfig exposes that list from the loaded config through DownloadableConfig. Its
 * two lookups find a daily by Id, first match wins, and then ask DailyDataSettings for the reward
 * list or the retry cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DailyConfig;

namespace DailyConfig
{
	[Serializable]
	public class DailyCustomData
	{
		public int CourseIndex;
		public int NumberOfHoles;
		public LevelInfo.HoleDifficulty HoleDifficulty;
		public int CupPlacementIndex;
		public LevelInfo.Size CupSize;
		public List<int> HoleToPlayIndex = new List<int>();
		public List<bool> IsMirror = new List<bool>();
		public List<LevelInfo.WindSpeed> WindSpeed = new List<LevelInfo.WindSpeed>();
		public List<LevelInfo.WindOrientation> WindOrientation = new List<LevelInfo.WindOrientation>();
		public List<LevelInfo.StartPosition> StartPosition = new List<LevelInfo.StartPosition>();
		public List<BallType> BallRestrictionItems = new List<BallType>();
		public List<ClubType> ClubRestrictionItems = new List<ClubType>();
	}

	[Serializable]
	public class LeaderboardData
	{
		public string Id;
	}

	[Serializable]
	public class HoleToPlayInfo
	{
		public int HoleToPlayIndex;
		public bool IsMirror;
		public LevelInfo.WindSpeed WindSpeed;
		public LevelInfo.WindOrientation WindOrientation;
		public LevelInfo.StartPosition StartPosition;
		public bool isCompleted;
	}

	[Serializable]
	public class Daily
	{
		public const uint RestrictionCount = 2;
		public string Id;
		public string Name;
		public string Type;
		public DateTime StartTime;
		public DateTime EndTime;
		public DailyCustomData Data;
		public LeaderboardData Leaderboard;
		public DateTime LocalEndTime;
		public bool IsLocalEndTimeValid;
		public int VisualId;
		public bool IsNew;
		public bool IsAlreadyCompleted;
		public bool IsPopupRewardAsBeenShowed;
		public State CurrentState;
		public int CurrentHoleIndex;
		public int CurrentPlayerScore;
		public int CurrentPlayerPoint;
		public int BestPlayerPoint;
		public int CurrentPlayerHits;
		public int BestPlayerHits;
		public int NbAttempt;
		public DailyWeekTable.Day CurrentDay;
		public List<HoleToPlayInfo> HoleToPlay = new List<HoleToPlayInfo>();
		public int BestPlayerScore = 10000;
		public List<int> RewardsAcquiredtIndex = new List<int>();
		public List<int> NewRewardsIndex = new List<int>();
	}

	//Content object only containing a daily list
	public class WeeklyDailyConfig : ScriptableObject
	{
		public List<Daily> DailyList = new List<Daily>();
	}
}

/// <summary>
/// Weekly daily data config.
/// Is used to store downloadable Dailys data.
/// </summary>
public class WeeklyDailyDataConfig : DownloadableConfig<WeeklyDailyDataConfig, DailyConfig.WeeklyDailyConfig>
{
	#region Data
	public List<DailyConfig.Daily> DailyInfoList {
		get {
			// The Unity object null check makes this return null until the config asset is loaded.
			return _config ? _config.DailyList : null;
		}
	}
	#endregion
	
	#region Loading
	protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData) {
		base.OnLoadConfigSucceeded(bundleInfo, customData);
	}
	#endregion

	#region Interface
	public bool HasAcquiredAllRewards(string id)
	{
		// DailyInfoList is null before loading, and foreach over null throws, so call this only
		// after the config is available.
		foreach (DailyConfig.Daily value in DailyInfoList)
		{		
			if(id == value.Id)
			{
				// All rewards count as acquired when the number of acquired indices equals the
				// size of the reward list for the daily's CurrentDay. For example, 3 indices
				// against 3 rewards gives true. Repeated indices still add to the count. An
				// unknown id returns false.
				return (value.RewardsAcquiredtIndex.Count == ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(value.CurrentDay).Count);
			}
		}
		return false;
	}

	public int RetryCost(string id)
	{
		foreach (DailyConfig.Daily value in DailyInfoList)
		{		
			if(id == value.Id)
			{
				// The cost depends only on the daily's attempt count, via DailyDataSettings. An
				// unknown id costs 0.
				return ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetRetryCost(value.NbAttempt);
			}
		}
		return 0;
	}
	#endregion

}
