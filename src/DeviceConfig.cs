using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells which class the running device belongs to, from its graphics device version.
/// </summary>
public class DeviceConfig : ConfigPattern<DeviceConfig, UnityDeviceConfig>
{
	/// <summary>
	/// The device gets the lightest settings.
	/// </summary>
	public bool IsLowEndDevice()
	{
		return Matches(Config.LowEndDevices);
	}

	/// <summary>
	/// The device draws blob shadows instead of real ones.
	/// </summary>
	public bool IsMidLevelBlobShadowDevice()
	{
		return Matches(Config.MidLevelBlobShadowDevices);
	}

	/// <summary>
	/// The game is not optimized for the device; the player is told so.
	/// </summary>
	public bool IsNotOptimizedDevice()
	{
		return Matches(Config.NotOptimizedDevices);
	}

	private bool Matches(List<string> devices)
	{
		string deviceVersion = SystemInfo.graphicsDeviceVersion;
		return !string.IsNullOrEmpty(deviceVersion) && devices.Exists(x => deviceVersion.Contains(x));
	}
}
