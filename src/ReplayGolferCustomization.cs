/*
 * Serializable copy of the golfer's gender and parts for replays.
 */
using UnityEngine;

[System.Serializable]  
public class ReplayGolferCustomization
{
  public Customization.GolferParts PlayerParts;
  public GolferGender PlayerGender;

  public ReplayGolferCustomization()
  {
    
  }
}
