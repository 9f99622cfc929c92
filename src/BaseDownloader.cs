using System;

/// <summary>
/// Base of the services that download bundles: the state of the download, the server's bundle
/// dictionary it waits for, the popups it shows and the result it reports once.
/// </summary>
public class BaseDownloader<T> : UnityService<T> where T : BaseDownloader<T>
{
    #region Members
    protected DownloadState _downloadState = DownloadState.Idle;
    protected DownloaderFeedback _downloaderFeedback = new DownloaderFeedback();
    /// <summary>True while the server's dictionary is refreshed on the downloader's request.</summary>
    protected bool _refreshRemoteDictionary;

    private DownloadResult _downloadResult = DownloadResult.Unknown;
    private bool _dictionaryLoadFailed;

    /// <summary>Fired once with the result of a download.</summary>
    public event Action<DownloadResult> OnDownloadCompleted;
    #endregion

    #region Interface
    /// <summary>
    /// Back to idle, with no result.
    /// </summary>
    public virtual void Reset()
    {
        _downloadState = DownloadState.Idle;
        _refreshRemoteDictionary = false;
        _dictionaryLoadFailed = false;
        ResetDownloadResult();
    }

    /// <summary>
    /// Asks the server's bundle dictionary again and waits for it.
    /// </summary>
    public virtual void RefreshRemoteDictionary()
    {
        _refreshRemoteDictionary = true;
        _dictionaryLoadFailed = false;
        _downloaderFeedback.ShowRefreshPopup();
        UnityService<BundleLibrary>.Instance.OnRemoteDictionaryFailed = OnLoadRemoteDictionaryFailed;
        UnityService<BundleLibrary>.Instance.RefreshRemoteBundleDictionnary();
        ChangeDownloadState(DownloadState.WaitForDictionary);
    }
    #endregion

    #region State
    protected void ChangeDownloadState(DownloadState state)
    {
        _downloadState = state;
    }

    /// <summary>
    /// Moves on once the dictionary is there, or failed to come.
    /// </summary>
    protected void CheckDictionaryStatus()
    {
        if (IsDictionaryReady() || _dictionaryLoadFailed)
        {
            _downloaderFeedback.HideRefreshPopup();
            ChangeDownloadState(DownloadState.DictionaryReady);
        }
    }

    /// <summary>True when the server's dictionary was downloaded.</summary>
    protected bool IsDictionaryReady()
    {
        return UnityService<BundleLibrary>.Instance.RemoteBundleDictionaryDownloaded;
    }

    /// <summary>True when the last dictionary request did not fail.</summary>
    protected bool IsDictionaryLoadSucceeeded()
    {
        return !_dictionaryLoadFailed;
    }

    /// <summary>True when the dictionary knows the bundle.</summary>
    protected bool IsExistInDictionary(string bundleId)
    {
        return UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleId, false) != null;
    }

    protected virtual void OnLoadRemoteDictionaryFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {
        _dictionaryLoadFailed = true;
    }

    protected void ResetDownloadResult()
    {
        _downloadResult = DownloadResult.Unknown;
    }

    /// <summary>
    /// Ends the download with its result, reported once to the listeners.
    /// </summary>
    protected virtual void SetDownloadResult(DownloadResult result)
    {
        ChangeDownloadState(DownloadState.Completed);
        if (_downloadResult != DownloadResult.Unknown)
        {
            return;
        }
        _downloadResult = result;
        if (OnDownloadCompleted != null)
        {
            OnDownloadCompleted(result);
        }
    }
    #endregion
}
