// Stand-in for the Everyplay SDK's video recorder (Everyplay): there is no recorder on this machine, so recording is not supported and nothing is ever recorded to share or play.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Everyplay video recorder: records the game's screen and shares or plays the last
/// recording. Recording is not supported here, so there is never a recording.
/// </summary>
public static class Everyplay
{
    private static readonly Dictionary<string, object> _metadata = new Dictionary<string, object>();

    /// <summary>Raised when the sharing view closes.</summary>
    public static event Action WasClosed;
    /// <summary>Raised when a video upload starts, with the video's id.</summary>
    public static event Action<int> UploadDidStart;
    /// <summary>Raised as a video upload goes on, with the video's id and the part sent.</summary>
    public static event Action<int, float> UploadDidProgress;
    /// <summary>Raised when a video upload ends, with the video's id.</summary>
    public static event Action<int> UploadDidComplete;

    /// <summary>
    /// Whether this device can record video: not here, there is no recorder.
    /// </summary>
    public static bool IsRecordingSupported()
    {
        return false;
    }

    /// <summary>
    /// Sets the data that goes with the next shared video, each key replacing an earlier value.
    /// </summary>
    public static void SetMetadata(Dictionary<string, object> data)
    {
        foreach (KeyValuePair<string, object> entry in data)
        {
            _metadata[entry.Key] = entry.Value;
        }
    }

    /// <summary>
    /// Opens the sharing view of the last recording; with no recording there is nothing to share
    /// or upload, so the view closes at once.
    /// </summary>
    public static void ShowSharingModal()
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, object> entry in _metadata)
        {
            pairs.Add(entry.Key + "=" + entry.Value);
        }
        Debug.Log("[Everyplay] no recording to share {" + string.Join(", ", pairs) + "}");
        if (WasClosed != null)
        {
            WasClosed();
        }
    }

    /// <summary>
    /// Plays the last recording in the recorder's player, where it can be edited; with no
    /// recording there is nothing to play.
    /// </summary>
    public static void PlayLastRecording()
    {
        Debug.Log("[Everyplay] no recording to play");
    }
}
