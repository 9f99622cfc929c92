/*
 * Shows the info screen for the current course. On awake it logs the menu visit and loads the
 * large course texture for the course index held in TransientDataManager. Its handlers request the
 * IAP shop, GearUp or Map context.
 */
using UnityEngine;

public class LevelInfoMenu : BaseMenu
{
   public CourseTextureSwitcher CourseTexture;

   private void Awake()
   {
      UnityService<MarketingServices>.Instance.LogVisitMenu("LevelInfo");
      CourseTexture.SetCourseTexture("GUI/Texture/ScreenCourseBig_", UnityService<TransientDataManager>.Instance.CurrentCourseIndex, false);
   }

   public void OnDestroy()
   {
      CourseTexture = null;
   }
   
   protected override void Update()
   {
      base.Update();

      // Escape acts like the back button, except while a message popup is showing, so an Escape
      // press over a popup doesn't leave this screen.
      if (Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing())
      {
         OnBackSelected();
      }
   }

   // USER CLICK EVENTS
   //##################################################
   public void OnCurrencySelected()
   {
      RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
   }

   private void OnPlaySelected()
   {
      if(InputSelected != null)
      {
         // LevelInfo is stored as the previous context before the GearUp transition is requested.
         // The first-hole FTUE start event is logged on the way.
         UnityService<TransientDataManager>.Instance.PreviousContextID = GameFlowContextGroup.ContextID.LevelInfo;
         UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEHole1Start);
         RequestContextTransition(GameFlowContextGroup.ContextID.GearUp);
      }
   }
   
   private void OnBackSelected()
   {
      if(InputSelected != null)
      {
         RequestContextTransition(GameFlowContextGroup.ContextID.Map);
      }
   }
}
