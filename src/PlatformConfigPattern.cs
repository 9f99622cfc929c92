using UnityEngine;

/// <summary>
/// Config whose asset (T2) lists named settings (T3), each with one entry (T4) per platform. The
/// first setting is the active one; CurrentPlatformConfig is its entry for the running platform.
/// </summary>
public class PlatformConfigPattern<T1, T2, T3, T4> : ConfigPattern<T1, T2>
	where T1 : PlatformConfigPattern<T1, T2, T3, T4>, new()
	where T2 : ScriptableObject, IUnityPlatformConfig<T3>
	where T3 : ISetting<T4>
	where T4 : class, IPlatformConfig
{
	#region Members
	private T4 _currentPlatformConfig;
	#endregion

	#region Properties
	/// <summary>
	/// The active setting's entry for the running platform, or null when it has none.
	/// </summary>
	public T4 CurrentPlatformConfig
	{
		get { return _currentPlatformConfig; }
	}
	#endregion

	#region Loading
	/// <summary>
	/// Loads the asset and picks the entry for the running platform.
	/// </summary>
	public override void LoadConfig()
	{
		base.LoadConfig();

		_currentPlatformConfig = null;
		if (_config == null || _config.GetSettingList() == null || _config.GetSettingList().Count == 0)
		{
			return;
		}

		T3 setting = _config.GetSettingList()[0];
		if (setting.GetPlatformConfigList() != null)
		{
			_currentPlatformConfig = setting.GetPlatformConfigList().Find(x => x.GetPlatform() == Application.platform);
		}
	}
	#endregion
}
