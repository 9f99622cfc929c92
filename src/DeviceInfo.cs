using UnityEngine;

/// <summary>
/// What the screen of the device allows: HD art and the iPhone X safe area.
/// </summary>
public static class DeviceInfo
{
    /// <summary>
    /// Shorter screen side from which the HD atlases and textures are used.
    /// </summary>
    private const int kHDMinShortSide = 640;

    /// <summary>
    /// Screen of the iPhone X family in pixels (either orientation).
    /// </summary>
    private const int kIphoneXLongSide = 2436;
    private const int kIphoneXShortSide = 1125;

    public static bool IsHD()
    {
        return Mathf.Min(Screen.width, Screen.height) >= kHDMinShortSide;
    }

    /// <summary>
    /// True on an iPhone X screen, whose notch needs the anchors moved.
    /// </summary>
    public static bool IsIphoneX
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer &&
                   Mathf.Max(Screen.width, Screen.height) == kIphoneXLongSide &&
                   Mathf.Min(Screen.width, Screen.height) == kIphoneXShortSide;
        }
    }
}
