/*
 * Serializable ScriptableObject data for GameAnalytics: a list of named settings, each holding
 * game, secret and API keys per RuntimePlatform. The nested types implement the
 * IUnityPlatformConfig, ISetting and IPlatformConfig interfaces that GAPlatformConfig's generic
 * base is built on. GAPlatformConfig.InitGASetting reads the keys from the selected platform
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnityGAPlatformConfig : ScriptableObject, IUnityPlatformConfig<UnityGAPlatformConfig.Setting>
{
    [System.Serializable]
    public class PlatFormConfig : IPlatformConfig
    {
        public RuntimePlatform Platform;
        public string GameKey = string.Empty;
        public string SecretKey = string.Empty;
        public string ApiKey = string.Empty;

        public RuntimePlatform GetPlatform()
        {
            return Platform;
        }
    }

    [System.Serializable]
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

    public List<Setting> GetSettingList()
    {
        return SettingList;
    }
    #endregion
}
