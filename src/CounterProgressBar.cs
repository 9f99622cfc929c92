using UnityEngine;

/// <summary>
/// Progress of a long tool task (club curve generation): each Update is one more step of
/// TotalCount, written to the console.
/// </summary>
public class CounterProgressBar
{
    private readonly string _title;
    private int _count;
    private string _info = string.Empty;

    public CounterProgressBar(string title)
    {
        _title = title;
    }

    /// <summary>
    /// Number of steps of the task.
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// True when the person running the tool cancelled it. The console offers no cancel, so the
    /// task always runs to its end.
    /// </summary>
    public bool Terminated
    {
        get { return false; }
    }

    /// <summary>
    /// Starts again from no step done.
    /// </summary>
    public void Reset()
    {
        _count = 0;
    }

    /// <summary>
    /// Counts one step and shows it.
    /// </summary>
    public void Update(string info, string detail)
    {
        _count++;
        _info = info;
        Show(detail);
    }

    /// <summary>
    /// Shows a detail of the current step without counting a step.
    /// </summary>
    public void UpdateDetail(string detail)
    {
        Show(detail);
    }

    private void Show(string detail)
    {
        Debug.Log(string.Format("{0} {1}/{2} {3} {4}", _title, _count, TotalCount, _info, detail).TrimEnd());
    }
}
