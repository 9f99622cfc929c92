using System.IO;
using UnityEngine;

/// <summary>
/// The game's log: every entry goes to the console and to the log file under
/// Application.persistentDataPath. The file is cleared once per launch by DeleteLogFile.
/// </summary>
public static class Logger
{
    #region Types
    /// <summary>
    /// User or system events that are logged by name.
    /// </summary>
    public enum EventType
    {
        ButtonInput
    }

    /// <summary>
    /// Importance of a plain message.
    /// </summary>
    public enum Level
    {
        Info,
        Warning,
        Error
    }
    #endregion

    private const string kLogFileName = "GameLog.txt";

    private static FileLogger _logFile;

    /// <summary>
    /// The file logger of the log file; it is made on first use, once the persistent data path is
    /// known.
    /// </summary>
    public static FileLogger LogFile
    {
        get
        {
            if (_logFile == null || _logFile.FilePath != GetLogFilePath())
            {
                _logFile = new FileLogger(GetLogFilePath());
            }
            return _logFile;
        }
    }

    #region Interface
    /// <summary>
    /// Logs an event, e.g. "[ButtonInput] BackButtonPressed".
    /// </summary>
    public static void Log(string message, EventType eventType)
    {
        LogFile.AddEntry("[" + eventType + "] " + message, FileLogger.EntryType.Info);
    }

    /// <summary>
    /// Logs a message at the given level.
    /// </summary>
    public static void Log(string message, Level level)
    {
        LogFile.AddEntry(message, ToEntryType(level));
    }

    /// <summary>
    /// Logs a step of the deep link and download restart path.
    /// </summary>
    public static void LogDeepLink(string message)
    {
        LogFile.AddEntry("[DeepLink] " + message, FileLogger.EntryType.Info);
    }

    /// <summary>
    /// Clears the log file, so that it only holds the entries of this launch.
    /// </summary>
    public static void DeleteLogFile()
    {
        LogFile.Clear();
    }
    #endregion

    private static string GetLogFilePath()
    {
        return Path.Combine(Application.persistentDataPath, kLogFileName);
    }

    private static FileLogger.EntryType ToEntryType(Level level)
    {
        switch (level)
        {
            case Level.Error:
                return FileLogger.EntryType.Error;
            case Level.Warning:
                return FileLogger.EntryType.Warning;
            default:
                return FileLogger.EntryType.Info;
        }
    }
}
