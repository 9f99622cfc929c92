/*
 * Sends debug messages and warnings to WWWCustom under the PLAYER tag, and calls to them are
 * compiled in only when one of the listed symbols is defined. Every method that writes a message
 * also stores its text in one shared field. The Once variants check that field so they can skip a
 * message that repeats straight after itself.
 */
using System;
using System.Diagnostics;

public class PlayerDebug
{
    private const string TAG = "PLAYER";
    private const int kMaxDataSize = 131072; // 128Kb

    public static bool CanLog()
    {
        return false;
    }

    /// <summary>
    /// With several Conditional attributes, a call is kept if any one of the symbols is defined at
    /// the call site.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    [Conditional("PLAYER_DEBUG_ON")]
    public static void Log(bool condition, object message)
    {
        if (!CanLog())
            return;
        // This works like an assert: the message is written only when the condition is false.
        if (!condition)
        {
            WWWCustom.DebugLog(message, TAG);
            _lastLoggedMessage = message.ToString();
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("PLAYER_DEBUG_ON")]
    public static void Log(object message)
    {
        if (!CanLog())
            return;
        WWWCustom.DebugLog(message, TAG);
        _lastLoggedMessage = message.ToString();
    }

    /// <summary>
    /// Only the most recent text is kept, so alternating messages A, B, A are all logged.
    /// </summary>
    private static string _lastLoggedMessage = string.Empty;

    [Conditional("PLAYER_DEBUG_ON")]
    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarningOnce(bool condition, object message)
    {
        if (!condition && !_lastLoggedMessage.Equals(message.ToString()))
        {
            WWWCustom.DebugLogWarning(message, TAG, 0);
            _lastLoggedMessage = message.ToString();
        }
    }

    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    [Conditional("PLAYER_DEBUG_ON")]
    public static void LogWarning(bool condition, object message)
    {
        if (!condition)
        {
            WWWCustom.DebugLogWarning(message, TAG, 0);
            _lastLoggedMessage = message.ToString();
        }
    }

    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("PLAYER_DEBUG_ON")]
    [Conditional("UNITY_EDITOR")]
    public static void LogWarningOnce(object message)
    {
        if (!_lastLoggedMessage.Equals(message.ToString()))
        {
            WWWCustom.DebugLogWarning(message, TAG, 0);
            _lastLoggedMessage = message.ToString();
        }
    }

    [Conditional("DEBUG_WARNING_ENABLED")]
    [Conditional("UNITY_EDITOR")]
    [Conditional("PLAYER_DEBUG_ON")]
    public static void LogWarning(object message)
    {
        WWWCustom.DebugLogWarning(message, TAG, 0);
        _lastLoggedMessage = message.ToString();
    }

    [Conditional("PLAYER_DEBUG_ON")]
    [Conditional("UNITY_EDITOR")]
    public static void ValidateDataSize(string dataStr)
    {
        // This compares the character count, not the byte count, so 140000 characters warns, while
        // 131072 does not.
        if (dataStr.Length > kMaxDataSize)
        {
            WWWCustom.DebugLogWarning("The size of the data (" + dataStr.Length + ") exceed the limit (" + kMaxDataSize + "). Server might reject to save online!", TAG, 0);
        }
    }
}
