// Stand-in for NGUI: UIPanel, the container that would draw its widgets (it holds its alpha and clipping).
using UnityEngine;

/// <summary>
/// Container of widgets: its alpha and clipping rectangle.
/// </summary>
public class UIPanel : MonoBehaviour
{
    /// <summary>
    /// Alpha applied to all the panel's widgets.
    /// </summary>
    public float alpha = 1f;

    /// <summary>
    /// Clipping rectangle: centre x, centre y, width, height.
    /// </summary>
    public Vector4 clipRange;
}
