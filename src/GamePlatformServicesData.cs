using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The games service's leaderboards, each with its test and release ids (asset
/// "GamePlatformServicesData").
/// </summary>
public class GamePlatformServicesData : ScriptableObject
{
    /// <summary>
    /// One leaderboard: the game's type name and its Google Play Games ids.
    /// </summary>
    [Serializable]
    public class Leaderboard
    {
        public string Type = string.Empty;

        public string GPGSTestID = string.Empty;
        public string GPGSReleaseID = string.Empty;

        /// <summary>
        /// The release id, or the test id when release ids are not in use.
        /// </summary>
        public string GetId(bool releaseId)
        {
            return releaseId ? GPGSReleaseID : GPGSTestID;
        }
    }

    public List<Leaderboard> Leaderboards = new List<Leaderboard>();
}
