/*
 * A debug page that ties flags in Cheats to sliders used as on/off switches. OnOpen positions each
 * slider from its flag, and each change handler writes the flag back, treating exactly 0 as off.
 * Flags named Disable are inverted, so the slider shows whether the feature is active. The best
 * and worst snap control flags are kept from both being on by moving the opposite slider.
 */
using UnityEngine;

public class DebugMenuPage1 : DebugMenuPageBase
{
    public UIInitSlider WindSlider;
    public UIInitSlider SpinSlider;
    public UIInitSlider SideSpinSlider;
    public UIInitSlider ControlSpinSlider;
    public UIInitSlider LieSpinSlider;
    public UIInitSlider LiePenaltySlider;
    public UIInitSlider FullSnapPowerSlider;
    public UIInitSlider FullSpinRatioSlider;
    public UIInitSlider TargetStaySlider;
    public UIInitSlider WorstSnapControlSlider;
    public UIInitSlider BestSnapControlSlider;
    public UIInitSlider ShowPhysicsInfoSlider;

    public override void OnOpen()
    {
      // Inverted display: a disabled feature shows 0, so a slider at 1 means the feature is
      // active.
      WindSlider.InitSliderValue(Cheats.DisableWind ? 0.0f : 1.0f);
      SpinSlider.InitSliderValue(Cheats.DisableSpin ? 0.0f : 1.0f);
      SideSpinSlider.InitSliderValue(Cheats.DisableSideSpin ? 0.0f : 1.0f);
      ControlSpinSlider.InitSliderValue(Cheats.DisableSnapControlSpin ? 0.0f : 1.0f);
      LieSpinSlider.InitSliderValue(Cheats.DisableLieSpin ? 0.0f : 1.0f);
      LiePenaltySlider.InitSliderValue(Cheats.DisableLiePenalty ? 0.0f : 1.0f);
      FullSnapPowerSlider.InitSliderValue(Cheats.EnableFullSnapPower ? 1.0f : 0.0f);
      FullSpinRatioSlider.InitSliderValue(Cheats.EnableFullSpinRatio ? 1.0f : 0.0f);
      TargetStaySlider.InitSliderValue(Cheats.EnableTargetStaysAfterShot ? 1.0f : 0.0f);
      WorstSnapControlSlider.InitSliderValue(Cheats.EnableWorstSnapControl ? 1.0f : 0.0f);
      BestSnapControlSlider.InitSliderValue(Cheats.EnableBestSnapControl ? 1.0f : 0.0f);
        // Enable flags map directly: true shows 1 and false shows 0.
        ShowPhysicsInfoSlider.InitSliderValue(Cheats.ShowPhysicsInfo ? 1.0f : 0.0f);
    }

    public void OnWindSliderChange(float sliderValue)
    {
      // Only an exact 0 disables wind. Any other value, such as 0.5, leaves it enabled.
      Cheats.DisableWind = sliderValue == 0.0f ? true : false;
    }

    public void OnSideSpinSliderChange(float sliderValue)
    {
      Cheats.DisableSideSpin = sliderValue == 0.0f ? true : false;
    }

    public void OnSpinSliderChange(float sliderValue)
    {
      Cheats.DisableSpin = sliderValue == 0.0f ? true : false;
    }

    public void OnControlSpinSliderChange(float sliderValue)
    {
      Cheats.DisableSnapControlSpin = sliderValue == 0.0f ? true : false;
    }

    public void OnLieSpinSliderChange(float sliderValue)
    {
      Cheats.DisableLieSpin = sliderValue == 0.0f ? true : false;
    }

    public void OnLiePenaltySliderChange(float sliderValue)
    {
      Cheats.DisableLiePenalty = sliderValue == 0.0f ? true : false;
    }

    public void OnFullSnapPowerSliderChange(float sliderValue)
    {
      // Here the mapping is direct: any nonzero value turns the cheat on.
      Cheats.EnableFullSnapPower = sliderValue == 0.0f ? false : true;
    }



    public void OnBestSnapControlSliderChange(float sliderValue)
    {
      // Turning best on forces worst off and moves the worst slider to 0. Turning best off leaves
      // worst as it is, so both may end up off.
      Cheats.EnableBestSnapControl = sliderValue == 0.0f ? false : true;
      if (Cheats.EnableBestSnapControl)
      {
        Cheats.EnableWorstSnapControl = !Cheats.EnableBestSnapControl;
        WorstSnapControlSlider.ChangeSliderValue(Cheats.EnableWorstSnapControl ? 1.0f : 0.0f);
      }
    }

    public void OnWorstSnapControlSliderChange(float sliderValue)
    {
      // Mirror of the best handler: turning worst on clears best and moves its slider to 0.
      Cheats.EnableWorstSnapControl = sliderValue == 0.0f ? false : true;
      if (Cheats.EnableWorstSnapControl)
      {
        Cheats.EnableBestSnapControl = !Cheats.EnableWorstSnapControl;
        BestSnapControlSlider.ChangeSliderValue(Cheats.EnableBestSnapControl ? 1.0f : 0.0f);
      }
    }

    public void OnFullSpinRatioSliderChange(float sliderValue)
    {
      Cheats.EnableFullSpinRatio = sliderValue == 0.0f ? false : true;
    }

    public void OnTargetStaySliderChange(float sliderValue)
    {
      Cheats.EnableTargetStaysAfterShot = sliderValue == 0.0f ? false : true;
    }
    public void OnShowPhysicsInfoChange(float sliderValue)
    {
        // Same rule as the other Enable flags: 0 is off and anything else is on.
        Cheats.ShowPhysicsInfo = sliderValue == 0.0f ? false : true;
    }
}
