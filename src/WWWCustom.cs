using UnityEngine;

/// <summary>
/// The log of the server code, each message under its tag.
/// </summary>
public static class WWWCustom
{
    public static void DebugLog(object message, string tag)
    {
        Debug.Log("[" + tag + "] " + message);
    }

    /// <summary>
    /// The callers all give level 0; every level is logged as a warning.
    /// </summary>
    public static void DebugLogWarning(object message, string tag, int level)
    {
        Debug.LogWarning("[" + tag + "] " + message);
    }
}
