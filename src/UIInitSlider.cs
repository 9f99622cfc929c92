using UnityEngine;

/// <summary>
/// A switch of a debug menu page: a slider set from the game's state. InitSliderValue only shows
/// the value; ChangeSliderValue also tells the page, as a move of the slider would.
/// </summary>
public class UIInitSlider : MonoBehaviour
{
    #region Inspector
    public UISlider Slider;
    /// <summary>
    /// Receives FunctionName(float) when the value changes.
    /// </summary>
    public GameObject EventReceiver;
    public string FunctionName;
    #endregion

    public void InitSliderValue(float value)
    {
        Slider.sliderValue = value;
    }

    public void ChangeSliderValue(float value)
    {
        Slider.sliderValue = value;
        EventReceiver.SendMessage(FunctionName, value, SendMessageOptions.DontRequireReceiver);
    }
}
