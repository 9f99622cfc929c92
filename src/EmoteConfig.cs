/*
 * Serializable ScriptableObject data: a list of per-category emote entries plus two display
 * durations, queried through EmoteDataConfig.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EmoteInfo
{
    public EmoteCategory EmoteCategory;
    public int DisplayIndex;
    public string LocalizeEmoteCategory;
    public List<string> LocalizeEmoteDescription;
}

public class EmoteConfig : ScriptableObject
{
    public List<EmoteInfo> EmoteInfo;
    /// <summary>
    /// Seconds are not stated; these values are only passed through by the getters in
    /// EmoteDataConfig.
    /// </summary>
    public float TimeToDisplayCurrentEmoteDuringPlay;
    public float TimeToDisplayCurrentEmoteInReplay;
}
