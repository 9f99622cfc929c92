// Stand-in for the Google Play OBB downloader plug-in (GooglePlayDownloader): the expansion folder is a folder of this machine (env OBB_PATH, default <temp>/obb); nothing is downloaded.
using System;
using System.IO;

/// <summary>
/// Finds the APK expansion files (OBB) of the game. The expansion folder is the folder named by
/// the environment variable OBB_PATH, or "obb" under the system temp folder.
/// </summary>
public static class GooglePlayDownloader
{
    /// <summary>
    /// The folder the expansion files are kept in.
    /// </summary>
    public static string GetExpansionFilePath()
    {
        string path = Environment.GetEnvironmentVariable("OBB_PATH");
        if (string.IsNullOrEmpty(path))
        {
            path = Path.Combine(Path.GetTempPath(), "obb");
        }
        return path;
    }

    /// <summary>
    /// The path of the main expansion file (main.*.obb) in that folder, or null when there is none.
    /// </summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "main.*.obb");
    }

    /// <summary>
    /// The path of the patch expansion file (patch.*.obb) in that folder, or null when there is none.
    /// </summary>
    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "patch.*.obb");
    }

    /// <summary>
    /// Would start the download of the expansion files from the store; nothing is downloaded here.
    /// </summary>
    public static void FetchOBB()
    {
    }

    private static string FindObb(string expansionFilePath, string pattern)
    {
        if (!Directory.Exists(expansionFilePath))
        {
            return null;
        }

        string[] files = Directory.GetFiles(expansionFilePath, pattern);
        if (files.Length == 0)
        {
            return null;
        }
        return files[0];
    }
}
