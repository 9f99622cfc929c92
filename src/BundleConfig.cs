using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Exposes access to settings configured in the configuration file. 
/// </summary>
public class BundleConfig
{
	#region Config
	/// <summary>
	/// Default location of the bundle configuration file.
	/// </summary>
	public const string kDefaultConfigLocation = "Services/BundleManager";

	/// <summary>
	/// Default location of initial bundles in a build.
	/// </summary>
	public const string kDefaultBuildTimeInitialBundlesPath = "Assets/Resources/Bundles";

	/// <summary>
	/// Default location of initial bundles at run time.
	/// </summary>
	public const string kDefaultRuntimeInitialBundlesPath = "Bundles";

	/// <summary>
	/// Setting (environment variable) that names the bundle server when the configuration names
	/// none; the game server of this machine by default.
	/// </summary>
	public const string kBundleUrlSetting = "GAME_BUNDLE_URL";
	public const string kDefaultBundleUrl = "http://127.0.0.1:5080/bundles/";

	private UnityBundleConfig _config;
	/// <summary>
	/// Derived from _config once in LoadConfiguration, and never refreshed afterwards.
	/// </summary>
	private UnityBundleConfig.PlatformSpecificConfig _cachedConfig;

	/// <summary>
	/// Filled once from the configuration. WeightOfTags hands out this same instance, so changes
	/// made by a caller are seen by every other reader.
	/// </summary>
	private Dictionary<string, int> _cachedTagWeights = new Dictionary<string, int>(); // Caching the weight of tags for performance

	/// <summary>
	/// Starts at 0, the first configured remote path.
	/// </summary>
	private int _currentBundlePathIndex;

	private bool _initialBundlesAreInResourcesFolder;
	/// <summary>
	/// Both flags are overwritten in LoadConfiguration.
	/// </summary>
	private bool _initialBundlesAreInStreamingAssetsFolder = true; // Default is in StreamingAssets

	/// <summary>
	/// Delegate for loading the configuration file.
	/// </summary>
	public delegate Object LoadResourceDelegate(string path);

	/// <summary>
	/// The resource loader static member.
	/// </summary>
	private static LoadResourceDelegate _resourceLoader = null;
	#endregion
	#region Public Properties
	/// <summary>
	/// Returns the binary version definition. This enable support for multiple 
	/// binary version based on the binary id. 
	/// </summary>
	public int BinaryVersion { get { return _config.BinaryVersion; } }

	/// <summary>
	/// Configured versioning system that determines how to detect server changes.
	/// </summary>
	public UnityBundleConfig.VersioningSystems VersioningSystem { get { return _config.VersioningSystem; } }
	
	/// <summary>
	/// Version of the configuration file.
	/// </summary>
	public int ConfigVersion { get { return _config.Version; }}

	/// <summary>
	/// Returns how to handle dependency in the project. 
	/// SkipDependencies will reject all dependencies. 
	/// IncludeOneDepthAsRoot will detect and include 1 depth dependencies. 
	/// RecursiveAsRoot will recursively include any dependencies.
	/// </summary>
	public UnityBundleConfig.DependencyTrackingOptions DependencyTrackingOption { get { return _config.DependencyTrackingOption; } }

	/// <summary>
	/// In editor should the runtime display assume a retina display? This is
	/// used to build the open variant by default in editor.
	/// </summary>
	public bool IsRetinaInEditor { get { return _config.IsRetinaInEditor; } }

	/// <summary>
	/// Returns whether the application use the remote dictionary.
	/// </summary>
	public bool UseRemoteDictionary { get { return _config.UseRemoteDictionary; } }

	/// <summary>
	/// Returns if the application should wait for the download of the remote dictionary
	/// before proceeding into the game.
	/// </summary>
	public bool WaitForRemoteDictionary { get { return _config.WaitForRemoteDictionary; } }

	/// <summary>
	/// Returns if the application is using the Unity project for testing during editor.
	/// Will be false if not in editor.
	/// </summary>
	public bool UseUnityProject { get { return Application.isEditor ? _config.UseUnityProject : false; }}

	/// <summary>
	/// Returns if the bundle system is using verbose debug output.
	/// </summary>
	public bool IsVerbose { get { return _config.IsVerbose; } }
	
	/// <summary>
	/// Returns if the bundle system is removing useless dependency.
	/// </summary>
	public bool IsUselessDependencyRemoved { get { return _config.IsUselessDependencyRemoved; } }

	/// <summary>
	/// Returns if the bundle system forces initial bundles to always be used instead of detecting 
	/// initial versus remote bundles based on client compared to source folder version.
	/// </summary>
	public bool ForceInitialBundles { get { return _config.ForceInitialBundles; } }
	
	/// <summary>
	/// Returns if the application should cache remote bundles instead of always downloading them.
	/// </summary>
	public bool EnableBundleCache { get { return _config.EnableBundleCache; } }
	
	/// <summary>
	/// Returns if application bundles should be packaged compressed.
	/// </summary>
	public bool CompressBundles { get { return _config.CompressBundles; } }

	/// <summary>
	/// Returns if the application build system should use tags in the bundle filenames.
	/// </summary>
	public bool UseTagsInFilename { get { return _config.UseTagsInFilename; } }

	/// <summary>
	/// Returns the tag for the retina bundle variants.
	/// </summary>
	public string RetinaTag { get { return _config.RetinaTag; } }

	/// <summary>
	/// Returns the weight of retina display over standard display. This is used
	/// by the auto-detection system to balance the use of separate bundles based on
	/// the runtime environment.
	/// </summary>
	public int WeightOfRetinaDisplay { get { return _config.WeightOfRetinaDisplay; } }
	
	/// <summary>
	/// Returns the weight of language over other settings. This is used by the 
	/// auto-detection system.
	/// </summary>
	public int WeightOfLanguage { get { return _config.WeightOfLanguage; } }

	/// <summary>
	/// Returns the weight of iDevice variant over other settings, i.e. iPad 
	/// generation. This is used by the auto-detection system.
	/// </summary>
	public int WeightOfiDeviceGeneration { get { return _config.WeightOfiDeviceGeneration; } }
	
	/// <summary>
	/// Returns the weight of screen resolution over the other settings. I tis 
	/// used by the auto-detection system to balance the use of separate bundles
	/// based on the runtime environment.
	/// </summary>
	public int WeightOfResolution { get { return _config.WeightOfResolution; } }
	
	/// <summary>
	/// Returns the weight of custom tags over other settings. This is used by the
	/// auto-detection system.
	/// </summary>
	public Dictionary<string, int> WeightOfTags { get { return _cachedTagWeights; } }

	/// <summary>
	/// Returns the weight of unspecified tag over the other settings. I tis 
	/// used by the auto-detection system to balance the use of separate bundles
	/// based on the runtime environment.
	/// </summary>
	public int WeightOfOtherTags { get { return _config.WeightOfOtherTags; } }
	
	/// <summary>
	/// Returns amount of time before the first retry after a failed download.
	/// </summary>
	public float DownloadRetryDelay { get { return _config.DownloadRetryDelay; }}

	/// <summary>
	/// Returns the maximum number of retries that can occur before stopping the 
	/// download process.
	/// </summary>
	public int DownloadMaxNumRetries { get { return _config.DownloadMaxNumRetries; }}

	/// <summary>
	/// Returns the url from which remote bundles should be downloaded from.
	/// </summary>
	public string BundleRemotePath 
	{ 
		get 
		{
			// An index at or past the number of paths yields null instead of throwing. With two
			// paths, index 1 gives base + second path and index 2 gives null. The base and the
			// entry are joined with no separator, so any slash must already be in one of them.
			return (_currentBundlePathIndex < BundleRemotePaths.Count) ? 
				(GetBundleRemoteBasePath() + BundleRemotePaths[_currentBundlePathIndex]) :
				null;
		}
	}
	
	/// <summary>
	/// Returns a list of bundle remote paths supported by the client.
	/// </summary>
	public List<string> BundleRemotePaths
	{
		get
		{
			// May be an empty list when the running platform has no entry.
			return _cachedConfig.BundleRemotePaths;
		}
	}

	/// <summary>
	/// Returns the index of the bundle remote path that is currently used.
	/// BundleRemotePath will return the value associated to this index.
	/// The index can be adjusted between 0 and the count of the relevant path
	/// being returned, excess values will be ignored.
	/// Setting this index allows the user to choose between different repositories,
	/// i.e. production versus qa.
	/// </summary>
	public int CurrentBundlePathIndex
	{
		get
		{
			return _currentBundlePathIndex;
		}
		set
		{
			// Any value is stored unchecked. BundleRemotePath turns an index past the end into
			// null.
			_currentBundlePathIndex = value;
		}
	}

	/// <summary>
	/// Returns whether the initial bundles are located in the Resources folder based
	/// on the BuildTimeInitialBundlesPath configured value. 
	/// </summary>
	public bool InitialBundlesAreInResourcesFolder { get { return _initialBundlesAreInResourcesFolder; }}

	/// <summary>
	/// Returns whether the initial bundles are located in the StreamingAssets folder based
	/// on the BuildTimeInitialBundlesPath configured value.
	/// </summary>
	public bool InitialBundlesAreInStreamingAssetsFolder { get { return _initialBundlesAreInStreamingAssetsFolder; }}

	/// <summary>
	/// Returns the Resource path for initial bundles at build time.
	/// </summary>
	public string BuildTimeInitialBundlesPath { get { return _cachedConfig.BuildTimeInitialBundlesPath; }}
	
	/// <summary>
	/// Returns the Resource path for initial bundles at run time.
	/// </summary>
	public string RuntimeInitialBundlesPath { get { return _cachedConfig.RuntimeInitialBundlesPath; }}

	/// <summary>
	/// Returns the configured source folder for bundles to be built from.
	/// </summary>
	public string BundlesSourceFolder { get { return _config.BundlesSourceFolder; }}

	/// <summary>
	/// Returns the configured artifacts folder where the bundle build worked 
	/// out of.
	/// </summary>
	public string BundlesArtifactsFolder { get { return _config.BundlesArtifactsFolder; }}

	/// <summary>
	/// Returns the folder where the dependency XML files are stored.
	/// </summary>
	public string BundlesDependenciesFolder { get { return _config.BundlesDependenciesFolder; }}

	/// <summary>
	/// Returns the configured bundle output folder. This could be a folder
	/// that is uploaded to a webserver, or a local path used in place of a webserver
	/// during development. Files in this folder should be structured the same as files
	/// on the webserver.
	/// </summary>
	public string BundlesOutputFolder { get { return _config.BundlesOutputFolder; }}

	/// <summary>
	/// Returns the configured cache folder when a platform does no support
	/// the Application.persistentDataPath folder.
	/// </summary>
	public string BundlesCacheFolder { get { return _config.BundlesCacheFolder; }}

	/// <summary>
	/// Returns the name of the dictionary that lists the bundle and file versions for all
	/// bundles and files.
	/// </summary>
	public string BundlesDictionaryName { get { return _config.BundlesDictionaryName; }}

	/// <summary>
	/// Returns the dictionary name, with a suffix of the application version.
	/// </summary>
	public string BundlesDictionaryNameWithAppVersion { get { return BundlesDictionaryName + "_" + BundleVersionBindings.GetVersion(); }}

	/// <summary>
	/// Returns the name that should be used to access the remote bundle dictionary.
	/// With MD5 versioning this is the plain dictionary name, otherwise the
	/// dictionary name suffixed with the application version.
	/// </summary>
	public string RemoteBundlesDictionaryName
	{
		get
		{ 
			// MD5 uses the plain name. Every other system appends "_" and the application version,
			// so name D with version V becomes "D_V".
			return VersioningSystem == UnityBundleConfig.VersioningSystems.MD5 ? BundlesDictionaryName : BundlesDictionaryNameWithAppVersion;
		}
	}

	/// <summary>
	/// Returns the folder where initial bundles are placed at build time and copied
	/// to the app bundle. At runtime the bundle source in Resources folder are version
	/// 0.0.0 while the latest values are expected to be in the initial bundle folder,
	/// typically StreamingAssets.
	/// </summary>
	public string InitialBundlesSourceFolder { get { return _config.InitialBundlesSourceFolder; }}
	
	/// <summary>
	/// Returns the configured name of the dictionary that contains the latest
	/// version of the bundle, MD5 hash and manifest file versions. This asset 
	/// is included in the initial download of the application.
	/// </summary>
	public string InitialBundlesDictionaryName { get { return _config.InitialBundlesDictionaryName; }}

	/// <summary>
	/// Returns the character that is used to detect the file name has tags embedded in the filename.
	/// It's a single character, but has to use a string for proper serializing.
	/// </summary>
	public char TagsDetectionCharacter { get { return _config.TagsDetectionCharacter[0]; }}

	/// <summary>
	/// The P4 server/port to be used when the build assistant runs the source control system.
	/// </summary>
	public string P4Port { get { return _config.P4Port; }}

	/// <summary>
	/// The P4 user to be used when the build assistant runs the source control system.
	/// </summary>
	public string P4User { get { return _config.P4User; }}

	/// <summary>
	/// The P4 password to be used when the build assistant runs the source control system.
	/// </summary>
	public string P4Password { get { return _config.P4Password; }}

	/// <summary>
	/// The P4 location where to store the bundle versions dictionary file.
	/// </summary>
	public string P4Path { get { return _config.P4Path; }}
	#endregion

	#region Tags
	/// <summary>
	/// Returns whether the current display is a retina display. By default on an
	/// iOS device this will return true, otherwise false. 
	/// </summary>
	public bool CurrentRetinaDisplay { get; set; }
	
	/// <summary>
	/// Returns whether the current display is constrained to a standard display
	/// resolution / retina status. By default this will return false. 
	/// </summary>
	public bool CurrentRetinaDisplayConstrained { get; set; }
		
	/// <summary>
	/// Returns the current language settings for the run-time system.
	/// </summary>
	public Locales.Code CurrentLanguage { get; set; }

	/// <summary>
	/// Returns the generation of the iDevice running on the iOS platform. Currently
	/// limited to safety tests; hardware pass/fail, or iPhone versus iPad. 
	/// The device code is only supported in the generate asset bundle menu.
	/// </summary>
	public BundleTags.iDeviceGeneration CurrentiDeviceGeneration { get; set; }
	
	/// <summary>
	/// Returns the list of current tags that have been manually added.
	/// </summary>
	public List<string> CurrentTags { get { return _currentTags; }}

	/// <summary>
	/// Returns the width on the running platform, i.e. Screen.width, or 
	/// Screen.currentResolution.
	/// </summary>
	public int CurrentResolutionWidth { get; set; }

	/// <summary>
	/// Returns the height on the running platform, i.e. Screen.height, or 
	/// Screen.currentResolution.
	/// </summary>
	public int CurrentResolutionHeight { get; set; }

	/// <summary>
	/// Initialised at declaration, so CurrentTags is non-null before any constructor code runs.
	/// </summary>
	private List<string> _currentTags = new List<string>();
	#endregion

	#region Resource Loader
	/// <summary>
	/// Sets a function to load the configuration file.
	/// </summary>
	public static LoadResourceDelegate ResourceLoader
	{
		get
		{
			return _resourceLoader;
		}
		// Only takes effect if set before Instance is first read.
		set
		{
			_resourceLoader = value;
		}
	}
	#endregion

	#region Constructors
	private BundleConfig()
	{
		// The loader is only read here, so a custom ResourceLoader must be assigned before the
		// first access to Instance. Assigning it later never reloads the configuration.
		if (_resourceLoader == null)
		{
			// Resources.Load(string) already matches the delegate signature.
			_resourceLoader = Resources.Load;
		}

		// The configuration must be loaded before anything reads the config-backed properties.
		LoadConfiguration();
		SetDefaultTags();
	}

	private static BundleConfig _instance; 
	/// <summary>
	/// Returns the static instance for the configuration access.
	/// </summary>
	public static BundleConfig Instance 
	{ 
		get 
		{
			// Created lazily on first access. The constructor calls Unity APIs such as
			// Resources.Load and Screen, so the first access must come from the main thread.
			if (_instance == null)
				_instance = new BundleConfig(); 
			return _instance;
		}
	}
	#endregion

	#region Public API
	/// <summary>
	/// Adds a tag to the list of custom current tags. 
	/// </summary>
	public void AddCurrentTag(string tag)
	{
		// Duplicates are ignored using case-sensitive string equality. Nothing in this class
		// removes tags.
		if (!CurrentTags.Contains(tag))
		{
			CurrentTags.Add(tag);
		}
	}

	/// <summary>
	/// Initializes the current retina, iDevice generation, and language settings.
	/// </summary>
	public void SetDefaultTags()
	{
		// Custom tags in CurrentTags are not cleared by this method. Outside iOS,
		// CurrentRetinaDisplay is left unchanged, so a value set earlier survives a later call.
		CurrentRetinaDisplayConstrained = false;

		CurrentLanguage = Locales.FromSystemLanguage(Application.systemLanguage);
		
		// The size is sampled at call time. Call this again after the screen size changes.
		CurrentResolutionWidth = Screen.width;
		CurrentResolutionHeight = Screen.height;

		CurrentiDeviceGeneration = BundleTags.iDeviceGeneration.Unknown;
		
		// Only the iPhone player forces retina. On other platforms the value stays false until it
		// is set explicitly.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// all iPhone devices to date support retina
			CurrentRetinaDisplay = true;
		}
	}
	
	/// <summary>
	/// Returns a UnityBundleConfig.PlatformSpecificConfig for a specified platform. 
	/// If none exists, a UnityBundleConfig.PlatformSpecificConfig initialized to
	/// defaults is returned.
	/// </summary>
	/// <param name="platform">The platform for which the configuration is requested.</param>
	/// <returns>A UnityBundleConfig.PlatformSpecificConfig.</returns>
	public UnityBundleConfig.PlatformSpecificConfig GetPlatformSpecificConfig(RuntimePlatform platform)
	{
		// The first entry for the platform wins, and later duplicates are ignored. The fallback is
		// a new object on each call and is not added to the configuration.
		foreach (UnityBundleConfig.PlatformSpecificConfig cfg in _config.PlatformSpecificConfigs)
		{
			if (cfg.Platform == platform)
			{
				return cfg;
			}
		}
		
		// Not found, return default
		return new UnityBundleConfig.PlatformSpecificConfig()
		{
			Platform = platform,
			BundleRemotePaths = new List<string>(),
			BuildTimeInitialBundlesPath = kDefaultBuildTimeInitialBundlesPath,
			RuntimeInitialBundlesPath = kDefaultRuntimeInitialBundlesPath
		};
	}

	/// <summary>
	/// Returns the base path for the bundle remote path;
	/// </summary>
	/// <returns></returns>
	public string GetBundleRemoteBasePath()
	{
		// The entry at index 3 is used whenever the list holds at least four base paths. With one
		// to three entries the first is used, and with none the URL of the GAME_BUNDLE_URL
		// setting.
		int platformIndex = 3;

		if (_config.BundleRemoteBasePaths.Count > platformIndex)
		{
			return _config.BundleRemoteBasePaths[platformIndex];
		}
        else if (_config.BundleRemoteBasePaths.Count > 0)
		{
			return _config.BundleRemoteBasePaths[0];
		}
        // Not found, return the setting's
        string url = System.Environment.GetEnvironmentVariable(kBundleUrlSetting);
        return string.IsNullOrEmpty(url) ? kDefaultBundleUrl : url;
    }
	#endregion

	#region Initialization
	private void LoadConfiguration()
	{
		// Load the configuration from the default location. If the configuration
		// is missing, then fall back on hard-coded defaults.
		
		_config = ResourceLoader(BundleConfig.kDefaultConfigLocation) as UnityBundleConfig;
		
		// A missing asset, or one of another type, makes the cast yield null. In that case a fresh
		// instance with the UnityBundleConfig field defaults is used, so the getters below never
		// see a null _config.
		if (_config == null)
		{
			_config = ScriptableObject.CreateInstance<UnityBundleConfig>();
		}

		// Per-platform values are resolved once, for the platform running at load time. Without a
		// matching entry the remote path list is empty, so BundleRemotePath returns null.
		_cachedConfig = GetPlatformSpecificConfig(Application.platform);

		// Both flags are reset so that an empty build-time path keeps the StreamingAssets default.
		_initialBundlesAreInResourcesFolder = false;
		_initialBundlesAreInStreamingAssetsFolder = true;
		if (!string.IsNullOrEmpty(_cachedConfig.BuildTimeInitialBundlesPath))
		{
			// The prefixes include the trailing slash, so a path of exactly "Assets/Resources"
			// matches neither. Any other location leaves both flags false. The default
			// "Assets/Resources/Bundles" sets the Resources flag and clears the StreamingAssets
			// one.
			_initialBundlesAreInResourcesFolder = _cachedConfig.BuildTimeInitialBundlesPath.StartsWith("Assets/Resources/");
			_initialBundlesAreInStreamingAssetsFolder = _cachedConfig.BuildTimeInitialBundlesPath.StartsWith("Assets/StreamingAssets/");
		}

		foreach (UnityBundleConfig.TagWeight tag in _config.WeightOfTags) 
		{
			// The indexer is used instead of Add, so a tag listed twice keeps its last weight
			// rather than throwing.
			_cachedTagWeights[tag.Tag] = tag.Weight;
		}
	}
	#endregion
}
