/*
 * Debug logging hooks for pending network requests; each call is dropped at compile time unless
 * one of its listed symbols is defined.
 */
using System.Diagnostics;

public class PendingNetworkRequestsDebug
{
    private const string TAG = "PENDING NETWORK REQUESTS";

    [Conditional("PNR_DEBUG_ON")]
    public static void Log(bool condition, object message)
    {
        if (!condition)
            return;
    }

    [Conditional("PNR_DEBUG_ON")]
    public static void Log(object message)
    {
    }

    /// <summary>
    /// Kept if any one of the three symbols is defined.
    /// </summary>
    [Conditional("PNR_DEBUG_ON"), Conditional("DEBUG_WARNING_ENABLED"), Conditional("UNITY_EDITOR")]
    public static void LogWarning(object message)
    {
    }
}
