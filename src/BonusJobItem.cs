using System;
using UnityEngine;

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

    [SerializeField]
    private int _id;
    [SerializeField]
    private JobStatus _status;
    [SerializeField]
    private DateTime _dateGiven;
    [SerializeField]
    private int _resultProgression;
    [SerializeField]
    private int _gameCountProgression;

    /// <summary>
    /// A job given on the day, in the status.
    /// </summary>
    public BonusJobItem(int id, JobStatus status, DateTime dateGiven)
    {
        _id = id;
        _status = status;
        _dateGiven = dateGiven;
    }

    /// <summary>
    /// Id of the job (BonusJobInfo.Id).
    /// </summary>
    public int Id
    {
        get { return _id; }
    }

    /// <summary>
    /// Results counted toward the job (pars, birdies, eagles...).
    /// </summary>
    public int ResultProgression
    {
        get { return _resultProgression; }
    }

    /// <summary>
    /// Games counted toward the job.
    /// </summary>
    public int GameCountProgression
    {
        get { return _gameCountProgression; }
    }

    public void SetStatus(JobStatus status)
    {
        _status = status;
    }

    public bool IsNew()
    {
        return _status == JobStatus.New;
    }

    public bool IsCompleted()
    {
        return _status == JobStatus.Completed;
    }

    public void IncrementResultProgression()
    {
        _resultProgression++;
    }

    public void IncrementGameCountProgression()
    {
        _gameCountProgression++;
    }
}
