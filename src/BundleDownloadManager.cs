/*
 * Schedules asset bundle loads and downloads as coroutines on one service instance, letting at
 * most kNumberOfParallelDownloads bundles download at a time and holding new downloads while
 * paused. Each request goes through BundleProcessHelper, which answers at once when the bundle is
 * already loaded and current, or else starts BundleProcess. That coroutine waits for the bundle
 * dictionaries, joins a load already running or uses a local copy, and only then queues a remote
 * download. The ...AndDependencies calls group main bundles with their deduplicated dependencies
 * in a DownloadBundleHelper, which counts per-bundle callbacks, reports once for the group, then
 * cleans up over later frames until Update drops it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BundleDownloadManager : UnityService<BundleDownloadManager>
{
    /// <summary>
    /// Values reported by Status; the Paused setter switches between Paused and Idle.
    /// </summary>
    public enum DownloadStatus
    {
        Idle = 0,
        Paused,
        Downloading,
    }

    /// <summary>
    /// BundleProcess waits while this many downloads are recorded in _currentDownloads, so with 1
    /// remote downloads run strictly one after another.
    /// </summary>
    public const int kNumberOfParallelDownloads = 1;

    private bool _paused = false;
    /// <summary>
    /// Read by BundleProcess before each download starts; Paused holds new downloads in their wait
    /// loop.
    /// </summary>
    private DownloadStatus _downloadStatus = DownloadStatus.Idle;
    /// <summary>
    /// Names of bundles whose remote download is running; its count is the concurrency limit's
    /// measure and is exposed as DownloadingCount.
    /// </summary>
    private List<string> _currentDownloads = new List<string>();
    /// <summary>
    /// Keeps group helpers referenced until their cleanup coroutines finish; Update removes them
    /// once ReadyToDelete is set.
    /// </summary>
    private List<DownloadBundleHelper> _downloadBundleHelpers = new List<DownloadBundleHelper>();

    /// <summary>
    /// Tracks one group of main bundles and their dependencies, counting the per-bundle callbacks
    /// routed to it until every member has reported, then reporting to the caller and starting
    /// cleanup.
    /// </summary>
    public class DownloadBundleHelper
    {
        public DownloadBundleHelper(List<BundleInfo> bundles,
                                    List<BundleInfo> dependencies,
                                    BundleInfo.OnBundleLoadSucceededDelegate onBundleLoadSucceeded,
                                    BundleInfo.OnBundleLoadFailedDelegate onBundleLoadFailed,
                                    object customData)
        {
            // The lists are kept by reference and drive all counts and loops below, so they must
            // not change while the group is in progress.
            _bundles = bundles;
            _dependencies = dependencies;
            _onBundleLoadSucceeded = onBundleLoadSucceeded;
            _onBundleLoadFailed = onBundleLoadFailed;
            _customData = customData;
        }

        //--------------------
        public bool Finished { get { return _finished; } }
        /// <summary>
        /// Counts callbacks, not distinct bundles; CheckCompletion fires when this reaches
        /// TotalNumberOfBundles.
        /// </summary>
        public int TotalCompleted { get { return (_successCount + _errorCount); } }
        /// <summary>
        /// Dependencies are deduplicated before construction, so a dependency shared by two main
        /// bundles counts once.
        /// </summary>
        public int TotalNumberOfBundles { get { return _bundles.Count + _dependencies.Count; } }

        //--------------------
        public BundleInfo MainBundleInfo { get { return _bundles.Count == 1 ? _bundles[0] : null; } }

        //--------------------
        public bool ReadyToDelete { get { return _readyToDelete; } }

        //--------------------
        public float GetProgress()
        {
            // An empty group reports complete progress, which also keeps the division below from
            // being by zero.
            if (TotalNumberOfBundles == 0)
                return 1;

            float totalProgress = 0;
            foreach (BundleInfo bundleInfo in _bundles)
            {
                totalProgress += bundleInfo.DownloadProgress;
            }

            foreach (BundleInfo bundleInfo in _dependencies)
            {
                totalProgress += bundleInfo.DownloadProgress;
            }

            // Plain average over every member, not weighted by size: main progress 1 and 0.5 with
            // dependencies 1 and 0 give 2.5 / 4 = 0.625.
            return (totalProgress / (float)TotalNumberOfBundles);
        }

        internal void OnBundleLoadSucceeded(BundleInfo bundleInfo, object customData)
        {
            // Called once per member by the delegates wired in
            // BundlesAndDependenciesProcessHelper, possibly synchronously before that method
            // returns.
            ++_successCount;
            CheckCompletion();
        }

        internal void OnBundleLoadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
        {
            ++_errorCount;
            // The group's failure callback fires here once, on the group's first failure, whatever
            // finished before it; later failures only add to the count, and CheckCompletion
            // reports no further failure when errors occurred.
            if (_errorCount == 1 && _onBundleLoadFailed != null)
            {
                // MainBundleInfo is null unless the group has exactly one main bundle, so
                // multi-bundle callers get null here.
                _onBundleLoadFailed(MainBundleInfo, errorCode, error, _customData);
            }
            CheckCompletion();
        }

        internal void CheckCompletion()
        {
            // Runs only when the success and error counts together equal the member count.
            if (TotalCompleted == TotalNumberOfBundles)
            {
                if (_errorCount == 0)
                {
                    // A member can report success yet have no Asset; the whole group is then
                    // treated as failed below.
                    bool hasAssets = true;
                    foreach (BundleInfo bundleInfo in _bundles)
                    {
                        if (bundleInfo.Asset == null)
                        {
                            hasAssets = false;
                            break;
                        }
                    }
                    if (hasAssets)
                    {
                        foreach (BundleInfo bundleInfo in _dependencies)
                        {
                            if (bundleInfo.Asset == null)
                            {
                                hasAssets = false;
                                break;
                            }
                        }
                    }
                    if (hasAssets)
                    {
                        foreach (BundleInfo bundleInfo in _bundles)
                        {
                            // Commits happen here, for the whole group at once, because the
                            // per-bundle processes were started with commitRemoteToLocal false.
                            bundleInfo.CommitRemoteToLocal();
                        }
                        foreach (BundleInfo bundleInfo in _dependencies)
                        {
                            bundleInfo.CommitRemoteToLocal();
                        }

                        if (_onBundleLoadSucceeded != null)
                        {
                            _onBundleLoadSucceeded(MainBundleInfo, _customData);
                        }
                        
                        // The helper starts its coroutines through the manager instance; caching
                        // then ends by disposing the download data.
                        UnityService<BundleDownloadManager>.Instance.StartCoroutine(SaveBundlesToCache());
                    }
                    else
                    {
                        if (_onBundleLoadFailed != null)
                        {
                            // No error text is available here, so an empty message is sent with
                            // BundleLoadError.
                            _onBundleLoadFailed(MainBundleInfo, BundleInfo.ErrorCode.BundleLoadError, string.Empty, _customData);
                        }
                        UnityService<BundleDownloadManager>.Instance.StartCoroutine(UnloadBundles());
                    }
                }
                else
                {
                    // Failure was already reported on the first error in OnBundleLoadFailed, so
                    // only the download data is released.
                    UnityService<BundleDownloadManager>.Instance.StartCoroutine(DisposeOfWWWData());
                }
                
                // Set after the cleanup coroutine has only been started; ReadyToDelete, not this
                // flag, marks the end of cleanup.
                _finished = true;
            }
        }

        internal IEnumerator SaveBundlesToCache()
        {
            // First save all the dependencies so that we can, once a bundle has been commited, take advantage of any future dependency calls
            foreach (BundleInfo bundleInfo in _dependencies)
            {
                // One bundle per frame, spreading the saving work over several frames.
                bundleInfo.SaveBundleToLocalCache();
                yield return null;
            }
            foreach (BundleInfo bundleInfo in _bundles)
            {
                bundleInfo.SaveBundleToLocalCache();
                yield return null;
            }
            // Disposal starts only after every member has been saved.
            UnityService<BundleDownloadManager>.Instance.StartCoroutine(DisposeOfWWWData());
        }

        internal IEnumerator UnloadBundles()
        {
            foreach (BundleInfo bundleInfo in _dependencies)
            {
                // Dependencies first, then main bundles, one per frame, mirroring the save order.
                bundleInfo.UnloadBundle(false);
                yield return null;
            }
            foreach (BundleInfo bundleInfo in _bundles)
            {
                bundleInfo.UnloadBundle(false);
                yield return null;
            }
            UnityService<BundleDownloadManager>.Instance.StartCoroutine(DisposeOfWWWData());
        }

        internal IEnumerator DisposeOfWWWData()
        {
            foreach (BundleInfo bundleInfo in _dependencies)
            {
                bundleInfo.DisposeOfWWWData();
                yield return null;
            }
            foreach (BundleInfo bundleInfo in _bundles)
            {
                bundleInfo.DisposeOfWWWData();
                yield return null;
            }
            // Final step of every cleanup path; Update drops the helper from the manager's list on
            // its next pass.
            _readyToDelete = true;
        }

        /// <summary>
        /// Set once CheckCompletion has started cleanup.
        /// </summary>
        private bool _finished = false;
        private List<BundleInfo> _bundles;
        private List<BundleInfo> _dependencies;
        /// <summary>
        /// Together with _errorCount, the number of callbacks received so far.
        /// </summary>
        private int _successCount = 0;
        private int _errorCount = 0;
        private bool _readyToDelete = false;

        private BundleInfo.OnBundleLoadSucceededDelegate _onBundleLoadSucceeded;
        private BundleInfo.OnBundleLoadFailedDelegate _onBundleLoadFailed;
        /// <summary>
        /// The caller's data for the group; the per-bundle processes are started with null instead.
        /// </summary>
        private object _customData;
    }

    public override void Update()
    {
        // The index advances only when nothing was removed, since RemoveAt shifts the next helper
        // into slot i.
        for (int i = 0; i < _downloadBundleHelpers.Count;)
        {
            if (_downloadBundleHelpers[i].ReadyToDelete)
            {
                _downloadBundleHelpers.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    public bool Paused
    {
        get { return _paused; }
        set
        {
            // Resuming sets Idle only when the status is still Paused.
            _paused = value;

            // Pausing only affects BundleProcess's wait before a download starts; downloads
            // already running are not stopped here.
            if (_paused)
            {
                DebugFramework.Warning(this, "Pausing AssetBundleDownloadManager");
                _downloadStatus = DownloadStatus.Paused;
            }
            else if (_downloadStatus == DownloadStatus.Paused)
            {
                _downloadStatus = DownloadStatus.Idle;
            }
        }
    }

    public DownloadStatus Status
    {
        get { return _downloadStatus; }
    }

    public int DownloadingCount
    {
        get { return _currentDownloads.Count; }
    }

    //************************** Start: Public Methods ********************************************

    // Loading bundles will be saved to the cache, however we will load from the local directory if an update is not needed.
    public void LoadBundle(string bundleID,
                            bool updateIfAvailable,
                            BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                            BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                            object customData = null)
    {
        // Processes one bundle on its own with the caller's callbacks, committing the remote copy
        // and loading the bundle; dependencies are not grouped here.
        BundleProcessHelper( bundleID,
                            updateIfAvailable,
                            successCallback,
                            failureCallback,
                            customData,
                            true,
                            false,
                            true);
    }
    public void LoadBundles(IEnumerable<string> bundleIDs,
                            bool updateIfAvailable,
                            BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                            BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                            object customData = null)
    {
        // Each ID is processed separately with the same callbacks and customData, so the callbacks
        // are handed to every bundle rather than to the set as a whole.
        foreach (string bundleID in bundleIDs)
        {
            BundleProcessHelper( bundleID,
                                updateIfAvailable,
                                successCallback,
                                failureCallback,
                                customData,
                                true,
                                false,
                                true);
        }
    }
    public DownloadBundleHelper LoadBundleAndDependencies( string bundleID,
                                                           bool updateIfAvailable,
                                                           BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                                                           BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                                                           object customData = null)
    {
        // Returns null when the ID is unknown; otherwise a helper whose progress and completion
        // can be polled.
        return BundlesAndDependenciesProcessHelper(new string[] { bundleID },
                                                            updateIfAvailable,
                                                            successCallback,
                                                            failureCallback,
                                                            customData,
                                                            true);
    }
    public DownloadBundleHelper LoadBundlesAndDependencies( IEnumerable<string> bundleIDs,
                                                            bool updateIfAvailable,
                                                            BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                                                            BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                                                            object customData = null)
    {
        return BundlesAndDependenciesProcessHelper( bundleIDs,
                                                    updateIfAvailable,
                                                    successCallback,
                                                    failureCallback,
                                                    customData,
                                                    true);
    }

    // Download bundle(s) only - the bundles are not loaded
    public void DownloadBundle( string bundleID,
                                bool updateIfAvailable,
                                BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                                BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                                object customData = null)
    {
        // Same path as LoadBundle but with loadBundle false, so a usable local copy ends in
        // success without being loaded.
        BundleProcessHelper( bundleID,
                            updateIfAvailable,
                            successCallback,
                            failureCallback,
                            customData,
                            true,
                            false,
                            false);
    }
    public void DownloadBundles(IEnumerable<string> bundleIDs,
                                bool updateIfAvailable,
                                BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                                BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                                object customData = null)
    {
        foreach (string bundleID in bundleIDs)
        {
            BundleProcessHelper( bundleID,
                                updateIfAvailable,
                                successCallback,
                                failureCallback,
                                customData,
                                true,
                                false,
                                false);
        }
    }
    public DownloadBundleHelper DownloadBundleAndDependencies(  string bundleID,
                                                                bool updateIfAvailable,
                                                                BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                                                                BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                                                                object customData = null)
    {
        // Same grouping as LoadBundleAndDependencies, passing loadBundle false to each member's
        // process.
        return BundlesAndDependenciesProcessHelper( new string[] { bundleID },
                                                    updateIfAvailable,
                                                    successCallback,
                                                    failureCallback,
                                                    customData,
                                                    false);
    }
    public DownloadBundleHelper DownoadBundlesAndDependencies(  IEnumerable<string> bundleIDs,
                                                                bool updateIfAvailable,
                                                                BundleInfo.OnBundleLoadSucceededDelegate successCallback = null,
                                                                BundleInfo.OnBundleLoadFailedDelegate failureCallback = null,
                                                                object customData = null)
    {
        return BundlesAndDependenciesProcessHelper( bundleIDs,
                                                    updateIfAvailable,
                                                    successCallback,
                                                    failureCallback,
                                                    customData,
                                                    false);
    }

    //************************** Start: Internal Methods ********************************************

    public DownloadBundleHelper BundlesAndDependenciesProcessHelper(  IEnumerable<string> bundleIDs,
                                                                      bool updateIfAvailable,
                                                                      BundleInfo.OnBundleLoadSucceededDelegate successCallback,
                                                                      BundleInfo.OnBundleLoadFailedDelegate failureCallback,
                                                                      object customData,
                                                                      bool loadBundle)
    {
        // Builds the group before starting anything: every ID must resolve, otherwise the caller's
        // failure callback is invoked once and nothing is started.
        List<BundleInfo> mainBundles = new List<BundleInfo>();
        List<BundleInfo> dependencyBundles = new List<BundleInfo>();
        foreach (string bundleID in bundleIDs)
        {
            // Looked up with local-first false, as are all member processes started below.
            BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleID, false);
            if (bundleInfo == null)
            {
                if (customData == null)
                {
                    // With no caller data, the missing ID itself is passed to the failure
                    // callback.
                    customData = bundleID;
                }

                if (failureCallback != null)
                {
                    failureCallback(null, BundleInfo.ErrorCode.BundleNameDoesNotExist, "Bundle: " + bundleID + " does not exist", customData);
                }
                // Returning here also skips IDs resolved earlier in the loop, since nothing is
                // started until the loop ends.
                return null;
            }
            mainBundles.Add(bundleInfo);

            // Contains keeps one entry per dependency: if main bundles A and B both need C, C is
            // processed once and counted once.
            foreach (BundleInfo dependency in bundleInfo.GetDependenciesToDownload(updateIfAvailable, false))
            {
                if (!dependencyBundles.Contains(dependency))
                {
                    dependencyBundles.Add(dependency);
                }
            }
        }

        DownloadBundleHelper downloadBundleHelper = new DownloadBundleHelper(mainBundles, dependencyBundles, successCallback, failureCallback, customData);
        // Dependencies are started before main bundles, each reporting to the helper with null
        // customData and commitRemoteToLocal false, so commits wait for the whole group.
        foreach (BundleInfo dependency in dependencyBundles)
        {
            BundleProcessHelper(dependency.Name,
                                updateIfAvailable,
                                new BundleInfo.OnBundleLoadSucceededDelegate(downloadBundleHelper.OnBundleLoadSucceeded),
                                new BundleInfo.OnBundleLoadFailedDelegate(downloadBundleHelper.OnBundleLoadFailed),
                                null,
                                false,
                                false,
                                loadBundle);
        }
        foreach (BundleInfo bundleInfo in mainBundles)
        {
            BundleProcessHelper(bundleInfo.Name,
                                updateIfAvailable,
                                new BundleInfo.OnBundleLoadSucceededDelegate(downloadBundleHelper.OnBundleLoadSucceeded),
                                new BundleInfo.OnBundleLoadFailedDelegate(downloadBundleHelper.OnBundleLoadFailed),
                                null,
                                false,
                                false,
                                loadBundle);
        }
        // Added after the members were started; fast-path members may already have completed the
        // group by now.
        _downloadBundleHelpers.Add(downloadBundleHelper);

        return downloadBundleHelper;
    }

    private void BundleProcessHelper( string bundleID,
                                        bool updateIfAvailable,
                                        BundleInfo.OnBundleLoadSucceededDelegate successCallback,
                                        BundleInfo.OnBundleLoadFailedDelegate failureCallback,
                                        object customData,
                                        bool commitRemoteToLocal,
                                        bool localAssetFirstOnTags,
                                        bool loadBundle)
    {
        // localAssetFirstOnTags is false in every call shown, so this lookup and the ones in
        // BundleProcess pass false.
        BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleID, localAssetFirstOnTags);
        // Fast path: already loaded, no newer remote copy wanted, and no dependency to fetch. For
        // example, loaded with updateIfAvailable true and RemoteIsNewer true still goes to the
        // coroutine.
        if (bundleInfo != null && bundleInfo.IsLoaded
            && ( !updateIfAvailable || !bundleInfo.RemoteIsNewer )
            && bundleInfo.GetDependenciesToDownload(updateIfAvailable, localAssetFirstOnTags).Count() == 0 )
        {
            if (successCallback != null)
            {
                // Called synchronously, before this method returns.
                successCallback(bundleInfo, customData);
            }
        }
        else
        {
            if (BundleConfig.Instance.IsVerbose)
            {
                DebugFramework.Log(this, "Buncle: " + bundleID + " must be downloaded or loaded");
            }

            // The coroutine carries all flags through; callbacks fire on a later frame or from the
            // bundle's own load.
            StartCoroutine(BundleProcess(bundleID,
                                        successCallback,
                                        failureCallback,
                                        customData,
                                        updateIfAvailable,
                                        commitRemoteToLocal,
                                        localAssetFirstOnTags,
                                        loadBundle));
        }
    }

    private IEnumerator BundleProcess( string bundleName,
                                       BundleInfo.OnBundleLoadSucceededDelegate successCallback,
                                       BundleInfo.OnBundleLoadFailedDelegate failureCallback,
                                       object customData,
                                       bool updateIfAvailable,
                                       bool commitRemoteToLocal,
                                       bool localAssetFirstOnTags,
                                       bool loadBundle)
    {
        // Nothing can be resolved before the local dictionary exists, so the coroutine polls once
        // a frame.
        while (!UnityService<BundleLibrary>.Instance.LocalBundleDictionaryLoaded)
        {
            yield return null;
        }

        // Optional extra wait so lookups see remote entries before anything else is decided.
        if (BundleConfig.Instance.WaitForRemoteDictionary)
        {
            while (!UnityService<BundleLibrary>.Instance.RemoteBundleDictionaryDownloaded)
            {
                yield return null;
            }
        }

        BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleName, localAssetFirstOnTags);
        if (bundleInfo == null)
        {
            // A bundle missing locally may appear once the remote dictionary arrives, so it is
            // looked up again after that wait.
            if (BundleConfig.Instance.UseRemoteDictionary)
            {
                while (!UnityService<BundleLibrary>.Instance.RemoteBundleDictionaryDownloaded)
                {
                    yield return null;
                }
            }
            bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(bundleName, localAssetFirstOnTags);

            if (bundleInfo == null)
            {
                string error = "AssetBundleDownloadManager cannot find bundle with name: " + bundleName;
                DebugFramework.Error(this, error);
                if (failureCallback != null)
                {
                    // bundleInfo is null here, so the callback receives no bundle.
                    failureCallback(bundleInfo, BundleInfo.ErrorCode.BundleNameDoesNotExist, error, customData);
                }
                yield break;
            }
        }

        // Unlike the fast path in BundleProcessHelper, this check does not look at dependencies.
        if (bundleInfo.IsLoaded && ( !updateIfAvailable || !bundleInfo.RemoteIsNewer ))
        {
            if (successCallback != null)
            {
                successCallback(bundleInfo, customData);
            }
            yield break;
        }

        if (bundleInfo.IsLoading)
        {
            // Another process already has this bundle loading; the callbacks are attached to it
            // and this coroutine ends without starting a second load.
            bundleInfo.AddLoadingRequest(successCallback, failureCallback, customData, loadBundle);
            yield break;
        }

        // A local copy is used when no update is wanted or the remote copy is not newer.
        if (bundleInfo.HasLocalBundle && ( !updateIfAvailable || !bundleInfo.RemoteIsNewer ))
        {
            if (BundleConfig.Instance.IsVerbose)
            {
                DebugFramework.Log(this, "Loading bundle from local: " + bundleInfo.Name);
            }

            if (loadBundle)
            {
                bundleInfo.AddLoadingRequest(successCallback, failureCallback, customData, loadBundle);
                // The inner enumerator is stepped by hand and its yields forwarded, so this
                // coroutine waits exactly as the load does.
                IEnumerator method = bundleInfo.LoadFromLocal();
                while (method.MoveNext())
                    yield return method.Current;
            }
            else
            {
                if (successCallback != null)
                {
                    successCallback(bundleInfo, customData);
                }
            }
            yield break;
        }

        // The bundle is neither loaded, loading nor usable locally; without the remote dictionary
        // there is nowhere left to fetch it from.
        if (!BundleConfig.Instance.UseRemoteDictionary)
        {
            string error = "Could not find bundle with ID: " + bundleName + " and remote dictionary is disabled";
            if (BundleConfig.Instance.IsVerbose)
            {
                DebugFramework.Warning(this, error);
            }
            if (failureCallback != null)
            {
                failureCallback(bundleInfo, BundleInfo.ErrorCode.BundleNameDoesNotExist, error, customData);
            }
            yield break;
        }

        // Wait for the next download to be available
        while (_currentDownloads.Count >= kNumberOfParallelDownloads || _downloadStatus == DownloadStatus.Paused)
        {
            yield return null;
        }

        if (BundleConfig.Instance.IsVerbose)
        {
            DebugFramework.Log(this, "Starting download for bundle: " + bundleInfo.Name);
        }
        // Recorded before the download starts so other waiting coroutines see the slot as taken on
        // their next check.
        _currentDownloads.Add(bundleName);
        bundleInfo.AddLoadingRequest(successCallback, failureCallback, customData, loadBundle);
        // Group members pass commitRemoteToLocal false here; single requests pass true.
        IEnumerator method1 = bundleInfo.Download(commitRemoteToLocal);
        while (method1.MoveNext())
            yield return method1.Current;

        // The slot stays taken until the bundle stops loading, even after the download enumerator
        // has ended.
        while (bundleInfo.IsLoading)
        {
            yield return null;
        }
        // Remove drops the first entry with this name, freeing one slot for the next waiting
        // coroutine.
        _currentDownloads.Remove(bundleName);
    }
    //************************** End: Internal Methods ********************************************
}
