/*
 * Builds the versus weekly leaderboard screen from a world leaderboard and a friend leaderboard,
 * both fetched during Init. The friend board stays hidden until both fetches have completed. At
 * that point its player slots are matched to the world board's and its items are populated. Each
 * completion handler unsubscribes itself, so each fetch counts once toward the two needed.
 */
using UnityEngine;

public class VersusWeeklyLeaderboardMenu : BaseWeeklyLeaderboardMenu<LeaderboardWidgetVersus, VersusBettingMenu>
{
   private int _completedCount;

   public override void Init() 
   {
      base.Init();

      // Reset before the fetches start. AdjustFriendLeaderboard acts only once this reaches 2.
      _completedCount = 0;

      string worldLeaderboardId = LeaderboardConvertor.GenerateCurrentVersusLeaderboardId(true);
      // The id generated with true is used for the public world board; the one generated with
      // false is used for the social friend board.
      WorldLeaderboard.SetupVersusLeaderboard(this.gameObject, LeaderboardCollection.PUBLIC, worldLeaderboardId);
      WorldLeaderboard.RetrieveLeaderboardFromServer();
      WorldLeaderboard.LeaderboardFetchCompleted += OnWorldLeaderboardFetchCompleted;

      string friendLeaderboardId = LeaderboardConvertor.GenerateCurrentVersusLeaderboardId(false);
      FriendLeaderboard.SetupVersusLeaderboard(this.gameObject, LeaderboardCollection.SOCIAL, friendLeaderboardId);
      FriendLeaderboard.RetrieveLeaderboardFromServer();
      FriendLeaderboard.LeaderboardFetchCompleted += OnFriendLeaderboardFetchCompleted;
      // Friend items stay hidden until AdjustFriendLeaderboard has aligned the friend slots with
      // the world board.
      FriendLeaderboard.DontDisplayItems = true;

      UnityService<MarketingServices>.Instance.LogVisitLeaderboard("versus");
   }

   private void OnWorldLeaderboardFetchCompleted(RequestResult result)
   {
      WorldLeaderboard.LeaderboardFetchCompleted -= OnWorldLeaderboardFetchCompleted;

      _completedCount++;
      AdjustFriendLeaderboard();
   }

   private void OnFriendLeaderboardFetchCompleted(RequestResult result)
   {
      FriendLeaderboard.LeaderboardFetchCompleted -= OnFriendLeaderboardFetchCompleted;

      _completedCount++;
      AdjustFriendLeaderboard();
   }

   private void AdjustFriendLeaderboard()
   {
      // Completion order doesn't matter: whichever fetch finishes second triggers the adjustment,
      // and the first one returns here.
      if (_completedCount < 2)
      {
         return;
      }
      
      FriendLeaderboard.AdjustPlayerSlotsIfMismatched(WorldLeaderboard.PlayerSlots);
      FriendLeaderboard.DontDisplayItems = false;
      FriendLeaderboard.PopulatePlayerDisplayItems();
   }

   public override void OnInfoPopupOpened()
   {
      base.OnInfoPopupOpened();

      ToggleLeaderboardEntryHighlights(false);
   }

   public override void OnInfoPopupClosed()
   {
      base.OnInfoPopupClosed();

      ToggleLeaderboardEntryHighlights(true);
   }

   /// <summary>
   /// Highlights go off while the info popup is open and back on when it closes. They act on
   /// whichever leaderboard the base class holds as current.
   /// </summary>
   private void ToggleLeaderboardEntryHighlights(bool on)
   {
      _currentLeaderboard.ToggleHightlight(on);
   }
}
