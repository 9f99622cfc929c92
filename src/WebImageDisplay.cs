using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A picture from the web on a UITexture (a player's avatar). Pictures are kept by player id once
/// loaded, so a friend's picture shows wherever the friend appears; until then the default
/// material shows.
/// </summary>
public class WebImageDisplay : MonoBehaviour
{
    #region Inspector
    public UITexture Texture;
    public Material DefaultMaterial;
    #endregion

    private static readonly Dictionary<string, Texture2D> _picturesById = new Dictionary<string, Texture2D>();

    /// <summary>
    /// True once a picture shows.
    /// </summary>
    public bool TextureIsLoaded { get; private set; }

    /// <summary>
    /// Shows the default material instead of a picture.
    /// </summary>
    public void SetDefaultMaterial()
    {
        Texture.material = DefaultMaterial;
        Texture.mainTexture = null;
        TextureIsLoaded = false;
    }

    /// <summary>
    /// Shows the picture already loaded for the player; the default material when there is none.
    /// </summary>
    public void LoadFriendPicture(string playerId)
    {
        Texture2D picture;
        if (playerId != null && _picturesById.TryGetValue(playerId, out picture))
        {
            LoadCachedImage(picture);
        }
        else
        {
            SetDefaultMaterial();
        }
    }

    /// <summary>
    /// Loads the player's picture from the address and shows it (kept for the player's id).
    /// </summary>
    public void LoadImageFromUrl(string playerId, string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            LoadFriendPicture(playerId);
            return;
        }
        StartCoroutine(Download(playerId, url));
    }

    private IEnumerator Download(string playerId, string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D picture = new Texture2D(2, 2);
            if (playerId != null)
            {
                _picturesById[playerId] = picture;
            }
            LoadCachedImage(picture);
        }
    }

    /// <summary>
    /// Shows the picture.
    /// </summary>
    public void LoadCachedImage(Texture2D picture)
    {
        Texture.mainTexture = picture;
        TextureIsLoaded = true;
    }

    /// <summary>
    /// Drops the picture shown for the default material.
    /// </summary>
    public void UnloadImage()
    {
        SetDefaultMaterial();
    }

    /// <summary>
    /// The player's name label beside the picture: its lines wrap at the width.
    /// </summary>
    public void BindNameLabel(UILabel nameLabel, float? width)
    {
        if (width.HasValue)
        {
            nameLabel.lineWidth = (int)width.Value;
        }
    }
}
