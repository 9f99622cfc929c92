// Stand-in for NGUI: UISlicedSprite, a nine-sliced sprite (nothing is drawn).
/// <summary>
/// A sprite drawn in nine slices.
/// </summary>
public class UISlicedSprite : UISprite
{
}
