// Stand-in for the Unity engine: AssetBundle and its requests; a bundle's bytes are a JSON document of its named assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// A bundle of assets. Its bytes are a JSON object whose entries are its assets by name, each in the form
	/// Resources.Load reads (a prefab view, or an object's fields with "$type" naming its type); the first entry is
	/// the main asset. Art that the bundle names no JSON for loads as a blank placeholder of the asked type.
	/// </summary>
	public class AssetBundle : Object
	{
		private readonly Dictionary<string, JsonElement> _assets = new Dictionary<string, JsonElement>();
		private readonly List<string> _names = new List<string>();

		internal AssetBundle(byte[] bytes)
		{
			using (JsonDocument document = JsonDocument.Parse(bytes))
			{
				foreach (JsonProperty asset in document.RootElement.EnumerateObject())
				{
					_assets[asset.Name] = asset.Value.Clone();
					_names.Add(asset.Name);
				}
			}
		}

		/// <summary>The first asset of the bundle; null when it holds none.</summary>
		public Object mainAsset
		{
			get { return _names.Count == 0 ? null : Load(_names[0], typeof(Object)); }
		}

		/// <summary>The bundle in the file.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			return new AssetBundle(File.ReadAllBytes(path)) { name = path };
		}

		/// <summary>A request that is done, with the bundle of the bytes.</summary>
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest(new AssetBundle(binary));
			request.Finish();
			return request;
		}

		/// <summary>Every asset of the bundle.</summary>
		public Object[] LoadAll()
		{
			return _names.Select(assetName => Load(assetName, typeof(Object))).ToArray();
		}

		/// <summary>A request that is done, with the named asset as the type (null when the bundle has no such asset).</summary>
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest(Load(name, type ?? typeof(Object)));
			request.Finish();
			return request;
		}

		/// <summary>Does nothing (nothing to free).</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
		}

		private Object Load(string assetName, Type type)
		{
			JsonElement json;
			Object asset = _assets.TryGetValue(assetName, out json) ? Resources.FromJson(json, type, assetName) : Resources.Placeholder(assetName, type);
			if (asset != null && string.IsNullOrEmpty(asset.name))
			{
				asset.name = assetName;
			}
			return asset;
		}
	}

	/// <summary>The loading of a bundle.</summary>
	public class AssetBundleCreateRequest : AsyncOperation
	{
		private readonly AssetBundle _assetBundle;

		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			_assetBundle = bundle;
		}

		/// <summary>The bundle.</summary>
		public AssetBundle assetBundle
		{
			get { return _assetBundle; }
		}
	}

	/// <summary>The loading of an asset from a bundle.</summary>
	public class AssetBundleRequest : AsyncOperation
	{
		private readonly Object _asset;

		internal AssetBundleRequest(Object asset)
		{
			_asset = asset;
		}

		/// <summary>The asset, or null.</summary>
		public Object asset
		{
			get { return _asset; }
		}
	}
}
