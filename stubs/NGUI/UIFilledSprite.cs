// Stand-in for NGUI: UIFilledSprite, a sprite filled in part (nothing is drawn).
/// <summary>
/// A sprite shown filled up to <see cref="fillAmount"/>.
/// </summary>
public class UIFilledSprite : UISprite
{
    /// <summary>
    /// Part of the sprite shown, 0 to 1.
    /// </summary>
    public float fillAmount = 1f;
}
