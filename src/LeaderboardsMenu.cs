/*
 * Blanks every label of each leaderboard row and of the player's own row when the object awakes,
 * and fills the accessing and back labels with localized text. The back handler returns to the map
 * context.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardsMenu : BaseMenu
{
   public List<LeaderboardDisplayItem> LeaderboardDisplayItems;
   public LeaderboardDisplayItem PersonalDisplayItem;
   public UILabel AccessingLabel;
   public UILabel BackButtonLabel;

   void Awake()
   {
      // An empty list skips the loop. A null list would throw before the personal row is cleared.
      foreach (LeaderboardDisplayItem item in LeaderboardDisplayItems)
      {
         item.Rank.text = string.Empty;
         item.PlayerName.text = string.Empty;
         item.CourseScore.text = string.Empty;
         item.CoursePoints.text = string.Empty;
         item.CourseStars.text = string.Empty;
      }
      PersonalDisplayItem.Rank.text = string.Empty;
      PersonalDisplayItem.PlayerName.text = string.Empty;
      PersonalDisplayItem.CourseScore.text = string.Empty;
      PersonalDisplayItem.CoursePoints.text = string.Empty;
      PersonalDisplayItem.CourseStars.text = string.Empty;
      AccessingLabel.text = Localization.instance.Get("id_leaderboard_accessing");
      BackButtonLabel.text = Localization.instance.Get("id_common_back");
   }

   private void OnBackSelected()
   {
      if (InputSelected != null)
      {
         // Back is honored only while InputSelected is set. Otherwise the call does nothing.
         RequestContextTransition(GameFlowContextGroup.ContextID.Map);
      }
   }
}
