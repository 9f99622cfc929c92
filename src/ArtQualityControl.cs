using UnityEngine;

/// <summary>
/// Chooses the art quality for the device when the game starts, and on low-end devices frees the
/// art left unused once a level is ready.
/// </summary>
public class ArtQualityControl : UnityService<ArtQualityControl>
{
    private bool _isLowQuality;

    /// <summary>
    /// Picks the quality from the device config.
    /// </summary>
    public void OnGameStart()
    {
        _isLowQuality = ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.IsLowEndDevice();
    }

    /// <summary>
    /// A level finished loading: low quality frees the assets it no longer uses.
    /// </summary>
    public void OnLevelReady()
    {
        if (_isLowQuality)
        {
            Resources.UnloadUnusedAssets();
        }
    }
}
