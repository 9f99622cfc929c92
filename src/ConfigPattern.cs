using UnityEngine;

/// <summary>
/// Config singleton: T1 is the config class itself, T2 the ScriptableObject asset holding its data.
/// The asset ships under Resources with the config class name as path ("ClubConfig", ...), and is
/// loaded the first time Instance is read.
/// </summary>
public class ConfigPattern<T1, T2>
	where T1 : ConfigPattern<T1, T2>, new()
	where T2 : ScriptableObject
{
	#region Members
	private static T1 _instance;

	/// <summary>
	/// The loaded asset, or null while nothing is loaded.
	/// </summary>
	protected T2 _config;
	#endregion

	#region Properties
	/// <summary>
	/// The config singleton. Created and loaded on first use.
	/// </summary>
	public static T1 Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T1();
				_instance.LoadConfig();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The loaded asset, or null while nothing is loaded.
	/// </summary>
	public T2 Config
	{
		get { return _config; }
	}

	/// <summary>
	/// Name of the asset: its Resources path and its bundle id.
	/// </summary>
	protected string AssetName
	{
		get { return typeof(T1).Name; }
	}
	#endregion

	#region Loading
	/// <summary>
	/// Loads the asset that ships with the game.
	/// </summary>
	public virtual void LoadConfig()
	{
		_config = Resources.Load(AssetName, typeof(T2)) as T2;
	}

	/// <summary>
	/// Drops the loaded asset.
	/// </summary>
	public virtual void UnloadConfig()
	{
		_config = null;
	}

	/// <summary>
	/// True once an asset is loaded.
	/// </summary>
	public virtual bool IsLoaded()
	{
		return _config != null;
	}
	#endregion
}
