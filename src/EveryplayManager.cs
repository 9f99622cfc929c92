using System.Collections.Generic;

/// <summary>
/// Records the game's replays as videos through the Everyplay recorder, and shares them.
/// </summary>
public class EveryplayManager : UnityService<EveryplayManager>
{
    /// <summary>
    /// Whether a video of the play can be recorded and shared: the recorder says whether this
    /// device supports recording.
    /// </summary>
    public bool CanRecord
    {
        get { return Everyplay.IsRecordingSupported(); }
    }

    /// <summary>
    /// Shares the last recorded video with the game's name and mode, the player and the score.
    /// </summary>
    public void ShareVideo(string gameName, string gameMode, string playerName, string scoreDescription)
    {
        Dictionary<string, object> metadata = new Dictionary<string, object>();
        metadata["game_name"] = gameName;
        metadata["game_mode"] = gameMode;
        metadata["player_name"] = playerName;
        metadata["score"] = scoreDescription;
        Everyplay.SetMetadata(metadata);
        Everyplay.ShowSharingModal();
    }

    /// <summary>
    /// Opens the last recorded video in the recorder's player to edit it.
    /// </summary>
    public void EditVideo()
    {
        Everyplay.PlayLastRecording();
    }
}
