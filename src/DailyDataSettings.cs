/*
 * Serves the daily challenge settings: weekday and Sunday reward tiers, retry costs and rank
 * bonuses, all read from a downloaded DailySettings asset. Score targets are stored as strings and
 * parsed on each lookup. GetRewardsIndexForScore uses those parsed targets to pick the tiers a
 * score earns.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyDataSettings : DownloadableConfig<DailyDataSettings, DailySettings>
{
	public List<DailyData> DailyDataList
	{
		get { return _config != null ? _config.DailyData : null; }
	}

	public List<DailyData> DailySundayDataList
	{
		get { return _config != null ? _config.DailySundayData : null; }
	}

    /// <summary>
    /// Lower scores are better, so a tier is earned when the score is at or below its target.
    /// Example: targets "-2" and "-5" with a score of -3 give [0]. The loop runs over the DailyData
    /// count for both weekdays and Sundays.
    /// </summary>
    public List<int> GetRewardsIndexForScore(int score, bool isSunday)
    {
        List<int> rewardsIndex = new List<int>();
        for (int i = 0; i < Config.DailyData.Count; ++i)
        {
            if (score <= GetScoreToReach(i, isSunday))
            {
                rewardsIndex.Add(i);
            }
        }

        return rewardsIndex;
    }

    /// <summary>
    /// Clamps the attempt count into the list's range: -1 uses index 0, and 10 with three costs
    /// uses index 2. RetryCost must not be empty.
    /// </summary>
    public int GetRetryCost(int nbAttempt)
    {
        nbAttempt = Mathf.Max(nbAttempt, 0);
        nbAttempt = Mathf.Min(nbAttempt, Config.RetryCost.Count - 1);
        return Config.RetryCost[nbAttempt];
    }

    /// <summary>
    /// An unparseable target returns int.MaxValue, so every score reaches it.
    /// </summary>
    public int GetScoreToReach(int index, bool isSunday)
    {
        int ret;
        bool isConversionSuccess = false;
        if (isSunday == true)
        {
            isConversionSuccess = int.TryParse(Config.DailySundayData[index].ScoreToReach, out ret);
        }
        else
        {
            isConversionSuccess = int.TryParse(Config.DailyData[index].ScoreToReach, out ret);
        }

        return isConversionSuccess ? ret : int.MaxValue;
    }

    public List<DailyData> GetDailyDataListToUse(DailyWeekTable.Day day)
    {

        if (day == DailyWeekTable.Day.Sunday)
        {
            return DailySundayDataList;
        }
        return DailyDataList;
    }

	/// <summary>
	/// Returns the bonus of the first entry with this rank, or 0 when no entry matches.
	/// </summary>
	public float GetDailyBonusReward(int rank)
	{
		for (int i = 0; i < this._config.DailyRankReward.Count; ++i)
		{
			if (this._config.DailyRankReward[i].Rank == rank)
			{
				return this._config.DailyRankReward[i].Bonus;
			}
		}

		return 0.0f;
	}

    /// <summary>
    /// Counts the weekday list only.
    /// </summary>
    public int GetNbRewards { get { return DailyDataList.Count; } }
    public float VIPBonusRewardRatio { get { return Config.VIPBonusRewardRatio; } }
    public float PenaltyNotTodayRatio { get { return Config.PenaltyNotTodayRatio; } }
}
