/*
 * Serializable ScriptableObject data for Swrve, shaped like the GameAnalytics asset: named
 * settings holding an app id and API key per RuntimePlatform. It also carries a verbose-log flag
 * and a SwrveConfig instance. SwrvePlatformConfig.LoadConfig uses both after loading: it copies
 * the flag to SwrveLog and sets the config's app store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitySwrvePlatformConfig : ScriptableObject, IUnityPlatformConfig<UnitySwrvePlatformConfig.Setting>
{
    public bool LogVerbose = false;

    [Serializable]
    public class PlatFormConfig : IPlatformConfig
    {
        public RuntimePlatform Platform;
        public int AppId;
        public string ApiKey = string.Empty;

        public RuntimePlatform GetPlatform()
        {
            return Platform;
        }
    }

    [Serializable]
    public class Setting : ISetting<PlatFormConfig>
    {
        public string Name;
        public List<PlatFormConfig> PlatformConfigList;

        public string GetName()
        {
            return Name;
        }

        public List<PlatFormConfig> GetPlatformConfigList()
        {
            return PlatformConfigList;
        }
    }

    #region implement IUnityPlatformConfig interface
    public List<Setting> SettingList = new List<Setting>();

    public Swrve.SwrveConfig SdkConfig = new Swrve.SwrveConfig();

    public List<Setting> GetSettingList()
    {
        return SettingList;
    }
    #endregion
}
