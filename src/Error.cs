/// <summary>
/// Reports faults found while setting up services and menus. They do not stop the caller; each is
/// logged as a warning to the console and the log file, with its category and the object that
/// found it.
/// </summary>
public static class Error
{
    /// <summary>
    /// How far the fault reaches. NonBlocking: a feature may look wrong. Warning: the caller
    /// probably fails further on.
    /// </summary>
    public enum Severity
    {
        NonBlocking,
        Warning
    }

    /// <summary>
    /// Logs "[category] (severity) message (context)".
    /// </summary>
    public static void AddWarning(string category, string message, object context, Severity severity)
    {
        string text = string.Format("[{0}] ({1}) {2}", category, severity, message);
        if (context != null)
        {
            text += " (" + context + ")";
        }
        Logger.Log(text, Logger.Level.Warning);
    }
}
