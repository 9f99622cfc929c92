/// <summary>
/// Ids of the tutorial bonus jobs that open a locked feature, in their tutorial order
/// (BonusJobsManager.FTUEJobType): buying a customization item, then a versus game, then a daily.
/// </summary>
public enum JobType
{
    Customization = 2,
    Versus = 3,
    Daily = 4
}
