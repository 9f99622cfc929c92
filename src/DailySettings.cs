/*
 * Serializable daily challenge settings: weekday and Sunday reward tiers, VIP and not-today
 * ratios, retry costs indexed by attempt, and bonuses by rank.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DailyData
{
    public string TextLabelID;
    /// <summary>
    /// Kept as a string and parsed by DailyDataSettings.GetScoreToReach, which treats a failed
    /// parse as int.MaxValue.
    /// </summary>
    public string ScoreToReach;
    public int Reward;
}

[Serializable]
public class DailyRankReward
{
	public int Rank;
	public float Bonus;
}

public class DailySettings : ScriptableObject
{
    public List<DailyData> DailyData;
    public List<DailyData> DailySundayData;
    public float VIPBonusRewardRatio;
    public float PenaltyNotTodayRatio;
    public List<int> RetryCost;
	public List<DailyRankReward> DailyRankReward;
}
