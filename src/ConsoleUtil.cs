using UnityEngine;

/// <summary>
/// Console messages meant for whoever runs the game in the editor.
/// </summary>
public static class ConsoleUtil
{
    /// <summary>
    /// Logs the error in the editor only; a player build stays quiet.
    /// </summary>
    public static void EditorLogError(string message)
    {
        if (Application.isEditor)
        {
            Debug.LogError(message);
        }
    }
}
