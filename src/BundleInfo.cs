/*
 * Tracks one asset bundle's local and remote metadata (version, size, tags, dependencies, nested
 * objects), works out where its cached copy lives, and loads it from a bundle provider, the
 * Resources folder, a local file or a remote URL. Callers queue callbacks with AddLoadingRequest
 * and then run the coroutine LoadFromLocal or Download. These wait on dependencies through
 * LoadDependencies, fetch data through DownloadURL and extract the asset, then fire and clear
 * every queued success or failure callback. The fields _isLoading, _www, _unityAssetBundle and
 * _unityAsset hold the state of the current load, and IsLoaded is derived from them. A download
 * can be committed, which copies the remote metadata over the local metadata and writes the bytes
 * to the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Instances refer to each other only by dependency name, and those names are resolved through
/// BundleLibrary.GetBundleInfo.
/// </summary>
public class BundleInfo
{
    /// <summary>
    /// NotAvailable also marks an unknown type. SetInfos replaces it with the type derived from the
    /// extension, and sets it again for non-initial bundles whose extension is not a packed bundle
    /// extension.
    /// </summary>
    public enum BundleTypes
    {
        NotAvailable,
        Prefab,
        Scene,
        Texture2D,
        Audio,
        Tracker,
        Mesh,
        Material,
        Text,
        LightMap,
    }

    /// <summary>
    /// Passed to OnFailure callbacks. CannotFindBundleLocally means the cache file is missing,
    /// WWWError means the WWW request reported an error, and BundleLoadError means data arrived but
    /// no usable asset came out of it.
    /// </summary>
    public enum ErrorCode
    {
        BundleNameDoesNotExist,
        CannotFindBundleLocally,
        WWWError,
        BundleLoadError,
    }

    /// <summary>
    /// One queued caller of a load. LoadBundle asks for the main asset to be extracted from the
    /// opened bundle, and CanLoadBundle checks this flag across all queued requests.
    /// </summary>
    private struct LoadingRequest
    {
        public OnBundleLoadSucceededDelegate OnSuccess;
        public OnBundleLoadFailedDelegate OnFailure;
        public object CustomData;
        public bool LoadBundle;
    }

    /// <summary>
    /// Both callbacks receive the customData that was given to AddLoadingRequest, unchanged.
    /// </summary>
    public delegate void OnBundleLoadFailedDelegate(BundleInfo bundleInfo, ErrorCode errorCode, string error, object customData);
    public delegate void OnBundleLoadSucceededDelegate(BundleInfo bundleInfo, object customData);

    // Information item
    private string _id;
    private string _tag;
    /// <summary>
    /// Either the id alone or the id, the configured detection character and the tag. It serves as
    /// the asset name in LoadAsync, the scene name for Application.LoadLevel, and the key matched
    /// against dependency lists.
    /// </summary>
    private string _name;

    // Local type asset
    private string _bundlePath;
    /// <summary>
    /// Holds the leading dot, e.g. ".bundle". _bundlePath holds the same path without it.
    /// </summary>
    private string _bundleExtension;
    private BundleTypes _bundleType;
    private Type _assetType;

    // Local information
    private int _localVersion;
    private string _localVersionString;
    private long _localSize;
    /// <summary>
    /// The local lists describe the cached copy and the remote lists describe the server copy.
    /// CommitRemoteToLocal replaces the local lists with the remote ones.
    /// </summary>
    private List<string> _localDependencies = new List<string>();
    private List<string> _localTags = new List<string>();
    private List<string> _localNestedObjects = new List<string>();
    private bool _hasLocalBundle;
    /// <summary>
    /// Set only in SetInfos, when the cache file is missing and a provider exists. From then on the
    /// provider path stands in for LocalCachePath, and wiping goes through the provider.
    /// </summary>
    private bool _hasBundleProvider;
    private string _localCachePath;
    private bool _isDirectPath;
    private bool _isInitialBundle;
    /// <summary>
    /// Refreshed each time an asset is extracted or provider-loaded, and reset to tick 0 by a wipe.
    /// </summary>
    private DateTime _lastUsedUTC;

    // Local downloaded asset
    private AssetBundle _unityAssetBundle;
    /// <summary>
    /// IsLoaded reads these two fields. For scenes an open _unityAssetBundle is enough, because
    /// scenes are loaded by name.
    /// </summary>
    private UnityEngine.Object _unityAsset;

    // Remote asset
    private WWW _www;
    /// <summary>
    /// The request is held from its start until DisposeOfWWWData. DownloadProgress and
    /// IsDoneLoading read it.
    /// </summary>
    private bool _isLoading;

    // Remote information
    private int _remoteVersion;
    private string _remoteVersionString;
    private long _remoteSize;
    private List<string> _remoteDependencies = new List<string>();
    private List<string> _remoteTags = new List<string>();
    private List<string> _remoteNestedObjects = new List<string>();
    /// <summary>
    /// Counts only remote URL errors and is never reset in this class.
    /// </summary>
    private int _downloadFailures;

    // Loading info
    private List<LoadingRequest> _loadRequests = new List<LoadingRequest>();

    /// <summary>
    /// For id "hero" and tag "hd", Name becomes "hero", then the configured detection character,
    /// then "hd". With an empty or null tag, Name equals the id.
    /// </summary>
    public BundleInfo(string id, string tag, string bundlePath, BundleTypes bundleType, Type assetType,
                      bool directPath, bool isInitialBundle, bool local, string version, long size, DateTime lastUsedUTC,
                      List<string> tags, List<string> dependencies, List<string> nestedObjects)
    {
        _id = id;

        _tag = tag;
        _name = id;
        if (!string.IsNullOrEmpty(tag))
        {
            _name += BundleConfig.Instance.TagsDetectionCharacter + tag;
        }

        // SetInfos does the rest of the setup. It is internal, so the library can call it again
        // later to refresh an existing instance.
        SetInfos(bundlePath, bundleType, assetType,
                 directPath, isInitialBundle, local, version, size, lastUsedUTC,
                 tags, dependencies, nestedObjects);
    }

    // Definition
    public string ID { get { return _id; } }
    public string Tag { get { return _tag; } }
    public string Name { get { return _name; } }

    // Local type asset
    public string BundlePath { get { return _bundlePath; } }
    public string BundleExtension { get { return _bundleExtension; } }
    public BundleTypes BundleType { get { return _bundleType; } }
    public Type AssetType { get { return _assetType; } }
    public UnityEngine.Object Asset { get { return _unityAsset; } set { _unityAsset = value; } }

    // Local information
    public bool HasLocalBundle { get { return _hasLocalBundle; } }
    public bool HasBundleProvider { get { return _hasBundleProvider; } }
    public bool IsDirectPath { get { return _isDirectPath; } }
    public bool IsInitialAsset { get { return _isInitialBundle; } }
    public string LocalCachePath { get { return _localCachePath; } }
    public DateTime LastUsedUTC { get { return _lastUsedUTC; } }
    public int LocalVersion { get { return _localVersion; } internal set { _localVersion = value; } }
    public string LocalVersionString { get { return _localVersionString; } internal set { _localVersionString = value; } }
    public long LocalSize { get { return _localSize; } set { _localSize = value; } }
    public List<string> LocalDependencies { get { return _localDependencies; } internal set { _localDependencies = value; } }
    public List<string> LocalTags { get { return _localTags; } internal set { _localTags = value; } }
    public List<string> LocalNestedObjects { get { return _localNestedObjects; } internal set { _localNestedObjects = value; } }

    // Loaded asset
    public bool IsLoaded
    {
        get
        {
            return _unityAsset != null || (BundleType == BundleTypes.Scene && _unityAssetBundle != null) ||
                (BundleType == BundleTypes.Scene && HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles);
        }
    }

    // Remote bundle
    public bool RemoteIsNewer
    {
        get
        {
            if (BundleConfig.Instance.VersioningSystem == UnityBundleConfig.VersioningSystems.MD5)
            {
                return RemoteVersionString != LocalVersionString;
            }
            else
            {
                return RemoteVersion > LocalVersion;
            }
        }
    }

    // Remote asset
    public bool IsLoading { get { return _isLoading; } }
    /// <summary>
    /// Returns false while no WWW request exists.
    /// </summary>
    public bool IsDoneLoading { get { return _www != null && _www.isDone; } }

    // Remote information
    public int RemoteVersion { get { return _remoteVersion; } set { _remoteVersion = value; } }
    public string RemoteVersionString { get { return _remoteVersionString; } set { _remoteVersionString = value; } }
    public long RemoteSize { get { return _remoteSize; } set { _remoteSize = value; } }
    public List<string> RemoteDependencies { get { return _remoteDependencies; } internal set { _remoteDependencies = value; } }
    public List<string> RemoteTags { get { return _remoteTags; } internal set { _remoteTags = value; } }
    public List<string> RemoteNestedObjects { get { return _remoteNestedObjects; } internal set { _remoteNestedObjects = value; } }
    public int DownloadFailures { get { return _downloadFailures; } }
    /// <summary>
    /// With no WWW request, progress is reported as 1 if the bundle is loaded and 0 otherwise.
    /// </summary>
    public float DownloadProgress { get { return _www == null ? (IsLoaded ? 1 : 0) : _www.progress; } }

    /// <summary>
    /// Maps a file extension to a bundle type. The bundleType output is true when the extension is
    /// already a packed bundle extension, and bundleExtension names the packed extension for that
    /// type. For example, ".png" gives Texture2D, false and ".tx2d"; an unknown extension gives
    /// NotAvailable, false and ".na".
    /// </summary>
    public static BundleTypes GetTypeFromExtension(string extension, out bool bundleType, out string bundleExtension)
    {
        // Matching ignores case and a missing dot, so "PNG" becomes ".png". An empty string
        // becomes "." and falls to the default case, which is what an extensionless path in
        // SetInfos produces.
        extension = extension.ToLowerInvariant();
        if (!extension.StartsWith("."))
        {
            extension = '.' + extension;
        }

        switch (extension)
        {
            case ".unity3d":
                bundleType = true;
                bundleExtension = ".unity3d";
                return BundleTypes.Scene;
            case ".unity":
                bundleType = false;
                bundleExtension = ".unity3d";
                return BundleTypes.Scene;
            case ".bundle":
                bundleType = true;
                bundleExtension = ".bundle";
                return BundleTypes.Prefab;
            case ".prefab":
                bundleType = false;
                bundleExtension = ".bundle";
                return BundleTypes.Prefab;
            case ".asset":
                bundleType = false;
                bundleExtension = ".bundle";
                return BundleTypes.Prefab;
            case ".tx2d":
                bundleType = true;
                bundleExtension = ".tx2d";
                return BundleTypes.Texture2D;
            case ".psd":
            case ".tiff":
            case ".jpg":
            case ".tga":
            case ".png":
            case ".gif":
            case ".bmp":
            case ".iff":
            case ".pict":
                bundleType = false;
                bundleExtension = ".tx2d";
                return BundleTypes.Texture2D;
            case ".audio":
                bundleType = true;
                bundleExtension = ".audio";
                return BundleTypes.Audio;
            case ".aiff":
            case ".wav":
            case ".mp3":
            case ".ogg":
                bundleType = false;
                bundleExtension = ".audio";
                return BundleTypes.Audio;
            case ".tracker":
                bundleType = true;
                bundleExtension = ".tracker";
                return BundleTypes.Tracker;
            case ".xm":
            case ".mod":
            case ".it":
            case ".s3m":
                bundleType = false;
                bundleExtension = ".tracker";
                return BundleTypes.Tracker;
            case ".mesh":
                bundleType = true;
                bundleExtension = ".mesh";
                return BundleTypes.Mesh;
            case ".fbx":
            case ".dae":
            case ".3ds":
            case ".dxf":
            case ".obj":
            case ".ma":
            case ".mb":
            case ".c4d":
            case ".max":
            case ".jas":
            case ".lxo":
            case ".blend":
                bundleType = false;
                bundleExtension = ".mesh";
                return BundleTypes.Mesh;
            case ".material":
                bundleType = true;
                bundleExtension = ".material";
                return BundleTypes.Material;
            case ".mat":
                bundleType = false;
                bundleExtension = ".material";
                return BundleTypes.Material;
            case ".text":
                bundleType = true;
                bundleExtension = ".txt";
                return BundleTypes.Text;
            case ".txt":
                bundleType = false;
                bundleExtension = ".text";
                return BundleTypes.Text;
            case ".lightmap":
                bundleType = true;
                bundleExtension = ".exr";
                return BundleTypes.LightMap;
            case ".exr":
                bundleType = false;
                bundleExtension = ".lightmap";
                return BundleTypes.LightMap;
            default:
                bundleType = false;
                bundleExtension = ".na";
                return BundleTypes.NotAvailable;
        }
    }

    /// <summary>
    /// Splits the path into base and extension, picks the cache location, fills either the local or
    /// the remote half of the metadata, then settles the bundle type.
    /// </summary>
    internal void SetInfos(string bundlePath, BundleTypes bundleType, Type assetType, bool isDirectPath, bool isInitialBundle, bool local, string version, long size, DateTime lastUsedUTC, List<string> tags, List<string> dependencies, List<string> nestedObjects)
    {
        // The split happens at the last dot: "ui/menu.bundle" gives "ui/menu" and ".bundle". The
        // cache paths below depend on it, so it must run first.
        int idx = bundlePath.LastIndexOf('.');
        if (idx != -1)
        {
            _bundlePath = bundlePath.Substring(0, idx);
            _bundleExtension = Path.GetExtension(bundlePath);
        }
        else
        {
            _bundlePath = bundlePath;
            _bundleExtension = string.Empty;
        }

        _bundleType = bundleType;
        _assetType = assetType;

        // The path is chosen in this order: a direct path is used verbatim. An initial bundle gets
        // null for the Resources folder (it is read through ResourceLoader instead), a
        // StreamingAssets path, or a path under the bundle directory. Anything else goes under
        // persistentDataPath and BundlesCacheFolder.
        if (isDirectPath)
        {
            _localCachePath = bundlePath;
        }
        else if (isInitialBundle)
        {
            if (BundleConfig.Instance.InitialBundlesAreInResourcesFolder)
            {
                _localCachePath = null;
            }
            else if (BundleConfig.Instance.InitialBundlesAreInStreamingAssetsFolder)
            {
                _localCachePath = Application.streamingAssetsPath + '/' + 
                                  BundleConfig.Instance.RuntimeInitialBundlesPath + '/' + 
                                  BundlePath + BundleExtension;
            }
            else
            {
                _localCachePath = BundleTools.Instance.GetBundleDirectoryFullName() + '/' + 
                                  BundleConfig.Instance.RuntimeInitialBundlesPath + '/' + 
                                  BundlePath + BundleExtension;
            }
        }
        else
        {
            _localCachePath = Application.persistentDataPath + '/' + 
                              BundleConfig.Instance.BundlesCacheFolder + '/' + 
                              BundlePath + BundleExtension;
        }

        // Each call fills only one half of the metadata, so one instance can hold both local and
        // remote information after two calls.
        if (local)
        {
            _hasLocalBundle = true;
            _lastUsedUTC = lastUsedUTC;
            _isDirectPath = isDirectPath;
            _isInitialBundle = isInitialBundle;
            _localTags = tags;
            _localDependencies = dependencies;
            _localNestedObjects = nestedObjects;
            _localSize = size;
            _localVersionString = version;
            // A version that is not an integer, such as an MD5 hash, leaves _localVersion at 0,
            // while the string field keeps the full value.
            int.TryParse(version, out _localVersion);

            // Initial bundles skip the file checks below; only cached bundles are checked against
            // the disk.
            if (!_isInitialBundle)
            {
                // When the cached file is missing, a registered provider supplies the path instead
                // and the provider flag is set.
                if (!BundleTools.Instance.CheckFileExist(LocalCachePath) && BundleLibrary.BundleProvider != null)
                {
                    _localCachePath = BundleLibrary.BundleProvider.GetPath(bundlePath);
                    _hasBundleProvider = true;
                }

                // With caching disabled and no provider, the record is marked absent. The version
                // string and cache path are kept.
                if (!BundleConfig.Instance.EnableBundleCache && !_hasBundleProvider)
                {
                    _hasLocalBundle = false;
                    _localSize = 0;
                    _localVersion = 0;
                }
                else if (!BundleTools.Instance.CheckFileExist(LocalCachePath))
                {
                    _hasLocalBundle = false;
                    _hasBundleProvider = false;
                    _localSize = 0;
                    _localVersion = 0;
                    _localVersionString = string.Empty;
                }
                else
                {
                    // A size of 0 in the metadata is replaced by the real file length on disk.
                    if (_localSize == 0)
                    {
                        _localSize = BundleTools.Instance.GetFileLength(LocalCachePath);
                    }
                }
            }
        }
        else
        {
            _remoteTags = tags;
            _remoteDependencies = dependencies;
            _remoteNestedObjects = nestedObjects;
            _remoteSize = size;
            _remoteVersionString = version;
            int.TryParse(version, out _remoteVersion);
        }

        bool bundleTypeIdx;
        string bundleExtensionStr;
        // Only the bundleType output is used here. It tells whether the current extension is
        // already a packed bundle extension.
        BundleTypes bundleTypeFromExtension = GetTypeFromExtension(_bundleExtension, out bundleTypeIdx, out bundleExtensionStr);
        if (_bundleType == BundleTypes.NotAvailable)
        {
            _bundleType = bundleTypeFromExtension;
        }

        // A non-initial bundle whose extension is a source extension is marked NotAvailable,
        // unless it is served by a provider that is not normal bundles. For example, cached
        // "tex.png" becomes NotAvailable, while "tex.tx2d" keeps Texture2D.
        if (!_isInitialBundle && !bundleTypeIdx)
        {
            if (!HasBundleProvider || BundleLibrary.BundleProvider.IsNormalBundles)
            {
                _bundleType = BundleTypes.NotAvailable;
            }
        }
    }

    /// <summary>
    /// Default wipe: keeps dependencies, spares initial bundles and unloads the asset.
    /// </summary>
    public void WipeLocalAsset()
    {
        WipeLocalAsset(false, false, true);
    }

    public void WipeLocalAsset(bool wipeDependencies, bool deleteEvenInitial, bool unloadAsset)
    {
        if (wipeDependencies)
        {
            // _hasLocalBundle is cleared for a moment so this bundle does not count itself in
            // IsADependencyOnALocalBundle while its dependencies are checked. The finally block
            // restores the flag so the code below still sees the real state.
            bool hadLocalBundle = _hasLocalBundle;
            _hasLocalBundle = false;
            try
            {
                foreach (string dependency in LocalDependencies)
                {
                    BundleInfo assetInfoDependency = UnityService<BundleLibrary>.Instance.GetBundleInfo(dependency, true);
                    if (assetInfoDependency != null && !assetInfoDependency.IsADependencyOnALocalBundle())
                    {
                        // A dependency that another local bundle still lists is left in place.
                        // Wiping then recurses through the dependency's own dependencies with the
                        // same flags.
                        assetInfoDependency.WipeLocalAsset(wipeDependencies, deleteEvenInitial, unloadAsset);
                    }
                }
            }
            finally
            {
                _hasLocalBundle = hadLocalBundle;
            }
        }

        if (unloadAsset)
        {
            UnloadBundle(true);
        }

        // Initial bundles keep their files and metadata unless deleteEvenInitial is set, although
        // the asset may already have been unloaded above.
        if (IsInitialAsset && !deleteEvenInitial)
        {
            return;
        }

        // Files behind a provider are never deleted directly. The provider's WipeAsset decides
        // instead, and local metadata is cleared only when it returns true.
        if (!HasBundleProvider && BundleTools.Instance.CheckFileExist(LocalCachePath))
        {
            BundleTools.Instance.DeleteFile(LocalCachePath);
        }

        if (!HasBundleProvider || BundleLibrary.BundleProvider.WipeAsset(BundlePath))
        {
            _hasLocalBundle = false;
            _localVersion = 0;
            _localVersionString = string.Empty;
            _localSize = 0;
            _lastUsedUTC = new DateTime(0);
        }
    }

    /// <summary>
    /// Synchronous extraction. It acts only when a bundle is open and no asset has been extracted
    /// yet, and takes the bundle's mainAsset after LoadAll.
    /// </summary>
    public void LoadBundle()
    {
        if (_unityAssetBundle != null && _unityAsset == null)
        {
            _unityAssetBundle.LoadAll();
            _unityAsset = _unityAssetBundle.mainAsset;
            _lastUsedUTC = DateTime.Now.ToUniversalTime();
        }
    }

    /// <summary>
    /// Asynchronous extraction by Name and AssetType, so the asset inside the bundle must carry
    /// that name. The result can be null, and callers check _unityAsset afterwards.
    /// </summary>
    public IEnumerator LoadBundleAsync()
    {
        if (_unityAssetBundle != null && _unityAsset == null)
        {
            AssetBundleRequest bundleRequest = _unityAssetBundle.LoadAsync(Name, AssetType);
            yield return bundleRequest;

            _unityAsset = bundleRequest.asset;
            _lastUsedUTC = DateTime.Now.ToUniversalTime();
        }
    }

    /// <summary>
    /// Clears the asset reference even when no bundle is open. With true, AssetBundle.Unload also
    /// destroys objects already loaded from the bundle.
    /// </summary>
    public void UnloadBundle(bool unloadAllLoadedObjects)
    {
        _unityAsset = null;

        if (_unityAssetBundle != null)
        {
            _unityAssetBundle.Unload(unloadAllLoadedObjects);
            _unityAssetBundle = null;
        }
    }

    /// <summary>
    /// Scans every bundle info in every library dictionary, so the cost grows with the total number
    /// of bundles. It matches by Name, meaning id plus tag, against the dependency lists of bundles
    /// that have a local copy.
    /// </summary>
    public bool IsADependencyOnALocalBundle()
    {
        foreach (KeyValuePair<string, BundleLibrary.BundleDictionary> bundleDictionaryKVP in UnityService<BundleLibrary>.Instance.BundleInfos)
        {
            foreach (KeyValuePair<string, BundleInfo> bundleInfoKVP in bundleDictionaryKVP.Value)
            {
                BundleInfo bundleInfo = bundleInfoKVP.Value;
                if (bundleInfo.HasLocalBundle)
                {
                    if (bundleInfo.LocalDependencies.Contains(Name))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing when the bundle is not loaded and throws when it is not a scene. A provider
    /// scene is opened by path plus extension; otherwise the open bundle lets Application.LoadLevel
    /// find the scene by Name.
    /// </summary>
    public void LoadLevel()
    {
        if (IsLoaded)
        {
            if (BundleType == BundleTypes.Scene)
            {
                if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
                {
                    BundleLibrary.BundleProvider.LoadScene(BundlePath + BundleExtension);
                }
                else
                {
                    Application.LoadLevel(Name);
                }
            }
            else
            {
                throw new Exception("Bundle is not a scene");
            }
        }
    }

    public void LoadLevelAdditive()
    {
        if (IsLoaded)
        {
            if (BundleType == BundleTypes.Scene)
            {
                if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
                {
                    BundleLibrary.BundleProvider.LoadSceneAdditive(BundlePath + BundleExtension);
                }
                else
                {
                    Application.LoadLevelAdditive(Name);
                }
            }
            else
            {
                throw new Exception("Bundle is not a scene");
            }
        }
    }

    /// <summary>
    /// Loads the given sceneName, not this bundle's Name, and returns null while the bundle is not
    /// loaded.
    /// </summary>
    public AsyncOperation LoadNestedLevelAdditive(string sceneName)
    {
        if (IsLoaded)
        {
            if (BundleType == BundleTypes.Scene)
            {
                return Application.LoadLevelAdditiveAsync(sceneName);
            }
            else
            {
                throw new Exception("Bundle is not a nested bundle.");
            }
        }
        return null;
    }

    /// <summary>
    /// The request waits in the list until the next success or failure dispatch. LoadFromLocal and
    /// Download return at once for a bundle that is already loaded, without dispatching, so
    /// requests added then stay queued.
    /// </summary>
    public void AddLoadingRequest(OnBundleLoadSucceededDelegate onSuccess, OnBundleLoadFailedDelegate onFailure, object customData, bool loadBundle)
    {
        LoadingRequest request;
        request.OnSuccess = onSuccess;
        request.OnFailure = onFailure;
        request.CustomData = customData;
        request.LoadBundle = loadBundle;
        _loadRequests.Add(request);
    }

    /// <summary>
    /// A lazy, depth-first walk that yields each dependency after its own missing dependencies.
    /// Unknown and provider-backed dependencies are skipped. A dependency reachable through two
    /// paths is yielded once per path.
    /// </summary>
    public IEnumerable<BundleInfo> GetDependenciesToDownload(bool updateIfAvailable, bool localAssetFirst)
    {
        foreach (string dependency in RemoteDependencies)
        {
            BundleInfo assetInfoDependency = UnityService<BundleLibrary>.Instance.GetBundleInfo(dependency, localAssetFirst);
            if (assetInfoDependency != null && !assetInfoDependency.HasBundleProvider)
            {
                if (!assetInfoDependency.HasLocalBundle ||
                    (updateIfAvailable && assetInfoDependency.RemoteIsNewer))
                {
                    // Only dependencies that need downloading are descended into. Those of a
                    // dependency that is already local and up to date are not visited.
                    foreach (BundleInfo bundleInfo in assetInfoDependency.GetDependenciesToDownload(updateIfAvailable, localAssetFirst))
                    {
                        yield return bundleInfo;
                    }
                    yield return assetInfoDependency;
                }
            }
        }
    }

    /// <summary>
    /// Adds up RemoteSize over the walk, including repeats; two dependencies of 100 and 250 give
    /// 350.
    /// </summary>
    public long GetDependenciesToDownloadSize(bool updateIfAvailable, bool localAssetFirst)
    {
        long count = 0;
        foreach (BundleInfo bundleInfo in GetDependenciesToDownload(updateIfAvailable, localAssetFirst))
        {
            count += bundleInfo.RemoteSize;
        }
        return count;
    }

    /// <summary>
    /// Scores the local tags against the current device. Each tag adds the weight of the first
    /// branch it matches, checked in the order retina, language, device generation, resolution,
    /// then custom tags. A variant that does not fit a constrained retina setting returns
    /// int.MinValue.
    /// </summary>
    public int CalculateBundleTagWeight()
    {
        int bundleWeight = 0;
        string languageString = BundleConfig.Instance.CurrentLanguage.ToString();
        string iDeviceGenerationString = BundleConfig.Instance.CurrentiDeviceGeneration.ToString();
        // For width 1024 and height 768 this is "1024", then the delimiter, then "768".
        string resolutionString = BundleConfig.Instance.CurrentResolutionWidth.ToString() +
                                  BundleTags.kResolutionDelimiter +
                                  BundleConfig.Instance.CurrentResolutionHeight;
        foreach (string localTag in _localTags)
        {
            // A retina-tagged bundle on a non-retina device scores nothing, or is excluded when
            // the retina setting is constrained.
            if (localTag == BundleConfig.Instance.RetinaTag)
            {
                if (BundleConfig.Instance.CurrentRetinaDisplay)
                {
                    bundleWeight += BundleConfig.Instance.WeightOfRetinaDisplay;
                }
                else if (BundleConfig.Instance.CurrentRetinaDisplayConstrained)
                {
                    return int.MinValue;
                }
            }
            else if (localTag == languageString)
            {
                bundleWeight += BundleConfig.Instance.WeightOfLanguage;
            }
            else if (!BundleConfig.Instance.CurrentiDeviceGeneration.Equals(BundleTags.iDeviceGeneration.Unknown) &&
                     localTag == iDeviceGenerationString)
            {
                bundleWeight += BundleConfig.Instance.WeightOfiDeviceGeneration;
            }
            else if (localTag == resolutionString)
            {
                bundleWeight += BundleConfig.Instance.WeightOfResolution;
            }
            else if (BundleConfig.Instance.CurrentTags.Contains(localTag) && BundleConfig.Instance.WeightOfTags.ContainsKey(localTag))
            {
                bundleWeight += BundleConfig.Instance.WeightOfTags[localTag];
            }
        }

        // A bundle without the retina tag gets the retina weight on a non-retina device and is
        // excluded on a constrained retina device. So on a constrained device only one of the two
        // variants survives.
        if (!_localTags.Contains(BundleConfig.Instance.RetinaTag))
        {
            if (!BundleConfig.Instance.CurrentRetinaDisplay)
            {
                bundleWeight += BundleConfig.Instance.WeightOfRetinaDisplay;
            }
            else if (BundleConfig.Instance.CurrentRetinaDisplayConstrained)
            {
                return int.MinValue;
            }
        }
        return bundleWeight;
    }

    /// <summary>
    /// Snapshot of the local half only. The lists are copied, so later changes to this instance do
    /// not alter the entry, and LastAssetModification is always tick 0.
    /// </summary>
    public UnityBundleDictionary.Entry GenerateBundleDictionaryInfo()
    {
        UnityBundleDictionary.Entry bundleDictionaryEntry = new UnityBundleDictionary.Entry();
        bundleDictionaryEntry.ID = _id;
        bundleDictionaryEntry.Tag = _tag;
        bundleDictionaryEntry.Path = _bundlePath + _bundleExtension;
        bundleDictionaryEntry.BundleType = _bundleType;
        bundleDictionaryEntry.AssetType = _assetType;
        bundleDictionaryEntry.Version = _localVersionString;
        bundleDictionaryEntry.AssetFileSize = _localSize;
        bundleDictionaryEntry.LastUsed = _lastUsedUTC;
        bundleDictionaryEntry.LastAssetModification = new DateTime(0);
        bundleDictionaryEntry.IsDirectPath = _isDirectPath;
        bundleDictionaryEntry.IsInitialBundle = _isInitialBundle;
        bundleDictionaryEntry.Dependencies = new List<string>();
        bundleDictionaryEntry.Dependencies.AddRange(LocalDependencies);
        bundleDictionaryEntry.Tags = new List<string>();
        bundleDictionaryEntry.Tags.AddRange(LocalTags);
        bundleDictionaryEntry.NestedObjects = new List<string>();
        bundleDictionaryEntry.NestedObjects.AddRange(LocalNestedObjects);
        return bundleDictionaryEntry;
    }

    /// <summary>
    /// Returns at once, with no callbacks, when the bundle is already loading or loaded. Otherwise
    /// it takes one of three routes: a provider that is not normal bundles, an initial bundle in
    /// Resources, or a file read from LocalCachePath.
    /// </summary>
    internal IEnumerator LoadFromLocal()
    {
        if (IsLoading || IsLoaded)
        {
            yield break;
        }
        _isLoading = true;

        if (HasBundleProvider && !BundleLibrary.BundleProvider.IsNormalBundles)
        {
            while (!LoadDependencies(true)) yield return null;

            if (BundleType != BundleTypes.Scene)
            {
                // Scenes are not loaded as assets, so success fires with Asset still null for a
                // provider scene.
                _unityAsset = BundleLibrary.BundleProvider.LoadAsset(BundlePath, BundleExtension);
            }

            _lastUsedUTC = DateTime.Now.ToUniversalTime();
            _isLoading = false;
            CallSuccessDelegates();
        }
        else if (_isInitialBundle && BundleConfig.Instance.InitialBundlesAreInResourcesFolder)
        {
            while (!LoadDependencies(true)) yield return null;

            // The Resources lookup uses BundlePath without its extension.
            string file = BundleConfig.Instance.RuntimeInitialBundlesPath + '/' + BundlePath;
            TextAsset data = BundleConfig.ResourceLoader(file) as TextAsset;
            if (data == null)
            {
                _isLoading = false;
                CallFailureDelegates(ErrorCode.BundleLoadError, "Could not load resources file at: " + file);
                yield break;
            }

            // The bytes from the TextAsset are opened as a bundle in memory.
            AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(data.bytes);
            while (!request.isDone) yield return null;

            IEnumerator assetEnumerator = GetAssetFromAssetBundleAsync(request.assetBundle);
            while (assetEnumerator.MoveNext())
                yield return assetEnumerator.Current;
            
            _isLoading = false;
            // A scene succeeds without an asset. A non-scene with no asset unloads the bundle and
            // fails. That also happens when no queued request set LoadBundle, since then no asset
            // is extracted.
            if (BundleType != BundleTypes.Scene && _unityAsset == null)
            {
                UnloadBundle(true);
                CallFailureDelegates(ErrorCode.BundleLoadError, "Could not load resources file (broken bundle) at: " + file);
            }
            else
            {
                CallSuccessDelegates();
            }
        }
        else
        {
            // Hack to get StreamingAssets from jar on Android
            bool startsWithJar = LocalCachePath.StartsWith("jar:");
            if (!startsWithJar)
            {
                if (!BundleTools.Instance.CheckFileExist(LocalCachePath))
                {
                    _isLoading = false;
                    CallFailureDelegates(ErrorCode.CannotFindBundleLocally, "Couldn't find asset at: " + LocalCachePath);
                    yield break;
                }
            }

            string path = startsWithJar ? LocalCachePath : "file://" + LocalCachePath.Replace('\\', '/');
            foreach (object download in DownloadURL(path, true, false))
            {
                yield return download;
            }
        }
    }

    /// <summary>
    /// Does nothing, and fires no callbacks, when the bundle is already loading or loaded, or when
    /// no remote path is configured.
    /// </summary>
    internal IEnumerator Download(bool commitRemoteToLocal)
    {
        if (IsLoading || IsLoaded) yield break;
        if (string.IsNullOrEmpty(BundleConfig.Instance.BundleRemotePath)) yield break;

        _isLoading = true;

        string url = BundleConfig.Instance.BundleRemotePath + '/' + BundlePath;
        // A numeric remote version is put before the extension. Path "ui/menu", version 3 and
        // ".bundle" give the remote path followed by "/ui/menu.3.bundle".
        if (!string.IsNullOrEmpty(_remoteVersionString) && _remoteVersion != 0)
        {
            url = url + '.' + _remoteVersion;
        }
        // Resolving against Application.dataPath makes a relative remote path absolute; an
        // absolute remote URL passes through unchanged.
        Uri baseUri = new Uri(Application.dataPath);
        url += _bundleExtension;
        url = new Uri(baseUri, url).AbsoluteUri;

        foreach (object download in DownloadURL(url, false, commitRemoteToLocal))
        {
            yield return download;
        }
    }

    /// <summary>
    /// Acts only while the WWW data is alive. It first wipes the old local file and metadata but
    /// keeps the loaded asset, then copies the remote metadata. Local and remote lists end up as
    /// the same list objects.
    /// </summary>
    internal void CommitRemoteToLocal()
    {
        if (_www != null)
        {
            WipeLocalAsset(false, false, false);
            _localVersion = _remoteVersion;
            _localVersionString = _remoteVersionString;
            _localSize = _www.bytes.Length;
            _localDependencies = _remoteDependencies;
            _localNestedObjects = _remoteNestedObjects;
            _localTags = _remoteTags;
            // Clearing the initial flag lets later default wipes delete this bundle.
            _isInitialBundle = false;
            _hasLocalBundle = true;
        }
    }

    /// <summary>
    /// Needs _www to still hold the bytes, so it must run before DisposeOfWWWData. Write errors are
    /// swallowed, and the library dictionary is saved only after the file write succeeds.
    /// </summary>
    internal void SaveBundleToLocalCache()
    {
        if (BundleConfig.Instance.EnableBundleCache && _www != null)
        {
            string path = LocalCachePath;
            try
            {
                BundleTools.Instance.CreateDirectory(Path.GetDirectoryName(path));
                BundleTools.Instance.WriteBufferInFile(path, _www.bytes);
                UnityService<BundleLibrary>.Instance.SaveLocalDictionary();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Prefers a bundle that is already open over the WWW's bundle, and does nothing when an asset
    /// already exists.
    /// </summary>
    internal IEnumerator GetAssetFromWWW()
    {
        _isLoading = false;
        if (_unityAsset != null) yield break;

        IEnumerator assetEnumerator = null;
        if (_unityAssetBundle != null)
        {
            assetEnumerator = GetAssetFromAssetBundleAsync(_unityAssetBundle);
        }
        else if (_www != null)
        {
            assetEnumerator = GetAssetFromAssetBundleAsync(_www.assetBundle);
        }

        while (assetEnumerator != null && assetEnumerator.MoveNext())
            yield return assetEnumerator.Current;
    }

    /// <summary>
    /// Synchronous counterpart. It returns false only when extraction throws, and returns true even
    /// if no asset was extracted.
    /// </summary>
    internal bool GetAssetFromAssetBundle(AssetBundle assetBundle)
    {
        _isLoading = false;

        try
        {
            _unityAssetBundle = assetBundle;
            if (CanLoadBundle()) LoadBundle();
        }
        catch (Exception)
        {
            _unityAssetBundle = null;
            _unityAsset = null;
            return false;
        }

        return true;
    }

    /// <summary>
    /// If extraction yields no asset, the bundle reference is dropped. When CanLoadBundle is false,
    /// as for scenes, the bundle stays open with no asset, and that is what IsLoaded needs for
    /// scenes.
    /// </summary>
    internal IEnumerator GetAssetFromAssetBundleAsync(AssetBundle assetBundle)
    {
        _isLoading = false;
        _unityAssetBundle = assetBundle;
        if (CanLoadBundle())
        {
            IEnumerator bundleLoad = LoadBundleAsync();
            while (bundleLoad.MoveNext()) yield return bundleLoad.Current;

            if (_unityAsset == null)
            {
                _unityAssetBundle = null;
                _unityAsset = null;
            }
        }
    }

    /// <summary>
    /// Unloads the bundle only when the load did not succeed, so a successfully loaded bundle keeps
    /// its AssetBundle after the WWW is released.
    /// </summary>
    internal void DisposeOfWWWData()
    {
        if (_www != null)
        {
            if (!IsLoaded)
            {
                UnloadBundle(true);
            }

            _isLoading = false;
            _www.Dispose();
            _www = null;
        }
    }

    /// <summary>
    /// Waits for dependencies, tries a direct file open for uncompressed local bundles, otherwise
    /// fetches through WWW, then extracts, commits and caches depending on the flags.
    /// </summary>
    private IEnumerable DownloadURL(string assetURL, bool localURL, bool commitRemoteToLocal)
    {
        while (!LoadDependencies(localURL)) yield return null;

        // AssetBundle.CreateFromFile only reads uncompressed bundles, so this faster route is
        // gated by CompressBundles.
        if (localURL && !BundleConfig.Instance.CompressBundles)
        {
            Uri localUri = new Uri(assetURL);
            // LocalPath turns the file URL back into a filesystem path.
            AssetBundle assetBundle = AssetBundle.CreateFromFile(localUri.LocalPath);
            if (assetBundle != null)
            {
                IEnumerator assetEnumerator = GetAssetFromAssetBundleAsync(assetBundle);
                while (assetEnumerator.MoveNext())
                    yield return assetEnumerator.Current;

                // If the direct open gives no loaded result, the code falls through to the WWW
                // route below.
                if (IsLoaded)
                {
                    CallSuccessDelegates();
                    yield break;
                }
            }
        }

        _www = new WWW(assetURL);
        while (!_www.isDone)
        {
            yield return null;
        }

        string error = _www.error;
        if (!string.IsNullOrEmpty(error))
        {
            // Failures on local reads are not counted.
            if (!localURL)
            {
                _downloadFailures++;
            }

            DisposeOfWWWData();
            CallFailureDelegates(ErrorCode.WWWError,
                                 "DebugLogWWWError, www.error='" + error + "' file=" + assetURL);
            yield break;
        }

        // A local read extracts the asset, releases the WWW and fires success, or fails with
        // BundleLoadError if nothing could be loaded.
        if (localURL)
        {
            IEnumerator enumerator = GetAssetFromWWW();
            while (enumerator.MoveNext())
                yield return enumerator.Current;

            if (!IsLoaded)
            {
                UnloadBundle(true);
                DisposeOfWWWData();
                CallFailureDelegates(ErrorCode.BundleLoadError, "Error");
                yield break;
            }

            DisposeOfWWWData();
            CallSuccessDelegates();
        }
        else
        {
            // Without commit, success fires without extracting, and the WWW stays alive for later
            // GetAssetFromWWW, SaveBundleToLocalCache or DisposeOfWWWData calls.
            if (commitRemoteToLocal)
            {
                IEnumerator enumerator = GetAssetFromWWW();
                while (enumerator.MoveNext())
                    yield return enumerator.Current;

                if (!IsLoaded)
                {
                    UnloadBundle(true);
                    DisposeOfWWWData();
                    CallFailureDelegates(ErrorCode.BundleLoadError, "Error");
                    yield break;
                }

                CommitRemoteToLocal();
            }

            // Callbacks run after the commit, so they see the new local metadata. The file is
            // written afterwards, while _www still holds the bytes.
            CallSuccessDelegates();

            if (commitRemoteToLocal)
            {
                SaveBundleToLocalCache();
                DisposeOfWWWData();
            }
        }
    }

    /// <summary>
    /// Scenes never extract an asset. A non-scene does when no request is queued, or when at least
    /// one queued request set LoadBundle: with two requests where one is true, the result is true.
    /// </summary>
    private bool CanLoadBundle()
    {
        if (_bundleType != BundleTypes.Scene)
        {
            if (_loadRequests.Count == 0)
            {
                return true;
            }
            else
            {
                foreach (LoadingRequest request in _loadRequests)
                {
                    if (request.LoadBundle)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// An exception from one callback is swallowed so the remaining callbacks still run, and the
    /// list is cleared after all of them.
    /// </summary>
    private void CallSuccessDelegates()
    {
        foreach (LoadingRequest request in _loadRequests)
        {
            if (request.OnSuccess != null)
            {
                try
                {
                    request.OnSuccess(this, request.CustomData);
                }
                catch (Exception)
                {
                }
            }
        }
        _loadRequests.Clear();
    }

    /// <summary>
    /// Same dispatch rules as for success, using each request's OnFailure.
    /// </summary>
    private void CallFailureDelegates(ErrorCode errorCode, string error)
    {
        foreach (LoadingRequest request in _loadRequests)
        {
            if (request.OnFailure != null)
            {
                try
                {
                    request.OnFailure(this, errorCode, error, request.CustomData);
                }
                catch (Exception)
                {
                }
            }
        }
        _loadRequests.Clear();
    }

    /// <summary>
    /// Returns true only when every known dependency is loaded, checked recursively; unknown names
    /// are skipped. The first unloaded dependency gets a load started through BundleDownloadManager
    /// unless it is already loading, and false is returned so callers poll again next frame.
    /// </summary>
    private bool LoadDependencies(bool local)
    {
        List<string> dependencies = local ? LocalDependencies : RemoteDependencies;

        foreach (string dependency in dependencies)
        {
            BundleInfo dependencyInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(dependency, local);
            if (dependencyInfo == null)
            {
                continue;
            }

            // Depth-first: a dependency's own dependencies must finish before it is requested.
            if (!dependencyInfo.LoadDependencies(local))
            {
                return false;
            }

            if (!dependencyInfo.IsLoaded)
            {
                // In local mode, a dependency with no local copy is not requested but still makes
                // this return false.
                if (dependencyInfo.HasLocalBundle || !local)
                {
                    if (!dependencyInfo.IsLoading)
                    {
                        UnityService<BundleDownloadManager>.Instance.LoadBundle(dependencyInfo.Name, false, null, null, null);
                    }
                }
                return false;
            }
        }
        return true;
    }
}
