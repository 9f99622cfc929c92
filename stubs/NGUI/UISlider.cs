// Stand-in for NGUI: UISlider, which holds its value (nothing is drawn).
using UnityEngine;

/// <summary>
/// A slider: its value and the transform of its filled part.
/// </summary>
public class UISlider : MonoBehaviour
{
    /// <summary>
    /// Transform of the slider's filled part.
    /// </summary>
    public Transform foreground;

    /// <summary>
    /// Value of the slider, 0 to 1.
    /// </summary>
    public float sliderValue = 1f;
}
