// Stand-in for NGUI: UILabel, a text widget that holds its text (nothing is drawn).
/// <summary>
/// A text widget: its text, font and line width.
/// </summary>
public class UILabel : UIWidget
{
    /// <summary>
    /// The label's text.
    /// </summary>
    public string text = "";

    /// <summary>
    /// Font of the label.
    /// </summary>
    public UIFont font;

    /// <summary>
    /// Width at which lines wrap, in pixels; 0 for no wrapping.
    /// </summary>
    public int lineWidth;

    /// <summary>
    /// Largest scale the label takes when it shrinks its text to fit.
    /// </summary>
    public float maxScaleWhenShrinkToFit = 1f;
}
