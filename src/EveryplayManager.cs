using UnityEngine;

/// <summary>
/// Records the game's replays as videos and shares them. No video recorder is built into this
/// game, so it never can record, and with no recorded video there is nothing to share or edit.
/// </summary>
public class EveryplayManager : UnityService<EveryplayManager>
{
    /// <summary>
    /// Whether a video of the last play can be recorded and shared: never, there is no recorder.
    /// </summary>
    public bool CanRecord
    {
        get { return false; }
    }

    /// <summary>
    /// Shares the recorded video with the game's name and mode, the player and the score; with no
    /// recording nothing is shared.
    /// </summary>
    public void ShareVideo(string gameName, string gameMode, string playerName, string scoreDescription)
    {
        Debug.Log("EveryplayManager - no recorded video to share for " + gameName + " / " + gameMode);
    }

    /// <summary>
    /// Opens the recorded video in the editor; with no recording there is nothing to open.
    /// </summary>
    public void EditVideo()
    {
        Debug.Log("EveryplayManager - no recorded video to edit");
    }
}
