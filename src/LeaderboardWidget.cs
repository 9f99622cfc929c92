/*
 * Shows a short social leaderboard for either the current hole or the whole course, depending on
 * LoadCourseLb. Awake sends the request at once. SendLeaderboardRequest resolves the level and
 * course, then fetches from the server or shows only the player's own local slot. The fetch
 * callback drops replies from older requests, then shows the online entries or falls back to the
 * local slot. Raw leaderboard values are split into score and points by the legacy converter for
 * both other players and the player's own slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaderboardWidget : LeaderboardWidgetBase<ShortLeaderboardDisplayItem>
{	
	public bool 					LoadCourseLb = false;
	private LevelInfo 				_level = null;
	private CourseInfo 				_course = null;

	protected override void Awake()
	{
		base.Awake();
		
		// When offline, slots are drawn inside this call, before DontDisplayMark is set below;
		// online results are drawn later in the fetch callback.
		SendLeaderboardRequest();
		
		DontDisplayMark = true;
	}
	
	protected override void SendLeaderboardRequest()
	{
		// A level in progress takes priority, and the course is found from that level's number
		// through the progression settings.
		if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
		{
			_level = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
			_course = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(_level.LevelNumber)];
		}
		else
		{
			// Without a current level, _level keeps its earlier value and the course comes from
			// the map menu, else the main menu, else transient data.
			if (MapMenu.Instance != null) 
			{		
				_course = MapMenu.Instance.GetCurrentSelectedCourseInfo();
		    }	
		    else
		 	if (MainMenu.Instance != null)
			{
				 _course = MainMenu.Instance.GetCurrentSelectedCourseInfo();
			}
			
			if(_course == null)
			{
				_course = UnityService<TransientDataManager>.Instance.CurrentCourseInfo;
			}
		}

		if(WWWStashboard.IsConnectedToServer)
		{
			if(LoadCourseLb)
			{
				FetchCourseLeaderboard();
			}
			else
			{
				FetchHoleLeaderboard();
			}
		}
		else
		{
			DisplayOfflineLeaderboard(false);
		}
	}
	
	private void FetchHoleLeaderboard()
	{
		FetchLeaderboard(LevelInfoExtension.RetrieveHoleLeaderboardName(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber), LeaderboardCollection.SOCIAL);
	}

	private void FetchCourseLeaderboard()
	{		
		// The name is looked up with CourseNumber - 1, so course 1 uses name index 0.
		FetchLeaderboard(CourseInfoExtension.RetrieveCourseLeaderboardName(_course.CourseNumber - 1), LeaderboardCollection.SOCIAL);
	}

	protected override void OnFetchLeaderboardCompleted(RequestResult result, FetchLeaderboardRequest request)
	{
		// A reply tagged with another uid belongs to an older request and only reports Failed to
		// listeners. The first request from Awake carries a null uid against a null _requestUid,
		// so it passes.
		if(request != null && request.RequestUid != _requestUid)
		{
			ExecuteLeaderboardFetchCompletedCallback(RequestResult.Failed);
			return;
		}
		
		base.OnFetchLeaderboardCompleted(result, request);
		
		if(result == RequestResult.Succeeded)
		{
			// A reply with no leaderboard keeps the previous _leaderboard.
			if(request != null && request.ResponseLeaderboard != null)
			{
				_leaderboard = request.ResponseLeaderboard;
			}
			
			if(_leaderboard != null && _leaderboard.HasPlayerEntries())
			{
				DisplayOnlineLeaderboard();
			}
			else
			{
				DisplayOfflineLeaderboard(true);	//display no friends (no score)
			}
		}
		else
		{
			DisplayOfflineLeaderboard(false);		//display connection problem
		}
		
		ExecuteLeaderboardFetchCompletedCallback(result);
	}

	protected override LeaderboardPlayerSlot CreateSlot(WWWPlayer.LeaderboardEntry entry)
	{
		int? score;
		int? points;

		// Either out value is null when the converter yields no pair, which later counts as
		// missing progress.
		ConvertFromLeaderboardScore(entry.Value, out score, out points);		
		return new LeaderboardPlayerSlot(
						entry.Rank,
						entry.Player.Id,
						entry.Player.Name,
						score,
						points,
						entry.Player.AvatarImageUrl,
						entry.Appended);
	}
	
	protected override LeaderboardPlayerSlot CreateMySlotWithOnlineEntry(WWWPlayer.LeaderboardEntry myEntry)
	{
		int? score;
		int? points;
		ConvertFromLeaderboardScore(myEntry.Value, out score, out points);
		
		// _level is set only when a level was current at request time.
		if(_level != null)
		{
			RestoreLevelShotsFromLeaderboardScore(score, _level.LevelNumber);
		}
		
		return new LeaderboardPlayerSlot(
						myEntry.Rank, 
						myEntry.Player.Id, 
						GetMyName(), score, points, 
						myEntry.Player.AvatarImageUrl,
						myEntry.Appended );
	}
	
	protected override LeaderboardPlayerSlot CreateMySlotOffline()
	{
		int rank = 0;
		string id = WWWCache.Instance.LoginUserId;
		string avatarUrl = string.Empty;
		int? score;
		int? points;

		// Offline, the value comes from the local profile; hole mode reads both _level and _course
		// here.
		if(LoadCourseLb)
		{
			points = UnityService<PersistentManager>.Instance.ProfilePlayerScore.ComputeLbScoreCourse(_course.CourseNumber);
		}
		else
		{
			points = UnityService<PersistentManager>.Instance.ProfilePlayerScore.ComputeLbScoreLevel(_level.LevelNumber, _course.CourseNumber);
		}
	
		// The local value goes through the same conversion as a server value, so offline and
		// online slots hold the same kind of numbers.
		ConvertFromLeaderboardScore((int)points, out score, out points);

		return new LeaderboardPlayerSlot(rank, id, GetMyName(), score, points, avatarUrl, false);//Appended не нужен в лидерборде
	}
	
	protected override void DisplayPlayerSlotProgression(LeaderboardPlayerSlot slot, ShortLeaderboardDisplayItem displayItem, bool hasScore, bool hasPoints)
	{		
		// With score or points missing, course mode shows in-progress over kLevelsInCourse and
		// hole mode shows not started; with both present the slot shows as completed.
		if(!hasScore || !hasPoints)
		{
			if(LoadCourseLb)
			{
				displayItem.DisplayPlayerInProgress(GameConst.kLevelsInCourse);
				return;
			}
		}
		
		if(!hasScore || !hasPoints)								
		{
			if(!LoadCourseLb)
			{
				displayItem.DisplayPlayerNotStarted();
				return;
			}
		}
		
		displayItem.DisplayPlayerCompleted(slot);
	}
	
	//Leaderboard: fixes wrong hole score
	//in single play, when no shots are recorded for the level,
	//the shots are restored from the leaderboard score
	//	return => we modify the ProfileScore, not the LB
	private void RestoreLevelShotsFromLeaderboardScore(int? score, int levelNumber)
	{
		// Shots are restored only in single-player mode and only when the stored count at index
		// levelNumber - 1 is zero, so an existing local count is kept.
		if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer
		   && UnityService<PersistentManager>.Instance.ProfilePlayerScore.LevelShots[levelNumber-1] == 0)
		{
			int s = LoadCourseLb ? 
				LeaderboardLegacyConvertor.GolfScoreToCourseHits(score, _course) : LeaderboardLegacyConvertor.GolfScoreToLevelHits(score, _level);
			
			UnityService<PersistentManager>.Instance.ProfilePlayerScore.LevelShots[levelNumber-1] = s;
		}
	}
	
	protected override void ConvertFromLeaderboardScore(int lbScore, out int? score, out int? points)
	{
		// Key becomes the score and Value the points; a null pair leaves both null.
		KeyValuePair<int, int>? kv = LeaderboardLegacyConvertor.ConvertLbScore(lbScore, LoadCourseLb, _course, _level);
		score = (kv.HasValue) ? kv.Value.Key : (int?) null;
		points =  (kv.HasValue) ? kv.Value.Value : (int?) null;
	}
	
	protected override void ConvertToLeaderboardScore(int? score, int? points, out int lbScore)
	{
		lbScore = 0;
	}
}
