/*
 * Runs the loading screen shown before a hole, choosing a standard or a versus layout by game
 * mode; Replay uses the versus layout. Awake fills the chosen layout from TransientDataManager,
 * PersistentManager and the current turn-based match, then logs the level start. Update counts
 * elapsed time and raises ReadyToFade once the course image (and, in the standard layout, the
 * smart tip) reports ready, or once three seconds pass. ReadyToFade is only ever set to true after
 * Awake.
 */
using UnityEngine;

public class LoadingMenu : MonoBehaviour
{
   /// <summary>
   /// Seconds after which ReadyToFade is raised even if the course image or smart tip never reports
   /// ready.
   /// </summary>
   private const float _failBundleTotalTimer = 3.0f;


   // Fields
   public GameObject StandardLoadingDisplayObject;
   public GameObject VersusLoadingDisplayObject;
   
   public UILabel TitleLabel;
   public UILabel SpinnerLabel;
   public UILabel LoadingProgressionLabel;

   public UILabel HoleNumberLabel;
   public SmartTipDisplay SmartTipDisplayObject;
   public UILabel CourseName;
   public UILabel LevelNumber;
   public CourseTextureSwitcher CourseImage;

   public GameObject RankedTitleTab;
   public GameObject FriendlyTitleTab;
   public UILabel VersusCourseNameLabel;
   public UILabel VersusParLabel;
   public UILabel VersusLengthLabel;
   public UILabel VersusTimeOfDayLabel;
   public UILabel VersusWindSpeedLabel;
   public UILabel VersusCupSizeLabel;
   public CourseTextureSwitcher VersusCourseImage;
   public WebImageDisplay VersusP1Image;
   public UISprite VersusP1RankMedal;
   public UILabel VersusP1NameLabel;
   public UILabel VersusP1RankLabel;
   public WebImageDisplay VersusP2Image;
   public UISprite VersusP2RankMedal;
   public UILabel VersusP2NameLabel;
   public UILabel VersusP2RankLabel;
   /// <summary>
   /// Width handed to each versus player picture when its name label is bound.
   /// </summary>
   public int NameWidth = 250;

   /// <summary>
   /// Latches to true; nothing in this class sets it back to false after Awake.
   /// </summary>
   private bool _readyToFade = false;
   public bool ReadyToFade { get { return _readyToFade; } }
   
   private float _failBundleCurrentTimer = 0.0f;
   /// <summary>
   /// Gates the timer and readiness checks in Update. It goes false as soon as readiness is
   /// reached, so those checks stop running.
   /// </summary>
   private bool _fadeOnce = true;
  
   void Awake()
   {
      _fadeOnce = true;

      _readyToFade = false;
      _failBundleCurrentTimer = 0.0f;
      
      // Versus and Replay both read the current turn-based match through VersusAwakeInitialize.
      // Every other mode gets the standard layout.
      if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus ||
         UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
      {
         VersusAwakeInitialize();
      }
      else
      {
         StandardAwakeInitialize();
      }
      
      // Logged for every mode, after the layout has been filled.
      UnityService<MarketingServices>.Instance.LogLevelStarted( UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber );
   }

   void Update()
   {
      if (_fadeOnce == true)
      {
         // Example: at 60 fps deltaTime is about 0.0167, so the timer passes 3.0 after roughly 180
         // frames. ReadyToFade then becomes true even if the image never loads.
         _failBundleCurrentTimer += Time.deltaTime;

         if (_failBundleCurrentTimer > _failBundleTotalTimer)
         {
            _readyToFade = true;
            _fadeOnce = false;
         }
         
         if ( UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus ||
              UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay )
         {
            // The versus layout waits only on its course image. The standard branch below also
            // waits for the smart tip.
            if ( VersusCourseImage.IsReady )
            {
               _readyToFade = true;
               _fadeOnce = false;
            }
         }
         else
         {
            if (CourseImage.IsReady && SmartTipDisplayObject.IsCurrentSmartTipReady())
            {
               _readyToFade = true;
               _fadeOnce = false;
            }
         }
      }
      
      // The progress string keeps being copied every frame, even after ReadyToFade is set.
      if (LoadingProgressionLabel != null)
      {
         LoadingProgressionLabel.text = UnityService<ContextProgression>.Instance.CurrentProgressStr;
      }
   }
   
   private void StandardAwakeInitialize()
   {
      StandardLoadingDisplayObject.SetActive(true);
      VersusLoadingDisplayObject.SetActive(false);    
      
      if (TitleLabel != null)
      {
         if ( UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily )
         {
            TitleLabel.text = Localization.instance.Get("id_daily_title");
         }
         else 
         {
            TitleLabel.text = Localization.instance.Get("id_loading_career");
         }
      }

      if (UnityService<LevelDownloader>.Instance.IsBuiltInLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo))
      {
         // built in level loading doesn't require a download progress indicator
         SetLoadingSpinnerText();
      }
      else
      {
         SetLoadingSpinnerText();
      }

      // The smart tip is chosen from the total objectives earned and whether courses 0, 1 and 2
      // are unlocked, passed in that order as society, club and tour.
      int totalObjectivesEarned = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned();
      bool society = UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(0);
      bool club = UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(1);
      bool tour = UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(2);
      SmartTipDisplayObject.SetSmartTipFromLevel(totalObjectivesEarned, society, club, tour);

      CourseName.text = Localization.instance.Get(UnityService<TransientDataManager>.Instance.CurrentCourseInfo.CourseName);
      CourseImage.SetCourseTexture("GUI/Texture/ScreenCourseSmall_", UnityService<TransientDataManager>.Instance.CurrentCourseIndex, false);
      // One display index feeds both the level number label and the hole number label.
      int holeIndex = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetDisplayIndexForCurrentHole();
      LevelNumber.text = holeIndex.ToString();
      HoleNumberLabel.text = holeIndex.ToString();
   }

   private void VersusAwakeInitialize()
   {
      StandardLoadingDisplayObject.SetActive(false);
      VersusLoadingDisplayObject.SetActive(true);

      // Rank medals and labels start hidden and empty. Only the ranked branch below fills them, so
      // friendly matches show no rank.
      VersusP1RankMedal.gameObject.SetActive(false);
      VersusP2RankMedal.gameObject.SetActive(false);
      
      VersusP1RankLabel.text = string.Empty;
      VersusP2RankLabel.text = string.Empty;

      string player1Id = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetPlayer1Id();
      string player2Id = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetPlayer2Id();
      
      if (UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Ranked)
      {
         int player1Rank = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetPlayer1Rank();
         int player2Rank = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetPlayer2Rank();
         Utilities.DisplayCharacterRank(player1Rank, VersusP1RankLabel, VersusP1RankMedal);
         Utilities.DisplayCharacterRank(player2Rank, VersusP2RankLabel, VersusP2RankMedal);
         
         // Marks the local profile as having played ranked mode each time a ranked loading screen
         // is built.
         UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasPlayedRankedMode();
      }

      // Each picture is bound to its name label with NameWidth before the picture for that player
      // id starts loading.
      VersusP1Image.BindNameLabel(VersusP1NameLabel, NameWidth);
      VersusP1Image.LoadFriendPicture(player1Id);
      VersusP2Image.BindNameLabel(VersusP2NameLabel, NameWidth);
      VersusP2Image.LoadFriendPicture(player2Id);

      LevelInfo level = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;

      if ( UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Ranked )
      {
         RankedTitleTab.SetActive(true);
         FriendlyTitleTab.SetActive(false);
      }
      else
      {
         RankedTitleTab.SetActive(false);
         FriendlyTitleTab.SetActive(true);
      }
      
      VersusParLabel.text = Localization.instance.Get("id_common_par") + " " + level.Par;
      // The length is the distance from the tee position, shown in the large distance unit with no
      // decimals via the "F0" format.
      VersusLengthLabel.text = UnitConvertor.ToBigUnitDistanceShortString( level.GetDistanceFromTeePosition( level.GetTeePosition() ),"F0" );
      VersusTimeOfDayLabel.text = level.LevelTimeOfDay.ToDescription();
      VersusWindSpeedLabel.text = level.GetWindSpeedStr();
      VersusCupSizeLabel.text = level.CupSize.ToDescription();
      VersusCourseNameLabel.text = Localization.instance.Get( UnityService<TransientDataManager>.Instance.CurrentCourseInfo.CourseName );
      VersusCourseImage.SetCourseTexture("GUI/Texture/ScreenCourseSmall_", UnityService<TransientDataManager>.Instance.CurrentCourseIndex, false);

      // A game start is registered only in a versus game whose full match data holds no turn
      // result yet for the logged-in user. A match where this user already has a result is
      // therefore not counted again.
      if ( UnityService<TransientDataManager>.Instance.IsVersusGame() && !UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.ContainsTurnResult(WWWCache.Instance.LoginUserId)) 
      {
         // Friendly matches go to the friendly counter; every other versus mode is counted as
         // ranked.
         if(UnityService<TransientDataManager>.Instance.CurrentVersusMode == TransientDataManager.VersusMode.Friendly)
         {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFriendlyGameStarted();
         }
         else
         {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterRankedGameStarted();
         }
      }
   }

   /// <summary>
   /// Drops two references and asks Unity to unload assets that are no longer referenced.
   /// </summary>
   void OnDestroy()
   {
      LoadingProgressionLabel = null;
      SmartTipDisplayObject = null;
      Resources.UnloadUnusedAssets();
   }
   
   private void SetLoadingSpinnerText()
   {
      SetSpinnerText( Localization.instance.Get("id_loadingMenu_loading") );
   }

   /// <summary>
   /// When SpinnerLabel is null this does nothing.
   /// </summary>
   private void SetSpinnerText(string spinnerText)
   {
      if (SpinnerLabel != null)
      {
         SpinnerLabel.text = spinnerText;
      }
   }
}
