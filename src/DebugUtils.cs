using UnityEngine;

/// <summary>
/// Plain console log of game logic notes.
/// </summary>
public static class DebugUtils
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
