using UnityEngine;

/// <summary>
/// Progress of a long tool task (terrain building): each Update is one more step of TotalCount,
/// written to the console with its share done.
/// </summary>
public class ProgressBar
{
    private readonly string _title;
    private int _count;

    public ProgressBar(string title)
    {
        _title = title;
    }

    /// <summary>
    /// Number of steps of the task.
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Starts again from no step done.
    /// </summary>
    public void Reset()
    {
        _count = 0;
    }

    /// <summary>
    /// Counts one step and shows it, e.g. "Building... 3/10 (30%) Generate meshes".
    /// </summary>
    public void Update(string info, string detail)
    {
        _count++;
        float progress = TotalCount > 0 ? Mathf.Clamp01(_count / (float)TotalCount) : 0f;
        Debug.Log(string.Format("{0} {1}/{2} ({3}) {4} {5}", _title, _count, TotalCount, progress.ToPercentageString(), info, detail).TrimEnd());
    }
}
