/*
 * Loads power-up stats through the downloadable config base; after a successful load it fills each
 * entry's localized name from its type, and lookups search the list by type.
 */
using System;
using UnityEngine;

/// <summary> Downloadable config handler for power-up stats. </summary>
public class PowerUpConfig : DownloadableConfig<PowerUpConfig, UnityPowerUpConfig>
{
    #region DOWNLOADABLECONFIG
    /// <summary> Triggers upon successful load completion. </summary>
    protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData)
    {
        base.OnLoadConfigSucceeded(bundleInfo, customData);

        // A config without a stat list is accepted and left unnamed.
        if (Config.PowerUpStatList != null)
        {
            foreach (PowerUpStats stat in Config.PowerUpStatList)
            {
                stat.LocalizeName = stat.Type.ToName();
            }
        }
    }
    #endregion

    #region PUBLIC INTERFACE
    #region IN-BUILD ASSET PATH
    public int GetCost(PowerUpType type)
    {
        PowerUpStats stats = GetStats(type);
        if (stats != null)
        {
            return stats.Cost;
        }
        // A type with no stats entry costs 0.
        return 0;
    }

    public PowerUpStats GetStats(PowerUpType type)
    {
        // Returns the first entry with a matching type, or null when none matches.
        return Config.PowerUpStatList.Find(x => x.Type == type);
    }
    #endregion
    #endregion
}
