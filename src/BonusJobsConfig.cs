/*
 * Defines bonus job entries, each with an id, reward, game mode and the goals for that mode,
 * stored in a ScriptableObject list. BonusJobsDataConfig wraps that asset as a downloadable config
 * and finds entries by id with linear scans. Both lookups read BonusJobInfoList, so the config
 * must be loaded before either is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BonusJobInfo
{
    /// <summary>
    /// Any non-zero value marks the job as an FTUE job for IsFTUEJob.
    /// </summary>
    public int FTUEOrder;
    public int Id = -1;
    public string Title = string.Empty;
    public string Description = string.Empty;
    public int Reward;
    public JobGameMode GameMode;
    /// <summary>
    /// Each Visibility attribute holds a string condition on GameMode.
    /// </summary>
    [Visibility("GameMode == Versus")]
    public CompletionCondition CompletionCondition;
    [Visibility("GameMode == Versus")]
    public ClubType ClubTypeRestriction;
    [Visibility("GameMode == Versus")]
    public BallType BallTypeRestriction;
    [Visibility("GameMode == SinglePlayer || GameMode == Versus")]
    public int NumberOfHoleToPlayPerGame;
    [Visibility("GameMode == Versus")]
    public int NumberOfGame;
    [Visibility("GameMode == Daily || GameMode == Versus")]
	public int ScoreToReach = -1000;
    [Visibility("GameMode == Daily")]
    public bool CompleteOneDailyDay;
    [Visibility("GameMode == Any")]
    public bool BuyACustomizationItem;

    [Visibility("GameMode == SinglePlayer || GameMode == Daily || GameMode == Versus")]
    public int ParCount;
    [Visibility("GameMode == SinglePlayer || GameMode == Daily || GameMode == Versus")]
    public int BirdieCount;
    [Visibility("GameMode == SinglePlayer || GameMode == Daily || GameMode == Versus")]
    public int EagleCount;
}

public class BonusJobsConfig : UnityEngine.ScriptableObject
{
    public List<BonusJobInfo> BonusJobInfo;
}

public class BonusJobsDataConfig : DownloadableConfig<BonusJobsDataConfig, BonusJobsConfig>
{
    public List<BonusJobInfo> BonusJobInfoList
    {
        // Null until a config asset has been loaded.
        get { return _config != null ? _config.BonusJobInfo : null; }
    }

    /// <summary>
    /// Returns true if any entry with this id has a non-zero FTUEOrder. With no loaded config,
    /// BonusJobInfoList is null and the Count access throws.
    /// </summary>
    public bool IsFTUEJob(int id)
    {
        for (int i = 0; i < BonusJobInfoList.Count; ++i)
        {
            if (BonusJobInfoList[i].Id == id && BonusJobInfoList[i].FTUEOrder != 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first entry whose Id matches, so a duplicate id can never be reached. Returns
    /// null when there is no match.
    /// </summary>
    public BonusJobInfo GetBonusJobInfo(int id)
    {
        for (int i = 0; i < BonusJobInfoList.Count; ++i)
        {
            if (BonusJobInfoList[i].Id == id)
            {
                return BonusJobInfoList[i];
            }
        }
        return null;
    }
}
