/*
 * After the base load, copies the verbose-log flag to SwrveLog and sets the SDK config's app store
 * to "google".
 */
using UnityEngine;
using Swrve;

public class SwrvePlatformConfig : PlatformConfigPattern<SwrvePlatformConfig, UnitySwrvePlatformConfig, UnitySwrvePlatformConfig.Setting, UnitySwrvePlatformConfig.PlatFormConfig>
{
    public override void LoadConfig()
    {
        base.LoadConfig();

        SwrveLog.Verbose = Config.LogVerbose;
        Config.SdkConfig.AppStore = "google";
    }
}
