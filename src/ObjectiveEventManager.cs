/*
 * Checks which of a level's still-unearned objectives are now met, and can reset their progress.
 * Both methods skip the same cases: no level info, an empty objectives list, a player who has not
 * finished the FTUE, and the Daily or Versus modes. RegisterObjectiveByActionType evaluates the
 * sub-objectives of each unearned objective and saves them back. It awards achievements and
 * feedback for newly earned objectives, records a failed game when nothing was unlocked, and
 * stores the updated earned flags. ResetSubObjective resets and saves the sub-objectives of
 * unearned objectives only.
 */
using System.Collections.Generic;


public static class ObjectiveEventManager
{
  public static void RegisterObjectiveByActionType(LevelInfo currentLevelInfo)
  {        
    if(currentLevelInfo == null)
      return;

    // A null objectives list does not stop the method; only a non-null empty one does.
    if(currentLevelInfo.ObjectivesForCurrentHole() != null && currentLevelInfo.ObjectivesForCurrentHole().Count < 1)
      return;
    
    if(!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
      return;
    
    if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily || 
      UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
      return;

    // Working on a copy means the stored flags change only through the SetObjectivesEarnedPerLevel
    // call at the end.
    List<bool> earnedObjectivesList = new List<bool>( UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(currentLevelInfo.LevelNumber) );

    for(int i = 0 ; i < earnedObjectivesList.Count ; ++i)
    {
      if(!earnedObjectivesList[i])
      {
        List<ObjectiveAbstract> subListObjectiveEarn = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetSubObjectivesEarnedPerLevel(currentLevelInfo.LevelNumber, i);

        // Starts true, so an objective with no sub-objectives, or whose sub-objectives were all
        // earned before, counts as earned.
        bool objectiveEarned = true;

        foreach(ObjectiveAbstract obj in subListObjectiveEarn)
        {
          // For sub-objectives not earned before, the non-short-circuit &= still calls
          // IsObjectiveEarned on each remaining one after one fails; e.g. subs [earned before, met
          // now, not met] yield false.
          if(!obj.IsEarned)
            objectiveEarned &= obj.IsObjectiveEarned();
        }

        UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetSubObjectiveEarnedPerLevel(currentLevelInfo.LevelNumber, i, subListObjectiveEarn);

        earnedObjectivesList[i] = objectiveEarned;

        if(objectiveEarned)
        {
          UnityService<TransientDataManager>.Instance.EarnedObjectivesThisLevel[i] = true;

          UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Star25.ToString(), 1);
          UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Star100.ToString(), 1);
          UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Star250.ToString(), 1);

          UnityService<FeedbackManager>.Instance.AddObjectiveObtainedFeedback(UnityService<TransientDataManager>.Instance.CurrentLevelInfo, i);
        }
      }
    }

    // Relies on TransientDataManager's unlock count rather than on the flags set in the loop
    // above.
    if(UnityService<TransientDataManager>.Instance.NumberOfObjectivesUnlockedThisTime <= 0 && ManagerSingleton<SimulationStats>.Instance.GameOver)
      UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterFailedGame(currentLevelInfo.LevelNumber);

    UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetObjectivesEarnedPerLevel(currentLevelInfo.LevelNumber, earnedObjectivesList);
    UnityService<TransientDataManager>.Instance.IsLastObjectiveRegistering = false;
  }

  public static void ResetSubObjective(LevelInfo currentLevelInfo)
  {
    if(currentLevelInfo == null)
      return;

    if(currentLevelInfo.ObjectivesForCurrentHole() != null && currentLevelInfo.ObjectivesForCurrentHole().Count < 1)
      return;
    
    if(!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
      return;
    
    if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily || 
      UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
      return;


    List<bool> earnedObjectivesList = new List<bool>( UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(currentLevelInfo.LevelNumber) );
    
    for(int i = 0 ; i < earnedObjectivesList.Count ; ++i)
    {
      if(!earnedObjectivesList[i])
      {
        List<ObjectiveAbstract> objectives = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetSubObjectivesEarnedPerLevel(currentLevelInfo.LevelNumber, i);

        foreach(ObjectiveAbstract obj in objectives)
          obj.ResetObjective();

        UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetSubObjectiveEarnedPerLevel(currentLevelInfo.LevelNumber, i, objectives);
      }
    }
  }
}
