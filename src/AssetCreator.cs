using UnityEngine;

/// <summary>
/// Reads the game's settings assets from Resources.
/// </summary>
public static class AssetCreator
{
    /// <summary>
    /// The asset at the given Resources path, or null when there is none of that type.
    /// </summary>
    public static T GetAsset<T>(string assetPath) where T : Object
    {
        return Resources.Load(assetPath, typeof(T)) as T;
    }
}
