using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from Resources and keeps them, so they can all be released together.
/// </summary>
public class ResourcesLoader
{
	private List<Object> _loadedAssets = new List<Object>();

	/// <summary>
	/// Loads the asset at this Resources path; null when there is none.
	/// </summary>
	public T Load<T>(string path) where T : Object
	{
		T asset = Resources.Load(path, typeof(T)) as T;
		if (asset != null)
		{
			_loadedAssets.Add(asset);
		}
		return asset;
	}

	/// <summary>
	/// Releases every asset loaded so far.
	/// </summary>
	public void UnloadAll()
	{
		foreach (Object asset in _loadedAssets)
		{
			Resources.UnloadAsset(asset);
		}
		_loadedAssets.Clear();
	}
}
