using System;

/// <summary>
/// The saved state of one bonus job given to the player: which job, the day it was given, whether
/// it is new or completed, and the progress counted toward it (results such as pars
/// or birdies, and games played).
/// </summary>
[Serializable]
public class BonusJobItem
{
    /// <summary>
    /// State of a job.
    /// </summary>
    public enum JobStatus
    {
        New,
        Completed
    }

    /// <summary>
    /// Id of the job (BonusJobInfo.Id).
    /// </summary>
    public int Id;
    /// <summary>
    /// New until it is completed.
    /// </summary>
    public JobStatus Status;
    /// <summary>
    /// The day the job was given.
    /// </summary>
    public DateTime DateGiven;
    /// <summary>
    /// Results counted toward the job (pars, birdies, eagles...).
    /// </summary>
    public int ResultProgression;
    /// <summary>
    /// Games counted toward the job.
    /// </summary>
    public int GameCountProgression;

    /// <summary>
    /// A job given on the day, in the status.
    /// </summary>
    public BonusJobItem(int id, JobStatus status, DateTime dateGiven)
    {
        Id = id;
        Status = status;
        DateGiven = dateGiven;
    }

    public void SetStatus(JobStatus status)
    {
        Status = status;
    }

    public bool IsNew()
    {
        return Status == JobStatus.New;
    }

    public bool IsCompleted()
    {
        return Status == JobStatus.Completed;
    }

    public void IncrementResultProgression()
    {
        ResultProgression++;
    }

    public void IncrementGameCountProgression()
    {
        GameCountProgression++;
    }
}
