// Stand-in for NGUI: UISprite, a widget showing one sprite of an atlas (nothing is drawn).
/// <summary>
/// A sprite widget: the name of its sprite.
/// </summary>
public class UISprite : UIWidget
{
    /// <summary>
    /// Name of the sprite shown.
    /// </summary>
    public string spriteName;
}
