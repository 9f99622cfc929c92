using System;
using UnityEngine;

/// <summary>
/// Config whose asset can be updated by a downloaded bundle of the same name. A bundle already in
/// the local cache is loaded through the bundle system; with no downloaded bundle, or when that
/// load fails, the copy that ships under Resources is used.
/// </summary>
public class DownloadableConfig<T1, T2> : ConfigPattern<T1, T2>
	where T1 : DownloadableConfig<T1, T2>, new()
	where T2 : ScriptableObject
{
	#region Loading
	/// <summary>
	/// Loads the downloaded bundle when there is one, else the local copy.
	/// </summary>
	public override void LoadConfig()
	{
		BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(AssetName, true);
		if (bundleInfo != null && bundleInfo.HasLocalBundle && !bundleInfo.IsInitialAsset)
		{
			UnityService<BundleDownloadManager>.Instance.LoadBundle(AssetName, false, OnLoadConfigSucceeded, OnLoadConfigFailed);
		}
		else
		{
			LoadLocalConfig();
		}
	}

	/// <summary>
	/// Takes the asset of a loaded bundle (the local copy comes as an initial bundle holding it).
	/// Subclasses finish their set-up here.
	/// </summary>
	protected virtual void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData)
	{
		_config = bundleInfo.Asset as T2;
	}

	private void OnLoadConfigFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		Debug.LogWarning(AssetName + ": downloaded config failed to load (" + error + "), using the local copy.");
		LoadLocalConfig();
	}

	private void LoadLocalConfig()
	{
		_config = Resources.Load(AssetName, typeof(T2)) as T2;
		if (_config != null)
		{
			BundleInfo bundleInfo = new BundleInfo(AssetName, null, AssetName, BundleInfo.BundleTypes.NotAvailable, typeof(T2),
			                                       false, true, true, null, 0, DateTime.UtcNow, null, null, null);
			bundleInfo.Asset = _config;
			OnLoadConfigSucceeded(bundleInfo, null);
		}
	}
	#endregion
}
