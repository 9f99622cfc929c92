/*
 * Maintains a catalog of bundle infos keyed by lowercased bundle ID and then lowercased tag, built
 * by merging an initial dictionary, an XML cache under the persistent data path, and optionally a
 * remote dictionary tried path by path. Start picks a bundle provider from the static queue and
 * launches the loading coroutines. Their completion is tracked by flags exposed through
 * LocalBundleDictionaryLoaded and RemoteBundleDictionaryDownloaded. Every merge that changes
 * entries bumps DictionaryVersion and recounts new and updated bundles. Lookups pick an info by
 * exact name or by tag weight, and on pause or quit the infos with local bundles are written back
 * to the cache.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class BundleLibrary
	: UnityService<BundleLibrary>
{
    #region Public member data
	/// <summary>
	/// Invoked with both arguments null, and only when the cached XML dictionary merges with at
	/// least one change.
	/// </summary>
	public BundleInfo.OnBundleLoadSucceededDelegate OnLocalDictionarySucceeded = null;
	/// <summary>
	/// Invoked with null arguments when no remote paths are configured. Otherwise it gets the
	/// temporary remote info once a remote dictionary is read, even if its binary version
	/// mismatched.
	/// </summary>
	public BundleInfo.OnBundleLoadSucceededDelegate OnRemoteDictionarySucceeded = null;
	/// <summary>
	/// Invoked when opening or deserializing the cached XML dictionary throws; loading then
	/// continues with nothing merged from it.
	/// </summary>
	public BundleInfo.OnBundleLoadFailedDelegate OnLocalDictionaryFailed = null;
	/// <summary>
	/// Invoked once every configured remote path has failed to produce a dictionary.
	/// </summary>
	public BundleInfo.OnBundleLoadFailedDelegate OnRemoteDictionaryFailed = null;
	#endregion
	#region Private member data
	/// <summary>
	/// Outer key is the lowercased bundle ID, inner key the lowercased tag; an inner dictionary can
	/// be left empty after a remote merge removes its infos.
	/// </summary>
	private Dictionary<string, BundleDictionary> _bundles = new Dictionary<string, BundleDictionary>();
	/// <summary>
	/// This flag and the next mean the attempt finished, not that it succeeded: both are also set
	/// when the source is absent, disabled or unreadable.
	/// </summary>
	private bool _localBundleDictionaryLoaded = false;
	private bool _localResourcesBundleDictionaryLoaded = false;
	/// <summary>
	/// Also set after every remote path fails and in UseUnityProject mode, so it marks a finished
	/// attempt; FindNewContent counts nothing while it is false.
	/// </summary>
	private bool _remoteBundleDictionaryDownloaded = false;
	/// <summary>
	/// Set when the remote dictionary's BinaryVersion differs from the configured one, in which
	/// case nothing from it is merged.
	/// </summary>
	private bool _remoteBundleDictionaryVersionMismatched = false;
	/// <summary>
	/// These four are recomputed together by FindNewContent and stay zero until both the cache load
	/// and the remote download have completed.
	/// </summary>
	private int _numberOfNewBundles = 0;
	private long _sizeOfNewBundles = 0;
	private int _numberOfUpdatedBundles = 0;
	private long _sizeOfUpdatedBundles = 0;
	/// <summary>
	/// Refreshed only by RefreshCacheFolderSize, which runs once after the cached dictionary loads.
	/// </summary>
	private long _cacheFolderSize = 0;
	/// <summary>
	/// Bumped whenever AddLocalBundleInfo or a merge changes the catalog, so callers can compare it
	/// with a stored value to detect changes.
	/// </summary>
	private int _dictionaryVersion = 0;
	#endregion
	#region Nested types
	/// <summary>
	/// Bundle infos of one bundle ID, keyed by tag.
	/// </summary>
	public class BundleDictionary
		: Dictionary<string, BundleInfo>
	{
	}
	/// <summary>
	/// Provides bundles and scenes to the bundle library.
	/// </summary>
	public interface IBundleProvider
	{
		bool IsNormalBundles { get; }
		/// <summary>
		/// Returning false makes the library discard this provider and try the next one in the
		/// queue.
		/// </summary>
		bool Start(BundleLibrary bundleLibrary);
		void Update(BundleLibrary bundleLibrary);
		string GetPath(string bundlePath);
		bool WipeAsset(string bundlePath);
		UnityEngine.Object LoadAsset(string bundlePath, string bundleExtension);
		void LoadScene(string bundlePath);
		void LoadSceneAdditive(string bundlePath);
	}
	#endregion
	#region Bundle Providers
	/// <summary>
	/// Queue of objects implementing IBundleProvider, tried in order at start.
	/// </summary>
	public static Queue<IBundleProvider> BundleProviderQueue = new Queue<IBundleProvider>();
	/// <summary>
	/// Access to the current IBundleProvider.
	/// </summary>
	public static IBundleProvider BundleProvider = null;
	#endregion
	#region Bundle library management
	/// <summary>
	/// <c>true</c> if local dictionary loaded.
	/// </summary>
    public bool LocalBundleDictionaryLoaded
    {
        get
        {
			// Both the initial dictionary coroutine and the cached dictionary coroutine must have
			// finished.
			return _localBundleDictionaryLoaded && _localResourcesBundleDictionaryLoaded;
        }
    }
	/// <summary>
	/// <c>true</c> if remote dictionary downloaded.
	/// </summary>
	public bool RemoteBundleDictionaryDownloaded
	{ get { return _remoteBundleDictionaryDownloaded; } }
	/// <summary>
	/// <c>true</c> if remote dictionary version mismatches.
	/// </summary>
	public bool RemoteBundleDictionaryVersionMismatched
	{ get { return _remoteBundleDictionaryVersionMismatched; } }
	/// <summary>
	/// Access to the bundle dictionaries, keyed by bundle ID.
	/// </summary>
	public Dictionary<string, BundleDictionary> BundleInfos
	{ get { return _bundles; } }
	/// <summary>
	/// Access to the current cache folder size.
	/// </summary>
	public long CacheFolderSize
	{ get { return _cacheFolderSize; } }
    /// <summary>
    /// Full path to the local dictionary directory.
    /// </summary>
	public string LocalDictionaryDirectory
	{ get { return Application.persistentDataPath + '/' + BundleConfig.Instance.BundlesCacheFolder + '/'; } }
	/// <summary>
	/// Full path to the local dictionary file.
	/// </summary>
	public string LocalDictionaryPath
	{ get { return LocalDictionaryDirectory + BundleConfig.Instance.BundlesDictionaryName + ".xml"; } }
	/// <summary>
	/// The current dictionary version incremented each time a new dictionary is loaded.
	/// </summary>
	public int DictionaryVersion
	{ get { return _dictionaryVersion; } }
	/// <summary>
	/// The number of new bundles is the currently loaded dictionary.
	/// </summary>
	public int NumberOfNewBundles
	{ get { return _numberOfNewBundles; } }
	/// <summary>
	/// The total size of the new bundles.
	/// </summary>
	public long SizeOfNewBundles
	{ get { return _sizeOfNewBundles; } }
	/// <summary>
	/// The number of updated bundles in the currently loaded dictionary.
	/// </summary>
	public int NumberOfUpdatedBundles
	{ get { return _numberOfUpdatedBundles; } }
	/// <summary>
	/// The total size of the updated bundles.
	/// </summary>
	public long SizeOfUpdateBundles
	{ get { return _sizeOfUpdatedBundles; } }
	/// <summary>
	/// Called when the bundle library is ready.
	/// </summary>
    public override void Start()
    {
		// A provider is chosen only once. The queue is drained until one starts successfully; if
		// none does, BundleProvider stays null and Update does nothing.
		if (BundleProvider == null)
		{
			while (BundleProviderQueue.Count > 0)
			{
				BundleProvider = BundleProviderQueue.Dequeue();
				if (BundleProvider.Start(this))
				{
					break;
				}
				BundleProvider = null;
			}
		}

		if (!BundleConfig.Instance.UseUnityProject)
		{
			// Both local loads start in this order as separate coroutines; each runs up to its
			// first yield inside StartCoroutine, so a loader with no yield finishes right here.
			StartCoroutine(LoadLocalInitialAssetInfoDictionary());
			StartCoroutine(LoadLocalAssetInfoDictionary());
			// Without a remote dictionary the download flag stays false, so FindNewContent reports
			// no new or updated bundles and GetAllBundlesToDownload yields nothing.
			if (BundleConfig.Instance.UseRemoteDictionary)
			{
				StartCoroutine(LoadRemoteBundleDictionary());
			}
		}
		else
		{
			// Nothing is loaded in this mode; the flags are set so code waiting on them proceeds
			// with a catalog filled only through AddLocalBundleInfo.
			_localResourcesBundleDictionaryLoaded = true;
			_localBundleDictionaryLoaded = true;
			_remoteBundleDictionaryDownloaded = true;
		}
    }
    public override void Update()
    {
		// The chosen provider gets a call every frame; with no provider this is a no-op.
		if (BundleProvider != null)
		{
			BundleProvider.Update(this);
		}
	}
    public override void OnApplicationPauseOrQuit()
    {
    	// SaveLocalDictionary returns early until both local loads have finished, so nothing is
    	// written before then.
    	SaveLocalDictionary();
    }
	/// <summary>
	/// Request remote dictionary loading.
	/// </summary>
	public void RefreshRemoteBundleDictionnary()
	{
		// Clearing the flag first lets callers poll RemoteBundleDictionaryDownloaded for
		// completion of this refresh.
		_remoteBundleDictionaryDownloaded = false;
		StartCoroutine(LoadRemoteBundleDictionary());
	}
	/// <summary>
	/// Refresh the size of the cache folder.
	/// </summary>
	public void RefreshCacheFolderSize()
	{
		// Sums all files under the cache directory recursively, or gives 0 if the directory does
		// not exist.
		_cacheFolderSize = BundleTools.Instance.GetDirectorySize(LocalDictionaryDirectory);
	}
	/// <summary>
	/// Return the bundle info for the requested bundle. Returns null in case of no info found.
	/// </summary>
	/// <param name="bundleID">The bundle ID.</param>
	public BundleInfo GetBundleInfo(string bundleID, bool localAssetFirst)
	{
		// IDs are matched case-insensitively, since catalog keys and the name comparison below use
		// lowercased strings.
		string bundleIDParts = bundleID.ToLowerInvariant();
		// An ID containing the tag character is treated as a full bundle name. One trailing tag
		// character is removed and every info's lowercased Name is compared, returning the first
		// match in enumeration order. For example, "Hero" followed by the tag character becomes
		// "hero" and matches an info named "Hero".
		if (bundleIDParts.Contains(BundleConfig.Instance.TagsDetectionCharacter.ToString()) == true)
		{
			if (bundleIDParts.EndsWith(string.Empty + BundleConfig.Instance.TagsDetectionCharacter))
			{
				bundleIDParts = bundleIDParts.Substring(0, bundleIDParts.Length - 1);
			}
			foreach(KeyValuePair<string, BundleDictionary> entry in _bundles)
			{
				foreach(KeyValuePair<string, BundleInfo> entryInfo in entry.Value)
				{
					if (entryInfo.Value.Name.ToLowerInvariant() == bundleIDParts)
					{
						return entryInfo.Value;
					}
				}
			}
		}
		else
		{
			BundleDictionary bundleDictionary;
			// Otherwise only the infos stored under that ID compete; an ID whose infos were all
			// removed keeps an empty dictionary, which the Count check turns into null.
			if (_bundles.TryGetValue(bundleIDParts, out bundleDictionary) && bundleDictionary.Count > 0)
			{
				int bestWeight = Int32.MinValue;
				BundleInfo bestInfo = null;
				foreach (KeyValuePair<string, BundleInfo> bundleDictionaryInfo in bundleDictionary)
				{
					int weight = bundleDictionaryInfo.Value.CalculateBundleTagWeight();
					// A weight of Int32.MinValue excludes the info entirely, so if every info is
					// excluded the result is null.
					if (weight != Int32.MinValue)
					{
						// The first eligible info is taken, then replaced by a higher weight, or
						// with localAssetFirst by an info with a local bundle when the current
						// best has none. For example, with A of weight 5 without a local bundle
						// and then B of weight 2 with one, localAssetFirst picks B and otherwise
						// A; equal weights keep the earlier info.
						if (bestInfo == null || (localAssetFirst && !bestInfo.HasLocalBundle && bundleDictionaryInfo.Value.HasLocalBundle) || weight > bestWeight)
						{
							bestWeight = weight;
							bestInfo = bundleDictionaryInfo.Value;
						}
					}
				}
				return bestInfo;
			}
		}
		return null;
	}
	/// <summary>
	/// Get the bundle info that was used the least recently, might be <c>null</c>.
	/// </summary>
	public BundleInfo GetLastUsedBundleInfo()
	{
		// Starting from the current time, only infos with a local bundle and an earlier
		// LastUsedUTC are considered; the earliest wins, and null results when none qualifies.
		DateTime oldestTime = DateTime.Now;
		BundleInfo result = null;
		foreach (KeyValuePair<string, BundleDictionary> bundleDictionaryEntry in _bundles)
		{
			foreach (KeyValuePair<string, BundleInfo> bundleDictionaryInfoEntry in bundleDictionaryEntry.Value)
			{
				if (bundleDictionaryInfoEntry.Value.HasLocalBundle)
				{
					if (bundleDictionaryInfoEntry.Value.LastUsedUTC < oldestTime)
					{
						result = bundleDictionaryInfoEntry.Value;
						oldestTime = bundleDictionaryInfoEntry.Value.LastUsedUTC;
					}
				}
			}
		}
		return result;
	}
	public void UnloadAllBundles(bool unloadAllLoadedObjects)
	{
		foreach (KeyValuePair<string, BundleDictionary> bundleDictionaryEntry in _bundles)
		{
			foreach (KeyValuePair<string, BundleInfo> bundleDictionaryInfoEntry in bundleDictionaryEntry.Value)
			{
				// Infos still loading are skipped and keep their bundles.
				if (!bundleDictionaryInfoEntry.Value.IsLoading)
				{
					bundleDictionaryInfoEntry.Value.UnloadBundle(unloadAllLoadedObjects);
				}
			}
		}
	}
	/// <summary>
	/// Get all BundleInfos that need to be downloaded
	/// </summary>
	public IEnumerable<BundleInfo> GetAllBundlesToDownload()
	{
		// Yields nothing until the remote dictionary attempt has finished; the body runs lazily,
		// each time the result is enumerated.
		if (Instance.RemoteBundleDictionaryDownloaded == true)
		{
			foreach (KeyValuePair<string, BundleDictionary> entry in _bundles)
			{
				// Only the best info per ID is checked, chosen without preferring local bundles,
				// so other tags of the same ID are never yielded.
				BundleInfo assetInfo = Instance.GetBundleInfo(entry.Key, false);

				if (assetInfo != null && (assetInfo.HasLocalBundle == false || assetInfo.RemoteIsNewer == true))
				{
					yield return assetInfo;
				}
			}
		}
		else
			yield  break;
	}
	public void AddLocalBundleInfo(string id,
		string tag,
		string bundlePath,
		BundleInfo.BundleTypes bundleType,
		Type assetType,
		int version,
		List<string> tags,
		List<string> dependencies,
		List<string> nestedObjects,
		bool replaceIfAlreadyIn)
	{
		// The integer version is stored as its decimal string.
		AddLocalBundleInfo(id, tag, bundlePath, bundleType, assetType, version.ToString(), tags, dependencies, nestedObjects, replaceIfAlreadyIn);
	}
	public void AddLocalBundleInfo(string id,
		string tag,
		string bundlePath,
		BundleInfo.BundleTypes bundleType,
		Type assetType,
		string version,
		List<string> tags,
		List<string> dependencies,
		List<string> nestedObjects,
		bool replaceIfAlreadyIn)
	{
		// Null arguments become empty values so the lists can be stored and extended.
		if (tag == null)
			tag = string.Empty;
		if (tags == null)
			tags = new List<string>();
		if (dependencies == null)
			dependencies = new List<string>();
		if (nestedObjects == null)
			nestedObjects = new List<string>();
		// Each part of the tag split on the tag character is added to tags if missing. A list
		// passed in by the caller is modified in place, and an empty tag adds an empty string. For
		// example, "a" plus the tag character plus "b" adds "a" and "b".
		if (BundleConfig.Instance.UseTagsInFilename == true)
		{
			foreach (string bundleTag in tag.Split(BundleConfig.Instance.TagsDetectionCharacter))
			{
				if (tags.Contains(bundleTag) == false)
					tags.Add(bundleTag);
			}
		}
		// Keys are lowercased while the BundleInfo keeps the caller's original ID and tag.
		string bundleLowerID = id.ToLowerInvariant();
		string bundleLowerTag = tag.ToLowerInvariant();
		if (_bundles.ContainsKey(bundleLowerID) == false)
		{
			_bundles[bundleLowerID] = new BundleDictionary();
		}
		// An existing ID and tag is left untouched, with no version bump, unless
		// replaceIfAlreadyIn is set.
		if (_bundles[bundleLowerID].ContainsKey(bundleLowerTag) == true)
		{
			if (replaceIfAlreadyIn)
			{
				// Unload the current bundle or object if already loaded
				_bundles[bundleLowerID][bundleLowerTag].UnloadBundle(true);
				// Replace the info in the bundle dictionary
				_bundles[bundleLowerID][bundleLowerTag] = new BundleInfo(id, tag, bundlePath, bundleType, assetType, true, false, true, version, 0, System.DateTime.MinValue, tags, dependencies, nestedObjects);
				// New dictionary replaced, increment version
				++_dictionaryVersion;
			}
		}
		else
		{
			// Going by the argument order of the constructor calls in MergeDictionary, the info is
			// marked as a direct path, not initial and local, with size 0 and last use
			// DateTime.MinValue.
			_bundles[bundleLowerID][bundleLowerTag] = new BundleInfo(
				id,
				tag,
				bundlePath,
				bundleType,
				assetType,
				true,
				false,
				true,
				version,
				0,
				System.DateTime.MinValue,
				tags,
				dependencies,
				nestedObjects);
			// New bundle added, increment version
			++_dictionaryVersion;
		}
	}
	#endregion
	#region Private implementation details
	/// <summary>
	/// Merges the initial dictionary, either as a UnityBundleDictionary asset from Resources or
	/// through a temporary BundleInfo, and sets its loaded flag when done.
	/// </summary>
	private IEnumerator LoadLocalInitialAssetInfoDictionary()
	{
		if (BundleConfig.Instance.InitialBundlesAreInResourcesFolder == true)
		{
			UnityBundleDictionary dictionary = BundleConfig.ResourceLoader(BundleConfig.Instance.RuntimeInitialBundlesPath + '/' + BundleConfig.Instance.InitialBundlesDictionaryName) as UnityBundleDictionary;
			// A missing or mistyped resource is not an error: the flag is set and nothing is
			// merged.
			if (dictionary == null)
			{
				_localResourcesBundleDictionaryLoaded = true;
				yield break;
			}
			// Merged as local data; FindNewContent counts nothing until the cache and remote flags
			// are set too.
			if (MergeDictionary(dictionary.Dictionary, true) > 0)
			{
				++_dictionaryVersion;
				FindNewContent();
			}
		}
		else
		{
			// In the argument order used by MergeDictionary, this temporary info is not a direct
			// path, is an initial bundle and is local.
			BundleInfo remote = new BundleInfo(
				BundleConfig.Instance.InitialBundlesDictionaryName,
				string.Empty,
				BundleConfig.Instance.InitialBundlesDictionaryName + ".asset",
				BundleInfo.BundleTypes.Prefab,
				typeof(UnityBundleDictionary),
				false,
				true,
				true,
				"0",
				0,
				System.DateTime.MinValue,
				new List<string>(),
				new List<string>(),
				new List<string>());
			// Load dictionary on disk
			IEnumerator assetLoader = remote.LoadFromLocal();
			// The nested enumerators are stepped by hand and their yields forwarded, so both loads
			// run in sequence within this one coroutine.
			while (assetLoader.MoveNext())
				yield return assetLoader.Current;
			// Load dictionary from WWW
			assetLoader = remote.GetAssetFromWWW();
			while (assetLoader.MoveNext())
				yield return assetLoader.Current;
			// Check the bundle
			if (remote.Asset != null)
			{
				if (MergeDictionary((remote.Asset as UnityBundleDictionary).Dictionary, true) > 0)
				{
					++_dictionaryVersion;
					FindNewContent();
				}
			}
			// Unload temporary bundle dictionary if any
			remote.UnloadBundle(true);
			remote.DisposeOfWWWData();
		}
		// Reached whether or not the asset loaded or merged.
		_localResourcesBundleDictionaryLoaded = true;
	}
	private IEnumerator LoadLocalAssetInfoDictionary()
	{
		// With the cache disabled or no cache file, the load counts as finished without merging,
		// and the later cleanup and size refresh are skipped.
		if (!BundleConfig.Instance.EnableBundleCache || !BundleTools.Instance.CheckFileExist(LocalDictionaryPath))
		{
			_localBundleDictionaryLoaded = true;
			yield break;
		}
		UnityBundleDictionary.BundleDictionary dictionary = null;
		try
		{
			// Any failure while opening or deserializing the XML is reported through
			// OnLocalDictionaryFailed and leaves dictionary null, so loading still finishes.
			using (Stream stream = BundleTools.Instance.OpenFile(LocalDictionaryPath))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(UnityBundleDictionary.BundleDictionary));
				dictionary = serializer.Deserialize(stream) as UnityBundleDictionary.BundleDictionary;
			}
		}
		catch (Exception)
		{
			if (OnLocalDictionaryFailed != null)
				OnLocalDictionaryFailed(null, BundleInfo.ErrorCode.CannotFindBundleLocally, "Cannot load local dictionary", null);
		}
		// A dictionary with a different BinaryVersion returns -1 and is ignored without either
		// callback; zero changes also skip the success callback.
		if (dictionary != null && MergeDictionary(dictionary, true) > 0)
		{
			++_dictionaryVersion;
			FindNewContent();
			if (OnLocalDictionarySucceeded != null)
				OnLocalDictionarySucceeded(null, null);
		}
		// The cleanup that follows deletes cached bundle files that no info matches, consulting
		// only the dictionaries merged by this point.
		_localBundleDictionaryLoaded = true;
		DeleteBundlesNotInAssetDictionary();
		RefreshCacheFolderSize();
		yield return null;
	}
	public void SaveLocalDictionary()
	{
		// Nothing is written until both local loads have finished.
		if (!LocalBundleDictionaryLoaded)
		{
			return;
		}

		UnityBundleDictionary.BundleDictionary dictionary = new UnityBundleDictionary.BundleDictionary();
		// Stamping the configured BinaryVersion lets MergeDictionary accept the file on the next
		// load; Version is written as 0.
		dictionary.BinaryVersion = BundleConfig.Instance.BinaryVersion;
		dictionary.Version = 0;
    	dictionary.Bundles = new List<UnityBundleDictionary.Entry>();
    	foreach (KeyValuePair<string, BundleDictionary> bundleDictionaryEntry in _bundles)
		{
			foreach (KeyValuePair<string, BundleInfo> bundleDictionaryInfoEntry in bundleDictionaryEntry.Value)
			{
				// Only infos with a local bundle are saved, so remote-only entries are left out of
				// the cache.
				if (bundleDictionaryInfoEntry.Value.HasLocalBundle)
				{
					dictionary.Bundles.Add(bundleDictionaryInfoEntry.Value.GenerateBundleDictionaryInfo());
				}
			}
		}
		BundleTools.Instance.CreateDirectory(Path.GetDirectoryName(LocalDictionaryPath));
		// The default tools use File.Create, which replaces any existing cache file.
		using (Stream file = BundleTools.Instance.CreateFile(LocalDictionaryPath))
		{
			XmlSerializer serializer = new XmlSerializer(typeof(UnityBundleDictionary.BundleDictionary));
			serializer.Serialize(file, dictionary);
		}
	}
	private IEnumerator LoadRemoteBundleDictionary()
	{
		// State is reset so a refresh starts from the first remote path; CurrentBundlePathIndex is
		// kept equal to pathIndex throughout.
		_remoteBundleDictionaryVersionMismatched = false;
		BundleConfig.Instance.CurrentBundlePathIndex = 0;
		_remoteBundleDictionaryDownloaded = false;
		// With no remote paths there is nothing to fetch, and this counts as a successful download
		// with null arguments.
		if (BundleConfig.Instance.BundleRemotePaths.Count == 0)
		{
			_remoteBundleDictionaryDownloaded = true;
			if (OnRemoteDictionarySucceeded != null)
				OnRemoteDictionarySucceeded(null, null);
			yield break;
		}
		int pathIndex = 0;
		while (pathIndex < BundleConfig.Instance.BundleRemotePaths.Count)
		{
			// In MergeDictionary's argument order, this temporary info is neither a direct path,
			// an initial bundle nor local.
			BundleInfo remote = new BundleInfo(
				BundleConfig.Instance.RemoteBundlesDictionaryName,
				string.Empty,
				BundleConfig.Instance.RemoteBundlesDictionaryName + ".asset",
				BundleInfo.BundleTypes.Prefab,
				typeof(UnityBundleDictionary),
				false,
				false,
				false,
				"0",
				0,
				System.DateTime.MinValue,
				new List<string>(),
				new List<string>(),
				new List<string>());
			IEnumerator assetLoader = remote.Download(false);
			while (assetLoader.MoveNext())
				yield return assetLoader.Current;
			// A path whose download did not finish is skipped in favour of the next one.
			if (remote.IsDoneLoading)
			{
				// Load dictionary from WWW
				assetLoader = remote.GetAssetFromWWW();
				while (assetLoader.MoveNext())
					yield return assetLoader.Current;
				// Load the combined dictionaries into available asset-dictionary
				UnityBundleDictionary remoteDictionary = remote.Asset as UnityBundleDictionary;
				// Merged as remote data, so entries are compared with remote versions and infos
				// that are absent from it and not held locally are removed; a non-dictionary asset
				// counts as 0 changes.
				int numOfModification = remoteDictionary != null ? MergeDictionary(remoteDictionary.Dictionary, false) : 0;
				// -1 means a BinaryVersion mismatch; the path still counts as a success below,
				// with nothing merged.
				if (numOfModification == -1)
					_remoteBundleDictionaryVersionMismatched = true;
				// Check the bundle
				if (remoteDictionary != null)
				{
					// The flag is set before FindNewContent runs on this path, so the counts here
					// describe the merged state.
					_remoteBundleDictionaryDownloaded = true;
					if (numOfModification > 0)
					{
						++_dictionaryVersion;
						FindNewContent();
					}
					if (OnRemoteDictionarySucceeded != null)
						OnRemoteDictionarySucceeded(remote, null);
					// Unload temporary bundle dictionary if any
					remote.UnloadBundle(true);
					remote.DisposeOfWWWData();
					// The first path that yields a dictionary ends the search.
					yield break;
				}
			}
			// Unload temporary bundle dictionary if any
			remote.UnloadBundle(true);
			remote.DisposeOfWWWData();
			// Moving to the next remote path advances the shared config index together with the
			// local counter.
			++BundleConfig.Instance.CurrentBundlePathIndex;
			++pathIndex;
		}
		// After all paths fail the flag is still set, so pollers stop waiting, and then the
		// failure callback fires.
		_remoteBundleDictionaryDownloaded = true;
		if (OnRemoteDictionaryFailed != null)
			OnRemoteDictionaryFailed(null, BundleInfo.ErrorCode.BundleLoadError, "Cannot load remote dictionary", null);
	}
	/// <summary>
	/// Recursively scans the cache directory for .bundle and .unity3d files and deletes each one
	/// whose name matches no info.
	/// </summary>
	private void DeleteBundlesNotInAssetDictionary()
	{
		foreach (string file in BundleTools.Instance.GetFiles(LocalDictionaryDirectory, "*.bundle"))
		{
			string filename = Path.GetFileNameWithoutExtension(file);
			// A tag character is appended to names lacking one, so GetBundleInfo takes its
			// name-matching branch, strips it again and compares the plain name with every info's
			// Name. For example, "hero.bundle" is kept only if some info is named "hero", ignoring
			// case.
			if (filename.Contains(BundleConfig.Instance.TagsDetectionCharacter.ToString()) == false)
			{
				filename += BundleConfig.Instance.TagsDetectionCharacter;
			}
			if (GetBundleInfo(filename, false) == null)
			{
				BundleTools.Instance.DeleteFile(file);
			}
		}

		foreach (string file in BundleTools.Instance.GetFiles(LocalDictionaryDirectory, "*.unity3d"))
		{
			string filename = Path.GetFileNameWithoutExtension(file);
			if (filename.Contains(BundleConfig.Instance.TagsDetectionCharacter.ToString()) == false)
			{
				filename += BundleConfig.Instance.TagsDetectionCharacter.ToString();
			}
			if (GetBundleInfo(filename, false) == null)
			{
				BundleTools.Instance.DeleteFile(file);
			}
		}
	}
	private void FindNewContent()
	{
		// Counts are reset first, so they read zero whenever the cache or remote flag is still
		// false.
		_numberOfNewBundles = 0;
		_sizeOfNewBundles = 0;
		_numberOfUpdatedBundles = 0;
		_sizeOfUpdatedBundles = 0;
		if (_localBundleDictionaryLoaded == true && _remoteBundleDictionaryDownloaded == true)
		{
			foreach (KeyValuePair<string, BundleDictionary> bundleDictionaryEntry in _bundles)
			{
				foreach (KeyValuePair<string, BundleInfo> bundleDictionaryInfoEntry in bundleDictionaryEntry.Value)
				{
					// Remote-newer infos split by whether a local bundle exists: with one they are
					// updates, without one they are new. Each adds its RemoteSize to the matching
					// total.
					if (bundleDictionaryInfoEntry.Value.RemoteIsNewer == true)
					{
						if (bundleDictionaryInfoEntry.Value.HasLocalBundle == true)
						{
							++_numberOfUpdatedBundles;
							_sizeOfUpdatedBundles += bundleDictionaryInfoEntry.Value.RemoteSize;
						}
						else
						{
							++_numberOfNewBundles;
							_sizeOfNewBundles += bundleDictionaryInfoEntry.Value.RemoteSize;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns -1 without touching the catalog when BinaryVersion differs, otherwise the number of
	/// infos added, updated or removed; local selects whether versions are compared with the local
	/// or the remote side.
	/// </summary>
	private int MergeDictionary(UnityBundleDictionary.BundleDictionary dictionary, bool local)
	{
		if (dictionary.BinaryVersion != BundleConfig.Instance.BinaryVersion)
		{
			return -1;
		}
		int numOfModification = 0;
		List<KeyValuePair<string, string>> idTagPairs = new List<KeyValuePair<string, string>>();
		foreach (UnityBundleDictionary.Entry dictionaryEntry in dictionary.Bundles)
		{
			int otherVersion = 0;
			// Non-numeric versions such as MD5 strings parse to 0.
			int.TryParse(dictionaryEntry.Version, out otherVersion);
			// Because a nonzero parsed version needs a non-empty Version string, this accepts
			// exactly the entries whose Version is non-empty.
			if ((string.IsNullOrEmpty(dictionaryEntry.ID) == false && otherVersion != 0) || (string.IsNullOrEmpty(dictionaryEntry.Version) == false))
			{
				string bundleID = dictionaryEntry.ID.ToLowerInvariant();
				string bundleTag = dictionaryEntry.Tag.ToLowerInvariant();
				// Every accepted ID and tag is recorded so the remote pass below knows which infos
				// the dictionary still lists.
				idTagPairs.Add(new KeyValuePair<string, string>(bundleID, bundleTag));
				if (_bundles.ContainsKey(bundleID) && _bundles[bundleID].ContainsKey(bundleTag))
				{
					BundleInfo bundleInfo = _bundles[bundleID][bundleTag];

					// by default versioning system is based on number
					bool localBasedSystemNeedsUpdate = otherVersion > bundleInfo.LocalVersion;
					// Numerically, an entry version of 7 against a stored version of 5 needs an
					// update, while 5 against 7 does not.
					bool remoteBasedSystemNeedsUpdate = otherVersion > bundleInfo.RemoteVersion;

					// Versioning based on MD5 hash
					if (BundleConfig.Instance.VersioningSystem == UnityBundleConfig.VersioningSystems.MD5)
					{
						// With MD5 versioning any difference in the version string counts as an
						// update, since hashes have no order.
						localBasedSystemNeedsUpdate = dictionaryEntry.Version != bundleInfo.LocalVersionString;
						remoteBasedSystemNeedsUpdate = dictionaryEntry.Version != bundleInfo.RemoteVersionString;
					}

					if ((local && localBasedSystemNeedsUpdate) || (!local && remoteBasedSystemNeedsUpdate))
					{
						++numOfModification;
						// Updating in place keeps the existing BundleInfo object, so references
						// held elsewhere see the new data.
						bundleInfo.SetInfos(
							dictionaryEntry.Path,
							dictionaryEntry.BundleType,
							dictionaryEntry.AssetType,
							dictionaryEntry.IsDirectPath,
							dictionaryEntry.IsInitialBundle,
							local,
							dictionaryEntry.Version,
							dictionaryEntry.AssetFileSize,
							dictionaryEntry.LastUsed,
							dictionaryEntry.Tags,
							dictionaryEntry.Dependencies,
							dictionaryEntry.NestedObjects);
					}
				}
				else
				{
					// An unknown ID or tag always counts as a change and creates a new info.
					++numOfModification;
					if (!_bundles.ContainsKey(bundleID))
					{
						_bundles[bundleID] = new BundleDictionary();
					}
					_bundles[bundleID][bundleTag] = new BundleInfo(
						dictionaryEntry.ID,
						dictionaryEntry.Tag,
						dictionaryEntry.Path,
						dictionaryEntry.BundleType,
						dictionaryEntry.AssetType,
						dictionaryEntry.IsDirectPath,
						dictionaryEntry.IsInitialBundle,
						local,
						dictionaryEntry.Version,
						dictionaryEntry.AssetFileSize,
						dictionaryEntry.LastUsed,
						dictionaryEntry.Tags,
						dictionaryEntry.Dependencies,
						dictionaryEntry.NestedObjects);
				}
			}
		}
		// Only a remote merge removes entries. Infos without a local bundle that the remote
		// dictionary no longer lists are collected first, because removing while enumerating would
		// throw. They are then removed one by one, each counting as a change, and the ID's inner
		// dictionary stays even when emptied.
		if (local == false)
		{
			List<KeyValuePair<string, string>> bundlesToRemove = new List<KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, BundleDictionary> bundleDictionaryEntry in _bundles)
			{
				foreach (KeyValuePair<string, BundleInfo> bundleDictionaryInfoEntry in bundleDictionaryEntry.Value)
				{
					if (bundleDictionaryInfoEntry.Value.HasLocalBundle == false)
					{
						KeyValuePair<string, string> currentIdTagPair = new KeyValuePair<string, string>(bundleDictionaryEntry.Key, bundleDictionaryInfoEntry.Key);
						if (!idTagPairs.Contains(currentIdTagPair))
						{
							bundlesToRemove.Add(currentIdTagPair);
						}
					}
				}
			}
			foreach (KeyValuePair<string, string> currentIDTagPair in bundlesToRemove)
			{
				++numOfModification;
				_bundles[currentIDTagPair.Key].Remove(currentIDTagPair.Value);
			}
		}
		return numOfModification;
	}
	#endregion
}
