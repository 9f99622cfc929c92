using UnityEngine;

/// <summary>
/// Console log of the framework services, each line tagged with the type of the service that
/// wrote it.
/// </summary>
public static class DebugFramework
{
    public static void Log(object context, string message)
    {
        Debug.Log(Format(context, message));
    }

    public static void Warning(object context, string message)
    {
        Debug.LogWarning(Format(context, message));
    }

    /// <summary>
    /// Errors also go to the log file.
    /// </summary>
    public static void Error(object context, string message)
    {
        Logger.Log(Format(context, message), Logger.Level.Error);
    }

    private static string Format(object context, string message)
    {
        return "[" + (context == null ? "Framework" : context.GetType().Name) + "] " + message;
    }
}
