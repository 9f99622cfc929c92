/*
 * Copies the current platform's game, secret and API keys into the GameAnalytics settings and
 * registers the game and secret keys for submission. It does nothing when no platform config is
 * selected.
 */
using UnityEngine;
using GameAnalyticsSDK.Setup;

public class GAPlatformConfig : PlatformConfigPattern<GAPlatformConfig, UnityGAPlatformConfig, UnityGAPlatformConfig.Setting, UnityGAPlatformConfig.PlatFormConfig>
{
    public void InitGASetting()
    {
        if (CurrentPlatformConfig != null)
        {
            GA.SettingsGA.GameKey = CurrentPlatformConfig.GameKey;
            GA.SettingsGA.SecretKey = CurrentPlatformConfig.SecretKey;
            GA.SettingsGA.ApiKey = CurrentPlatformConfig.ApiKey;

            GA.API.Submit.SetupKeys(GA.SettingsGA.GameKey, GA.SettingsGA.SecretKey);
        }
    }
}
