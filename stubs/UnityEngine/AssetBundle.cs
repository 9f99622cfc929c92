// Stand-in for the Unity engine: AssetBundle and its requests; bundles hold nothing here.
using System;

namespace UnityEngine
{
	/// <summary>A bundle of assets (always empty here).</summary>
	public class AssetBundle : Object
	{
		/// <summary>Null: the bundle holds nothing.</summary>
		public Object mainAsset
		{
			get { return null; }
		}

		/// <summary>An empty bundle.</summary>
		public static AssetBundle CreateFromFile(string path)
		{
			return new AssetBundle { name = path };
		}

		/// <summary>A request that is done, with an empty bundle.</summary>
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest(new AssetBundle());
			request.Finish();
			return request;
		}

		/// <summary>No assets.</summary>
		public Object[] LoadAll()
		{
			return new Object[0];
		}

		/// <summary>A request that is done, with no asset.</summary>
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			request.Finish();
			return request;
		}

		/// <summary>Does nothing.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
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
		/// <summary>Null: bundles hold nothing.</summary>
		public Object asset
		{
			get { return null; }
		}
	}
}
