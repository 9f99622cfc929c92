/*
 * Serializable ranked-play settings. Each RankedPlayData covers a rank range and gives its ball
 * collection size, medal assets and allowed hole options. RankedPlaySettings holds these rows plus
 * the victory and daily soft-currency values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RankedPlayHoleSettings
{
	public List<int> AvailableCourses;
	public List<LevelInfo.StartPosition> AvailableTees;
	public List<LevelInfo.WindSpeed> AvailableWind;
	public List<LevelInfo.HoleDifficulty> AvailableHoleDifficulties;
	public List<LevelInfo.Size> AvailableCupSizes;
}

[Serializable]
public class RankedPlayData
{
	public RankedPlayerType Type;
	/// <summary>
	/// Lookups match rows with MaxRankLevel &lt;= rank &lt;= MinRankLevel, so MinRankLevel is the
	/// larger number.
	/// </summary>
	public int MinRankLevel;
	public int MaxRankLevel;
	public int BallCollectionSize;
	public string MedalSpriteName;
	public string BigMedalMaterialName;
	public RankedPlayHoleSettings HoleSettings;
}

public class RankedPlaySettings : ScriptableObject
{
	public List<RankedPlayData> RankedPlayDataList;
	public int VictorySoftCurrencyReward;
	public int DailySoftCurrencyRewardCap;
}
