using UnityEngine;

/// <summary>
/// The smart tip of the loading screen: a tip chosen from the player's stars and unlocked
/// courses (SmartTipsDataSettings), its text and its illustration. The illustration comes from
/// Resources, or from its bundle for a downloaded tip, and is ready once loaded.
/// </summary>
public class SmartTipDisplay : MonoBehaviour
{
    /// <summary>
    /// Resources folder of the tips' illustrations that ship with the game.
    /// </summary>
    private const string kTextureFolder = "GUI/SmartTips/Textures/";

    public UILabel TipLabel;
    public UITexture TipTexture;

    private TextureInfo _tipTextureInfo;

    /// <summary>
    /// True once the illustration of the current tip is loaded.
    /// </summary>
    public bool IsCurrentSmartTipReady()
    {
        return _tipTextureInfo != null && _tipTextureInfo.IsLoaded();
    }

    /// <summary>
    /// Picks a tip for starCount stars, among the tips that the furthest unlocked course (society,
    /// club then tour are courses 0, 1 and 2) allows, shows its text and starts loading its
    /// illustration.
    /// </summary>
    public void SetSmartTipFromLevel(int starCount, bool society, bool club, bool tour)
    {
        int courseIndex = tour ? 2 : (club ? 1 : (society ? 0 : -1));
        SmartTipsData tip = ConfigPattern<SmartTipsDataSettings, SmartTipsSettings>.Instance.GetSmartTipsData(starCount, courseIndex);
        // No tip matches the stars and courses: none is shown.
        if (tip == null)
        {
            TipLabel.text = string.Empty;
            return;
        }

        TipLabel.text = Localization.instance.Get(tip.Id);
        TipTexture.transform.localScale = tip.IllustrationSize;

        UnloadTexture();
        if (tip.IsBundle)
        {
            _tipTextureInfo = new TextureInfo(tip.TextureName, TextureInfo.AssetLocation.Bundle);
        }
        else
        {
            _tipTextureInfo = new TextureInfo(kTextureFolder + tip.TextureName, TextureInfo.AssetLocation.Resource);
        }
        _tipTextureInfo.Load();
    }

    void Update()
    {
        // A bundle loads later than the call, so the texture is put on the widget once it is there.
        if (IsCurrentSmartTipReady() && TipTexture.mainTexture != _tipTextureInfo.LoadedTexture)
        {
            TipTexture.mainTexture = _tipTextureInfo.LoadedTexture;
        }
    }

    void OnDestroy()
    {
        UnloadTexture();
    }

    private void UnloadTexture()
    {
        if (_tipTextureInfo != null)
        {
            _tipTextureInfo.Unload();
            _tipTextureInfo = null;
        }
    }
}
