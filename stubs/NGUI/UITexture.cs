// Stand-in for NGUI: UITexture, a widget showing a whole texture (nothing is drawn).
using UnityEngine;

/// <summary>
/// A widget showing one texture.
/// </summary>
public class UITexture : UIWidget
{
    /// <summary>
    /// The texture shown.
    /// </summary>
    public Texture mainTexture;
}
