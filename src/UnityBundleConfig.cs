using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bundle system's settings asset ("Services/BundleManager"): folders and dictionary names,
/// tag weights, remote paths and download retries. A fresh instance holds working defaults.
/// </summary>
public class UnityBundleConfig : ScriptableObject
{
	#region Nested types
	/// <summary>
	/// How bundle versions are told apart.
	/// </summary>
	public enum VersioningSystems
	{
		MD5,
		AppVersion
	}

	/// <summary>
	/// How bundle dependencies are tracked when bundles are built.
	/// </summary>
	public enum DependencyTrackingOptions
	{
		None,
		Direct,
		Recursive
	}

	/// <summary>
	/// Weight given to bundles carrying a tag.
	/// </summary>
	[Serializable]
	public class TagWeight
	{
		public string Tag;
		public int Weight;
	}

	/// <summary>
	/// Paths that differ per platform.
	/// </summary>
	[Serializable]
	public class PlatformSpecificConfig
	{
		public RuntimePlatform Platform;
		public List<string> BundleRemotePaths = new List<string>();
		public string BuildTimeInitialBundlesPath = BundleConfig.kDefaultBuildTimeInitialBundlesPath;
		public string RuntimeInitialBundlesPath = BundleConfig.kDefaultRuntimeInitialBundlesPath;
	}
	#endregion

	#region Versions
	public int BinaryVersion = 1;
	public int Version = 1;
	public VersioningSystems VersioningSystem = VersioningSystems.MD5;
	public DependencyTrackingOptions DependencyTrackingOption = DependencyTrackingOptions.Direct;
	#endregion

	#region Behaviour
	public bool IsRetinaInEditor;
	public bool UseRemoteDictionary;
	public bool WaitForRemoteDictionary;
	public bool UseUnityProject;
	public bool IsVerbose;
	public bool IsUselessDependencyRemoved = true;
	public bool ForceInitialBundles;
	public bool EnableBundleCache = true;
	public bool CompressBundles = true;
	public bool UseTagsInFilename = true;
	#endregion

	#region Tags
	public string RetinaTag = "retina";
	public string TagsDetectionCharacter = "@";
	public int WeightOfRetinaDisplay = 100;
	public int WeightOfLanguage = 1000;
	public int WeightOfiDeviceGeneration = 10;
	public int WeightOfResolution = 10;
	public int WeightOfOtherTags = 1;
	public List<TagWeight> WeightOfTags = new List<TagWeight>();
	#endregion

	#region Downloads
	public float DownloadRetryDelay = 1f;
	public int DownloadMaxNumRetries = 3;
	public List<string> BundleRemoteBasePaths = new List<string>();
	public List<PlatformSpecificConfig> PlatformSpecificConfigs = new List<PlatformSpecificConfig>();
	#endregion

	#region Folders
	public string BundlesSourceFolder = "Assets/Bundles";
	public string BundlesArtifactsFolder = "BundlesArtifacts";
	public string BundlesDependenciesFolder = "BundlesDependencies";
	public string BundlesOutputFolder = "BundlesOutput";
	public string BundlesCacheFolder = "Bundles";
	public string BundlesDictionaryName = "BundleDictionary";
	public string InitialBundlesSourceFolder = "Assets/InitialBundles";
	public string InitialBundlesDictionaryName = "InitialBundleDictionary";
	#endregion

	#region Perforce
	public string P4Port = string.Empty;
	public string P4User = string.Empty;
	public string P4Password = string.Empty;
	public string P4Path = string.Empty;
	#endregion
}
