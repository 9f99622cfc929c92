// Stand-in for NGUI: UIAnchor, which would pin its object to a side of the screen (it holds its offsets).
using UnityEngine;

/// <summary>
/// Anchor of an object to the screen: its offsets.
/// </summary>
public class UIAnchor : MonoBehaviour
{
    /// <summary>
    /// Offset relative to the screen's size.
    /// </summary>
    public Vector2 relativeOffset = Vector2.zero;

    /// <summary>
    /// Offset in pixels.
    /// </summary>
    public Vector2 pixelOffset = Vector2.zero;
}
