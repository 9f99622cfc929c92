/*
 * Declares the stages of a download flow and its outcome, where Unknown is -1 and Succeeded is 0.
 */
using UnityEngine;

public enum DownloadState
{
    Idle,
    WaitForDictionary,
    DictionaryReady,
    FetchDownloadInfo,
    DownloadInfoReady,
    Downloading,
    DelayBetweenDownloads,
    CleanupAfterDownloads,
    Completed,
    WaitForContextChange,
    WaitForPopup
}

public enum DownloadResult
{
    Unknown = -1,
    Succeeded,
    Failed,
    Cancelled
}
