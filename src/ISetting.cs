/*
 * Generic setting contracts: a setting has a name and a list of platform configs, and each config
 * yields a list of entries.
 */
using System.Collections.Generic;

public interface IUnityPlatformConfig<T>
{
    List<T> GetSettingList();
}

public interface ISetting<T>
{
    string GetName();
    List<T> GetPlatformConfigList();
}
