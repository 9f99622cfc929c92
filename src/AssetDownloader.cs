using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the game's text assets ready at start: the copies shipped under Resources are preloaded.
/// The game names no remote text asset, so nothing is left to fetch and the download is complete
/// as soon as the preload is.
/// </summary>
public class AssetDownloader : UnityService<AssetDownloader>
{
    #region Members
    private const string kTextAssetsPath = "TextAssets/";

    private Dictionary<TextAssetLoader.Category, TextAsset> _textAssets = new Dictionary<TextAssetLoader.Category, TextAsset>();
    private bool _preloadCompleted;
    #endregion

    #region Interface
    /// <summary>
    /// Starts again: preloads the shipped text assets.
    /// </summary>
    public void Reset()
    {
        _textAssets.Clear();
        _preloadCompleted = false;

        foreach (TextAssetLoader.Category category in System.Enum.GetValues(typeof(TextAssetLoader.Category)))
        {
            TextAsset local = Resources.Load(kTextAssetsPath + category, typeof(TextAsset)) as TextAsset;
            if (local != null)
            {
                _textAssets[category] = local;
            }
        }
        _preloadCompleted = true;
    }

    /// <summary>True when nothing is left to fetch.</summary>
    public bool IsDownloadCompleted()
    {
        return _preloadCompleted;
    }

    /// <summary>True once the shipped text assets are loaded.</summary>
    public bool IsPreloadCompleted()
    {
        return _preloadCompleted;
    }

    /// <summary>
    /// The text asset of a category, or null when the game ships none.
    /// </summary>
    public TextAsset GetTextAsset(TextAssetLoader.Category category)
    {
        TextAsset asset;
        return _textAssets.TryGetValue(category, out asset) ? asset : null;
    }
    #endregion
}
