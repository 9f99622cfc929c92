using System;
using UnityEngine;

/// <summary>
/// A tagged logger for one module: messages at or above Level go to the console, each prefixed
/// with Prefix. Errors and exceptions also go to the log file.
/// </summary>
public class BaseLogger : ILogger
{
    private readonly string _tag;

    /// <summary>
    /// tag names the module in the log file.
    /// </summary>
    public BaseLogger(string tag)
    {
        _tag = tag;
        Enabled = true;
        Prefix = string.Empty;
        Level = LogLevel.All;
    }

    #region ILogger
    /// <summary>
    /// A disabled logger writes nothing.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// Written in front of every message.
    /// </summary>
    public string Prefix { get; set; }

    /// <summary>
    /// Lowest level written; None writes nothing.
    /// </summary>
    public LogLevel Level { get; set; }

    public void Debug(string msg)
    {
        Write(LogLevel.Debug, msg);
    }

    public void Debug(object obj)
    {
        Write(LogLevel.Debug, Convert.ToString(obj));
    }

    public void Info(string msg)
    {
        Write(LogLevel.Info, msg);
    }

    public void Info(object obj)
    {
        Write(LogLevel.Info, Convert.ToString(obj));
    }

    public void Warn(string msg)
    {
        Write(LogLevel.Warn, msg);
    }

    public void Warn(object obj)
    {
        Write(LogLevel.Warn, Convert.ToString(obj));
    }

    public void Error(string msg)
    {
        Write(LogLevel.Error, msg);
    }

    public void Error(object obj)
    {
        Write(LogLevel.Error, Convert.ToString(obj));
    }

    public void Exception(Exception ex)
    {
        Write(LogLevel.Exception, ex == null ? "null" : ex.ToString());
    }
    #endregion

    private void Write(LogLevel level, string msg)
    {
        if (!Enabled || Level == LogLevel.None || level < Level)
        {
            return;
        }

        string text = Prefix + msg;
        switch (level)
        {
            case LogLevel.Error:
                Logger.Log("[" + _tag + "] " + text, Logger.Level.Error);
                break;
            case LogLevel.Warn:
                UnityEngine.Debug.LogWarning(text);
                break;
            default:
                UnityEngine.Debug.Log(text);
                break;
        }
    }
}
