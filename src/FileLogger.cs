using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Appends timestamped entries to one log file and echoes each entry to the console.
/// </summary>
public class FileLogger
{
    /// <summary>
    /// Kind of an entry; it picks the console channel and is written in front of the message.
    /// </summary>
    public enum EntryType
    {
        Info,
        Warning,
        Error
    }

    private readonly string _filePath;

    /// <summary>
    /// Entries go to the file at filePath; its folder is created on the first entry.
    /// </summary>
    public FileLogger(string filePath)
    {
        _filePath = filePath;
    }

    /// <summary>
    /// Full path of the log file.
    /// </summary>
    public string FilePath
    {
        get { return _filePath; }
    }

    /// <summary>
    /// Writes one line "yyyy-MM-dd HH:mm:ss [Type] message" to the file and the message to the
    /// console. A file that cannot be written only loses the entry; the console still gets it.
    /// </summary>
    public void AddEntry(string message, EntryType type)
    {
        switch (type)
        {
            case EntryType.Error:
                Debug.LogError(message);
                break;
            case EntryType.Warning:
                Debug.LogWarning(message);
                break;
            default:
                Debug.Log(message);
                break;
        }

        try
        {
            string folder = Path.GetDirectoryName(_filePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.AppendAllText(_filePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, type, message, Environment.NewLine));
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
    }

    /// <summary>
    /// Removes the file; entries added later start a new one.
    /// </summary>
    public void Clear()
    {
        if (File.Exists(_filePath))
        {
            File.Delete(_filePath);
        }
    }
}
