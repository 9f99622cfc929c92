// Stand-in for NGUI: UIWidget, the base of drawn widgets (here it only holds its state; nothing is drawn).
using UnityEngine;

/// <summary>
/// A widget: its colour (alpha included) and material. Nothing is drawn.
/// </summary>
public class UIWidget : MonoBehaviour
{
    /// <summary>
    /// Colour of the widget.
    /// </summary>
    public Color color = Color.white;

    /// <summary>
    /// Alpha of the widget's colour.
    /// </summary>
    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>
    /// Material the widget would be drawn with.
    /// </summary>
    public Material material;

    /// <summary>
    /// The widget's transform.
    /// </summary>
    public Transform cachedTransform
    {
        get { return transform; }
    }

    /// <summary>
    /// Would resize the widget to its texture's pixels; nothing is drawn, so nothing changes.
    /// </summary>
    public void MakePixelPerfect()
    {
    }

    /// <summary>
    /// Would mark the widget for redrawing; nothing is drawn.
    /// </summary>
    public void MarkAsChanged()
    {
    }
}
