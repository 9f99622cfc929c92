/*
 * Declares an obsolete logger contract with per-level methods that take strings or objects, plus
 * the LogLevel ordering from Debug up to None.
 */
using System;
using UnityEngine;

[Obsolete]
public interface ILogger
{
    bool Enabled { get; set; }
    string Prefix { get; set; }
    LogLevel Level { get; set; }

    void Debug(String msg);
    void Debug(System.Object obj);
    void Info(String msg);
    void Info(System.Object obj);
    void Warn(String msg);
    void Warn(System.Object obj);
    void Error(String msg);
    void Error(System.Object obj);
    void Exception(Exception ex);
}

public enum LogLevel
{
    Debug = 0,
    Info = 1,
    Warn = 2,
    Error = 3,
    /// <summary>
    /// Exception shares the value 3 with Error, so the two compare equal and cannot be told apart
    /// once stored.
    /// </summary>
    Exception = 3,
    None = 4,

    /// <summary>
    /// All is an alias of Debug, the lowest level.
    /// </summary>
    All = Debug
}
