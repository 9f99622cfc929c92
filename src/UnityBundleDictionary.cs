using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// A bundle dictionary asset: the list of bundles the game knows, with version, size, tags and
/// dependencies. The same dictionary is saved to the local cache as XML.
/// </summary>
public class UnityBundleDictionary : ScriptableObject
{
	#region Nested types
	/// <summary>
	/// One bundle of the dictionary.
	/// </summary>
	[Serializable]
	public class Entry
	{
		public string ID;
		public string Tag;
		public string Path;
		public string Version;
		public BundleInfo.BundleTypes BundleType;
		/// <summary> Full name of the asset type, as saved. </summary>
		public string AssetTypeName;
		public bool IsDirectPath;
		public bool IsInitialBundle;
		public long AssetFileSize;
		public DateTime LastUsed;
		public DateTime LastAssetModification;
		public List<string> Tags = new List<string>();
		public List<string> Dependencies = new List<string>();
		public List<string> NestedObjects = new List<string>();

		/// <summary>
		/// Type of the bundle's main asset.
		/// </summary>
		[XmlIgnore]
		public Type AssetType
		{
			get { return string.IsNullOrEmpty(AssetTypeName) ? null : Type.GetType(AssetTypeName); }
			set { AssetTypeName = value != null ? value.AssemblyQualifiedName : null; }
		}
	}

	/// <summary>
	/// The saved form of a dictionary.
	/// </summary>
	[Serializable]
	public class BundleDictionary
	{
		public int BinaryVersion;
		public int Version;
		public List<Entry> Bundles = new List<Entry>();
	}
	#endregion

	/// <summary> The dictionary. </summary>
	public BundleDictionary Dictionary = new BundleDictionary();
}
