/*
 * Shows a course's unlock requirement. When it is completed, only the complete icon appears;
 * otherwise a "current/required" star count and a slider filled by their ratio appear. The whole
 * slot is then activated.
 */
using UnityEngine;

public class CourseRestrictionSlot : MonoBehaviour {

    public UILabel Description;
    public UISprite CompleteIcon;
    public UILabel StarRemaining;
    public UISlider Slider;

    public void InitInfo(string description, bool isCompleted, int starNeeded, int starRequierement)
    {
        this.Description.text = description;

        if (isCompleted)
        {
            CompleteIcon.enabled = true;
            StarRemaining.enabled = false;
            Slider.gameObject.SetActive(false);
        }
        else
        {
            CompleteIcon.enabled = false;
            StarRemaining.text = starNeeded.ToString() + "/" + starRequierement.ToString();
            StarRemaining.enabled = true;
            // Float division gives the fill fraction; for example, 12 of 30 stars sets the slider
            // to 0.4.
            float sliderValue = (float) starNeeded / (float) starRequierement;
            Slider.sliderValue = sliderValue;
            Slider.gameObject.SetActive(true);
        }

        EnableSlot(true);
    }

    public void EnableSlot(bool enable)
    {
        gameObject.SetActive(enable);
        return;
    }

    public void OnDestroy()
    {
        CompleteIcon = null;
        Slider = null;
    }
}
