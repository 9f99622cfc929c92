using UnityEngine;

/// <summary>
/// Config that starts from the copy shipped under Resources and then asks the bundle system for a
/// newer bundle of the same name, which replaces the local data when it arrives.
/// </summary>
public class AutoUpdateConfig<T1, T2> : ConfigPattern<T1, T2>
	where T1 : AutoUpdateConfig<T1, T2>, new()
	where T2 : ScriptableObject
{
	#region Loading
	/// <summary>
	/// Loads the local copy, then requests the remote one.
	/// </summary>
	public override void LoadConfig()
	{
		base.LoadConfig();
		if (_config != null)
		{
			OnLocalConfigLoaded();
		}

		UnityService<BundleDownloadManager>.Instance.LoadBundle(AssetName, true, OnRemoteBundleLoaded, OnRemoteBundleFailed);
	}

	/// <summary>
	/// Called once the local copy is in _config.
	/// </summary>
	protected virtual void OnLocalConfigLoaded()
	{
	}

	/// <summary>
	/// Called once a remote copy has replaced _config.
	/// </summary>
	protected virtual void OnRemoteConfigLoaded()
	{
	}

	private void OnRemoteBundleLoaded(BundleInfo bundleInfo, object customData)
	{
		T2 remote = bundleInfo.Asset as T2;
		if (remote != null)
		{
			_config = remote;
			OnRemoteConfigLoaded();
		}
	}

	private void OnRemoteBundleFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		// The local copy stays in use.
	}
	#endregion
}
