/*
 * Keeps a player's golf progress for the saved profile: best shots and points per level in flat
 * lists indexed by level number minus one (18 levels per course), earned objectives as a bitfield
 * plus live objective objects, per-course unlock state, and queues of leaderboard scores and
 * weekly rewards still to post. Methods that change state flag the profile for saving. OnLoad
 * migrates the older single-course unlock fields, pads lists to the configured course count and
 * starts the objectives file load; its success callback runs InitObjectives. Score posts are
 * committed as requests whose callbacks drop queue entries on success and re-queue them on
 * failure, and UpdatePendingScores retries what is still queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerScore : BaseProfileData
{
	/// <summary>
	/// Best shot count per level, index = level number - 1; 0 means the level has no recorded
	/// score, which GetCourseTotalScore and GetLastPlayedLevelNumber rely on.
	/// </summary>
	public List<int> LevelShots;
	public int LastUnlockedLevel;											//Keep in case it's in the profile or while the 2nd is not tested
	/// <summary>
	/// Number of unlocked holes per zero-based course index, kept in the range 0..18 by the getters
	/// that clamp it.
	/// </summary>
	public List<int> LastUnlockedLevelList;									//For verifying equivalency between last unlocked level of each courses
	/// <summary>
	/// -1 means there is nothing left to migrate; OnLoad converts any other value into
	/// UnlockedCourses and LastUnlockedLevelList and then resets it to -1.
	/// </summary>
	public int LastUnlockedCourse = -1;									//Keep in case it's in the profile or while the 2nd is not tested
	public List<bool> UnlockedCourses;
	/// <summary>
	/// Points per level, same indexing as LevelShots; 0 means no points stored yet, which lets
	/// SetPointsForLevel accept the first value unconditionally.
	/// </summary>
	public List<int> PointsForLevels;
	
	public int HoleInOneCount;
	public int AlbatrossCount;
	public int EagleCount;
	public int BirdieCount;
	
	/// <summary>
	/// Level and course numbers whose leaderboard posts are still outstanding; entries are unique
	/// because the add helpers check Contains first.
	/// </summary>
	public List<int> PendingScoreLevels;
	public List<int> PendingScoreCourses;
	/// <summary>
	/// Daily and versus scores awaiting a post, at most one entry per LeaderboardId because the add
	/// methods replace a matching entry instead of appending.
	/// </summary>
	public List<LeaderboardScoreToPost> PendingDailyLeaderboardScore;
	public List<LeaderboardScoreToPost> PendingVersusLeaderboardScore;
	/// <summary>
	/// Weekly rewards waiting to be shown, at most one per WeekNumber; PopPendingWeeklyReward hands
	/// them out oldest first.
	/// </summary>
	public List<WeeklyLeagueReward> PendingWeeklyReward;
	
	private const int kMaxObjectivesTypeEarned = 12;						//3 objectives per level, 4 type of objectives ( shot, sink, powerups, gears)
	/// <summary>
	/// Earned state addressed by one-based level number and objective index 0..2; it is the single
	/// source that the getters, counters and InitObjectives read.
	/// </summary>
	public ObjectivesEarnedBitfield ObjectivesEarnedPerLevelCrunched;
	/// <summary>
	/// Older per-level earned flags; InitObjectives copies any true entries into the bitfield and
	/// then clears this list.
	/// </summary>
	private List<List<bool>> ObjectivesEarnedPerLevel;
	/// <summary>
	/// Indexed [level - 1][objective 0..2][sub part], holding one objective object per type listed
	/// in the parsed ObjectiveData; filled only by InitObjectives.
	/// </summary>
	private List<List<List<ObjectiveAbstract>>> ObjectivesEarned;			//The parsed actual objective object in game

	/// <summary>
	/// Set once InitObjectives has built the containers; OnLoad clears it so each load rebuilds
	/// them once.
	/// </summary>
	private bool ObjectivesWereInit;
	
	#region CONSTRUCTION

	/// <summary>
	/// Sizes the score and points lists to 18 entries per configured course and the per-course
	/// lists to one entry per course, all starting at 0 or false.
	/// </summary>
	public PlayerScore()
	{
		var courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance;
        // With 3 configured courses this gives 54 level slots.
        var totalNbLevels = courseInfo.Courses.Length * 18;
		LevelShots = new List<int>();
		for (int idx = 0; idx < totalNbLevels; ++idx)
		{
			LevelShots.Add(0);
		}

		PointsForLevels = new List<int>();
		for (int idx = 0; idx < totalNbLevels; ++idx)
		{
			PointsForLevels.Add(0);
		}

		PendingScoreLevels = new List<int>();
		PendingScoreCourses = new List<int>();
		UnlockedCourses = new List<bool>();
		LastUnlockedLevelList = new List<int>();
		for(int cptCourse = 0; cptCourse < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; ++cptCourse)
		{
			UnlockedCourses.Add(false);
		}

        for (int cptCourse = 0; cptCourse < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; ++cptCourse)
		{
			LastUnlockedLevelList.Add(0);
		}

		PendingDailyLeaderboardScore = new List<LeaderboardScoreToPost>();
		PendingVersusLeaderboardScore = new List<LeaderboardScoreToPost>();
		PendingWeeklyReward = new List<WeeklyLeagueReward>();
	}

	/// <summary>
	/// Pads LevelShots with zeros up to 18 × course count when the requested level lies past the
	/// end, so a profile saved with fewer courses can still be read; padding only happens when
	/// levelNum - 1 &gt;= Count.
	/// </summary>
	private void VerifyListFilled(int levelNum)
	{
		var currentSize = levelNum - 1;
		if (currentSize >= LevelShots.Count)
		{
            var courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance;
		    var totalNbLevels = courseInfo.Courses.Length * 18;

			while (LevelShots.Count < totalNbLevels)
			{				
				LevelShots.Add(0);
			}
			// Only a local save is flagged, since only zero entries were appended.
			UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// Levels below 1 read as 0 (no score) without touching the list.
	/// </summary>
	private int InternalGetLevelShots(int levelNum)
	{
		if (levelNum < 1)
		{
			return 0;
		}

		VerifyListFilled(levelNum);
		
		return LevelShots[levelNum - 1];
	}

	/// <summary>
	/// Writes without padding or a range check, so callers first read the level through
	/// InternalGetLevelShots, which pads the list.
	/// </summary>
	private void InternalSetLevelShots(int levelNum, int shots)
	{
		int index = levelNum - 1;
		LevelShots[index] = shots;
	}

	/// <summary>
	/// Scans from the last level back and returns the highest level number with a nonzero score,
	/// e.g. scores stored only at indexes 0 and 4 give 5; with no scores at all it returns 1.
	/// </summary>
	public int GetLastPlayedLevelNumber()
	{
		for (int idxLevel = LevelShots.Count - 1; idxLevel >= 0; --idxLevel)
		{
			if (LevelShots[idxLevel] != 0)
			{
				return idxLevel + 1;
			}
		}

		return 1;
	}

	/// <summary>
	/// courseNum is one-based here: course 2 covers levels 19..36 and returns their 18 best shot
	/// counts in order, zeros for unplayed holes.
	/// </summary>
	public List<int> GetCourseScores(int courseNum)
	{
		var firstLevelInCourse = (courseNum - 1) * 18;
		
		var toReturn = new List<int>();
		for (int idx = 0; idx < 18; ++idx)
		{	
			toReturn.Add(InternalGetLevelShots(firstLevelInCourse + idx + 1)); // +1 to get in [first level inclusive; last level inclusive]
		}
	
		return toReturn;
	}

	/// <summary>
	/// Sums the 18 best shot counts of a one-based course, but returns 0 as soon as any hole has no
	/// score, so a partially played course never yields a partial total.
	/// </summary>
	public int GetCourseTotalScore(int courseNum)
	{
		var firstLevelInCourse = (courseNum - 1) * 18;
		
		int total = 0;

		for (int cpt = 0; cpt < 18; ++cpt)
		{
			var score = InternalGetLevelShots(firstLevelInCourse + cpt + 1);	// +1 to get in [first level inclusive; last level inclusive]
			if (score == 0)
			{
				total = 0;
				break;	// all holes in course should be complete
			}
			total += score;
		}

		return total;
	}

	/// <summary>
	/// Counts holes in the course named by conditions[0].CourseIndexToComplete (one-based) that
	/// have both a best score and at least one earned objective, reading through the
	/// PersistentManager's ProfilePlayerScore instance rather than this object.
	/// </summary>
	private int GetNbUnlockLevelForCourse(List<ClubHouseConditions.Condition> conditions)
	{
		int nbUnlockedLevelPerCourse = 0;
		int levelForCourse = conditions[0].CourseIndexToComplete - 1;

		// CourseIndexToComplete 2 gives levelForCourse 1 and levels 19..36.
		var firstLevelNumber = 18 * levelForCourse + 1;
		var lastLevelNumber = 18 * levelForCourse + 18;


		for (int i = firstLevelNumber; i <= lastLevelNumber; ++i)
		{
			if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(i) > 0 &&
			    UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(i) > 0)
			{
				++nbUnlockedLevelPerCourse;
			}
		}
		return nbUnlockedLevelPerCourse;
	}
	
	/// <summary>
	/// A CourseIndexToComplete of 0 always yields false; otherwise the condition holds when all 18
	/// holes of that course count as completed or when courseIndex is 0.
	/// </summary>
	public bool IsCourseCompletedWithCondition(int courseIndex, List<ClubHouseConditions.Condition> conditions)
	{
		if (conditions[0].CourseIndexToComplete == 0)
		{
			return false;
		}

		if (GetNbUnlockLevelForCourse(conditions) == 18 ||
			courseIndex == 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// conditions[1] holds the star requirement; a StarsNeeded of 0 yields false even with a VIP
	/// membership, and otherwise VIP membership passes regardless of the star count.
	/// </summary>
	public bool HaveEnoughStarsWithCondition(int obtainedStars, List<ClubHouseConditions.Condition> conditions)
	{
		if (conditions[1].StarsNeeded == 0)
		{
			return false;
		}

		if (obtainedStars >= conditions[1].StarsNeeded || UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
		{
			return true;
		}

		return false;
	}

	public int GetBestLevelShots(int levelNum)
	{
		if (levelNum < 1)
		{
			return 0;
		}
		return InternalGetLevelShots(levelNum);
	}

	/// <summary>
	/// Maps the stored best shot count to a score name using the level's par; a level with no score
	/// gives none.
	/// </summary>
	public ScoreManager.Score GetBestLevelScore(int levelNum)
	{
		if (levelNum < 1)
		{
			return ScoreManager.Score.none;
		}
		var shots = InternalGetLevelShots(levelNum);
		return GetScoreByShots(levelNum, shots);
	}

	/// <summary>
	/// shots == 1 is tested before the par difference, so an ace on a par 3 (difference -2) is
	/// HoleInOne rather than Eagle. Example: par 5 with 2 shots gives -3, Albatross; par 4 with 8
	/// shots gives +4, Plus; par 6 with 2 shots gives -4, Minus.
	/// </summary>
	private ScoreManager.Score GetScoreByShots(int levelNum, int shots)
	{
		// The par lookup runs before the zero-shot check, so the level number must be known to the
		// progression settings even when shots is 0.
		LevelInfo l = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(levelNum);
		int par = l.Par;
		int scoreDiff = shots - par;

		if (shots == 0)
		{
			return ScoreManager.Score.none;
		}
		else if (shots == 1)
		{
			return ScoreManager.Score.HoleInOne;
		}
		else if (scoreDiff == -3)
		{
			return ScoreManager.Score.Albatross;
		}
		else if (scoreDiff == -2)
		{
			return ScoreManager.Score.Eagle;
		}
		else if (scoreDiff == -1)
		{
			return ScoreManager.Score.Birdie;
		}
		else if (scoreDiff == 0)
		{
			return ScoreManager.Score.Par;
		}
		else if (scoreDiff == 1)
		{
			return ScoreManager.Score.Bogey;
		}
		else if (scoreDiff == 2)
		{
			return ScoreManager.Score.DoubleBogey;
		}
		else if (scoreDiff == 3)
		{
			return ScoreManager.Score.TripleBogey;
		}
		else if (scoreDiff > 0)
		{
			return ScoreManager.Score.Plus;
		}
		else
		{
			return ScoreManager.Score.Minus;
		}
	}

	/// <summary>
	/// Nothing is recorded for levels below 1 or before the tutorial is completed.
	/// </summary>
	public void SetBestLevelShots(int levelNum, int shots)
	{
		if (levelNum < 1 || !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			return;
		}

		bool flagForSave = false;

		// Versus and Daily rounds never change the stored best score, but the score-type counters
		// below still count them.
		if (UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Versus &&
			UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Daily)
		{
			// Stores when the new count beats the stored one or when nothing is stored yet (0),
			// e.g. stored 5 and new 4 stores 4, while stored 4 and new 5 keeps 4.
			if (InternalGetLevelShots(levelNum) > shots	||
				InternalGetLevelShots(levelNum) <= 0)
			{
				InternalSetLevelShots(levelNum, shots);
				flagForSave = true;
			}
		}

		// The counters are driven by this round's shots, not by the stored best, so every
		// qualifying round increments them, even when it is not a new best.
		ScoreManager.Score score = GetScoreByShots(levelNum, shots);

		switch (score)
		{
			case ScoreManager.Score.HoleInOne :
				this.HoleInOneCount += 1;
				flagForSave = true;
				break;
			case ScoreManager.Score.Albatross :
				this.AlbatrossCount += 1;
				flagForSave = true;
				break;
			case ScoreManager.Score.Eagle :
				this.EagleCount += 1;
				flagForSave = true;
				break;
			case ScoreManager.Score.Birdie :
				this.BirdieCount += 1;
				flagForSave = true;

				// BirdieCount reaches exactly 1 only once because the counter is never decremented
				// here, so the first_birdie event is pushed a single time per profile.
				if (this.BirdieCount == 1)
				{
					UnityService<MarketingServices>.Instance.PushMenuEvent(MenuEventLocation.Any, "first_birdie");
				}
				break;
		}

		if (flagForSave)
		{
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// Returns the maximum level acquired of the Ball Skins owned by the player.
	/// EX : Acquired Skin level 1, 3, 5. Returns the highest upgrade level (result = 6).
	/// </summary>
	/// <returns></returns>
	public int GetMaxBallLevelAcquired()
	{
		// Returns the highest BallLevels entry plus one, or 0 when the list is empty or every
		// entry is negative. Example: levels 0, 4, 2 raise max to 1, then 5, and the 2 is skipped,
		// giving 5.
		int max = 0;

		// Comparing with >= against max (already entry + 1) lets an entry equal to the previous
		// max + 1 still raise it.
		for (int i = 0; i < UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels.Count; ++i)
		{
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[i] >= max)
			{
				max = UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[i] + 1;
			}
		}

		return max;
	}

	/// <summary>
	/// Returns the maximum level acquired of the Club Skins owned by the player.
	/// EX : Acquired Skin level 1, 3, 5. Returns the highest upgrade level (result = 6).
	/// </summary>
	/// <returns></returns>
	public int GetMaxClubLevelAcquired()
	{
		// Same computation as GetMaxBallLevelAcquired applied to ClubLevels.
		int max = 0;

		for (int i = 0; i < UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels.Count; ++i)
		{
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[i] >= max)
			{
				max = UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[i] + 1;
			}
		}

		return max;
	}

	/// <summary>
	/// Returns the amount of Ball skins owned by the player
	/// Simplifies the way cross-promo verifies the acquired ball skins
	/// IE: If the player has 7 different skins, crosspromo no longer needs to give him 13 "+1s"
	/// </summary>
	/// <returns></returns>
	public int GetBallsLevelBought()
	{
		// Adds level + 1 for every non-negative BallLevels entry and skips negative ones. Example:
		// 0, 2, -1 gives 1 + 3 = 4.
		int levelNumber = 0;

		for (int i = 0; i < UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels.Count; ++i)
		{
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[i] >= 0)
			{
				levelNumber += UnityService<PersistentManager>.Instance.ProfilePlayerStats.BallLevels[i] + 1;
			}
		}

		return levelNumber;
	}

	/// <summary>
	/// Returns the amount of Club skins owned by the player
	/// Simplifies the way cross-promo verifies the acquired club skins
	/// IE: If the player has 7 different skins, crosspromo no longer needs to give him 13 "+1s"
	/// </summary>
	/// <returns></returns>
	public int GetClubsLevelBought()
	{
		// Same sum as GetBallsLevelBought applied to ClubLevels.
		int levelNumber = 0;

		for (int i = 0; i < UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels.Count; ++i)
		{
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[i] >= 0)
			{
				levelNumber += UnityService<PersistentManager>.Instance.ProfilePlayerStats.ClubLevels[i] + 1;	
			}
		}

		return levelNumber;
	}

	#endregion


	#region POINTS

	/// <summary>
	/// Pads PointsForLevels the same way VerifyListFilled pads LevelShots, but flags a full save
	/// instead of a local one.
	/// </summary>
	private void VerifyPointsListFilled(int levelNum)
	{
		var currentSize = levelNum - 1;
		if (currentSize >= PointsForLevels.Count)
		{
            var courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance;
            var totalNbLevels = courseInfo.Courses.Length * 18;

			while (PointsForLevels.Count < totalNbLevels)	
			{				
				PointsForLevels.Add(0);
			}
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	private int InternalGetPointsPerLevel(int levelNum)
	{
		if (levelNum < 1)
		{
			return 0;
		}

		VerifyPointsListFilled(levelNum);

		return PointsForLevels[levelNum -1];
	}

	/// <summary>
	/// Writes without padding, so callers read the level through InternalGetPointsPerLevel first.
	/// </summary>
	private void InternalSetPointsPerLevel(int levelNum, int points)
	{
		int index = levelNum -1;
		PointsForLevels[index] = points;
	}

	public int GetPointsForLevel(int levelNum)
	{
		if (levelNum < 1)
		{
			return 0;
		}
		return InternalGetPointsPerLevel(levelNum);
	}

	/// <summary>
	/// Set the number of points in the current level, according to the number of objectives seen
	/// IE: If you have 1 objective seen, your level completion give you one points 
	/// </summary>
	/// <param name="levelNumber"></param>
	/// <param name="points"></param>
	/// <param name="previousBestShot"></param>
	public void SetPointsForLevel(int levelNumber, int points, int previousBestShot)
	{
		// Levels below 1 are ignored.
		if (levelNumber < 1)
		{
			return;
		}

		// The best shot count is read as it stands when this method runs and compared with
		// previousBestShot, the value the caller captured beforehand.
		var currentBestShot = GetBestLevelShots(levelNumber);
		// New points are stored when they exceed the stored points and the best score did not get
		// worse, or whenever nothing is stored yet. Example: previous best 5, current best 4,
		// stored 1 point, new 2 points stores 2; with current best 6 the 2 points are kept out.
		if ((points > InternalGetPointsPerLevel(levelNumber) && currentBestShot <= previousBestShot) ||
			InternalGetPointsPerLevel(levelNumber) == 0)
		{
			InternalSetPointsPerLevel(levelNumber, points);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// One-based course, same level range as GetCourseScores, returning the 18 point values.
	/// </summary>
	public List<int> GetCoursePoints(int courseNum)
	{
        var firstLevelInCourse = (courseNum - 1) * 18;
		
		var toReturn = new List<int>();

        for (int idx = 0; idx < 18; ++idx)
		{ 
			toReturn.Add(InternalGetPointsPerLevel(firstLevelInCourse + idx + 1)); // +1 to get in [first level inlcuive; last level inclusive]
		}
		return toReturn;
	}

	#endregion


	#region OBJECTIVES
	/// <summary>
	/// Always returns three flags, all false for a level number of 0 or below.
	/// </summary>
	public List<bool> GetObjectivesEarnedPerLevel(int levelNumber)
	{
		var retList = new List<bool>();
		for (int idx = 0; idx < 3; ++idx)
		{
			retList.Add(false);
		}

		if (levelNumber > 0)
		{
			for (int idx = 0; idx < 3; ++idx)
			{
				retList[idx] = ObjectivesEarnedPerLevelCrunched.IsObjectiveEarned(levelNumber, idx);
			}
		}

		return retList;
	}

	public int GetNbObjectivesEarnedPerLevel(int levelNumber)
	{
		if (levelNumber < 1)
		{
			return 0;
		}

		int counter = 0;
		for (int i = 0; i < 3; ++i)
		{
			if (ObjectivesEarnedPerLevelCrunched.IsObjectiveEarned(levelNumber, i))
			{
				counter++;
			}
		}
		return counter;
	}

	/// <summary>
	/// Returns null for a level outside the built containers or an objective index past the level's
	/// list; it relies on InitObjectives having created ObjectivesEarned.
	/// </summary>
	public List<ObjectiveAbstract> GetSubObjectivesEarnedPerLevel(int levelNumber, int objectiveCount)
	{
		if (levelNumber < 1 || levelNumber > ObjectivesEarned.Count)
		{
			return null;
		}
		if (objectiveCount >= ObjectivesEarned[levelNumber - 1].Count)
		{
			return null;
		}
		return ObjectivesEarned[levelNumber - 1][objectiveCount];
	}

	/// <summary>
	/// Replaces the whole sub-objective list for one objective slot; levels below 1 and Versus
	/// rounds are ignored, and objCount is not range-checked.
	/// </summary>
	public void SetSubObjectiveEarnedPerLevel(int levelNumber, int objCount, List<ObjectiveAbstract> subObjectives)
	{
		if(levelNumber < 1 || UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
		{
			return;
		}

		ObjectivesEarned[levelNumber - 1][objCount] = subObjectives;

		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
	}

	/// <summary>
	/// Merges newly earned objectives for a level: stars already set in the bitfield are never
	/// reported twice, and bits are only ever set, never cleared, so a false entry cannot remove an
	/// earned objective. objectivesEarned must hold at least three entries.
	/// </summary>
	public void SetObjectivesEarnedPerLevel(int levelNumber, List<bool> objectivesEarned)
	{
		if (levelNumber < 1 || UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
		{
			return;
		}

		int currentNbOfObjectivesEarned = 0;

		for (int idx = 0; idx < 3; ++idx)
		{
			if (ObjectivesEarnedPerLevelCrunched.IsObjectiveEarned(levelNumber, idx))
			{
				currentNbOfObjectivesEarned++;
			}
		}

		// Number of true entries in the incoming list, compared below with the number already
		// earned.
		int objectiveNumberToSet = 0;
		foreach (bool b in objectivesEarned)
		{
			if (b)
			{
				objectiveNumberToSet++;
			}
		}

		// Send objective's progress to swrve services
		for (int i = 0; i < 3; ++i)
		{
			//if already earned, do not add stat for player
			if (ObjectivesEarnedPerLevelCrunched.IsObjectiveEarned(levelNumber, i))
			{
				continue;
			}

			// A not-yet-earned objective that is now true is registered as a star; a false one is
			// logged as failed only while the last objective is being registered.
			if (objectivesEarned[i])
			{
				UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterEarnedStar(levelNumber, i);
			}
			else if (UnityService<TransientDataManager>.Instance.IsLastObjectiveRegistering)
			{
				UnityService<MarketingServices>.Instance.LogFailedStar(levelNumber, i);
			}
		}

		// Generate Feedback if new skin yet
		var newStars = objectiveNumberToSet - currentNbOfObjectivesEarned;
		if (newStars > 0)
		{
			// This total is read before the bitfield below is updated, so it excludes the stars
			// added by this call.
			var totalObjectivesEarned = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetTotalObjectivesEarned();
			UnityService<FeedbackManager>.Instance.CheckNewGearAvailability(totalObjectivesEarned, newStars);
		}

		// Save objective earned state
		for (int idx = 0; idx < 3; ++idx)
		{
			if (objectivesEarned[idx])
			{
				ObjectivesEarnedPerLevelCrunched.SetObjectiveEarned(levelNumber, idx);
			}
		}

		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
	}

	/// <summary>
	/// With the cheat enabled the configured cheat count replaces the real total; otherwise it
	/// counts set bits over levels 1..18 × course count and objectives 0..2, e.g. 3 courses give at
	/// most 162.
	/// </summary>
	public int GetTotalObjectivesEarned()
	{
		if (Cheats.EnableSuperStar)
		{
			return Cheats.SuperStarCount;
		}
		int counter = 0;

        for (int i = 1; i <= ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length * 18; ++i)
		{
			for (int j = 0; j < 3; ++j)
			{
				if (ObjectivesEarnedPerLevelCrunched.IsObjectiveEarned(i, j))
				{
					counter++;
				}	
			}
		}
		return counter;	
	}

	/// <summary>
	/// Invoked by the ClubHouse Conditions Menu to determine if the player can unlock a hole
	/// </summary>
	/// <param name="courseIndex"></param>
	/// <returns>The amount of objectives earned for the course</returns>
	public int GetObjectivesEarnedInCourse(int courseIndex)
	{
		int counter = 0;

		int firstLvlInCourse = (18 * courseIndex) + 1;

		for (int i = firstLvlInCourse; i < firstLvlInCourse + 18; ++i)
		{
			for (int j = 0; j < 3; ++j)
			{
				if (ObjectivesEarnedPerLevelCrunched.IsObjectiveEarned(i, j))
				{
					counter++;
				}	
			}
		}

		return counter;
	}

	/// <summary>
	/// Runs once per load because ObjectivesWereInit guards it. It makes sure the bitfield exists
	/// and is verified, moves old bool flags into the bitfield, then appends one entry per level in
	/// objs that ObjectivesEarned does not yet cover, creating one objective object per listed type
	/// and seeding each object's earned flag from the bitfield.
	/// </summary>
	public void InitObjectives(List<List<ObjectiveData>> objs)
	{
		if (!ObjectivesWereInit)
		{
			bool flagForLocalSave = false;

			if (ObjectivesEarnedPerLevelCrunched == null)
			{
				ObjectivesEarnedPerLevelCrunched = new ObjectivesEarnedBitfield();
			}
			// A failed verification marks the profile for a local save so the corrected bitfield
			// is written back.
			if (!ObjectivesEarnedPerLevelCrunched.VerifyBitfield())	// Will attempt to resolve an error
			{
				flagForLocalSave = true;
			}

			if (ObjectivesEarnedPerLevel == null)
			{
				ObjectivesEarnedPerLevel = new List<List<bool>>();
			}
			// At this point we want to convert the old bool objs into the new format
			if (ObjectivesEarnedPerLevel.Count > 0)
			{
				for (int i = 0; i < ObjectivesEarnedPerLevel.Count; ++i)
				{
					for (int j = 0; j < 3; ++j)
					{
						if (ObjectivesEarnedPerLevel[i][j])
						{
							// Old lists are zero-based by level, so index i becomes level i + 1 in
							// the bitfield.
							ObjectivesEarnedPerLevelCrunched.SetObjectiveEarned(i + 1, j);	
						}
					}	
				}	
				ObjectivesEarnedPerLevel.Clear();
				flagForLocalSave = true;
			}

			if (ObjectivesEarned == null)
			{
				//Create the big cube list
				ObjectivesEarned = new List<List<List<ObjectiveAbstract>>>();
			}
			// Levels already present keep their objects; building resumes at the first missing
			// level, so levelIndex tracks the entry just appended in the loop below.
			int levelIndex = ObjectivesEarned.Count;
			if(levelIndex < 0)
				levelIndex = 0;

			ObjectiveData tmpObj = new ObjectiveData();

			//add the 3rd dimension which is the objective number
			while (ObjectivesEarned.Count < objs.Count)
			{
				ObjectivesEarned.Add(new List<List<ObjectiveAbstract>>());
				// The freshly added level list is empty, so Count - 1 is -1 and is clamped to
				// start at objective 0.
				int objectiveNumber = ObjectivesEarned[levelIndex].Count - 1;
				if(objectiveNumber < 0)
					objectiveNumber = 0;

				// Each level gets three objective slots, each built from
				// objs[levelIndex][objectiveNumber], so every level in objs needs at least three
				// ObjectiveData entries.
				while (ObjectivesEarned[levelIndex].Count < 3)
				{
					tmpObj = null;
					tmpObj = objs[levelIndex][objectiveNumber];
					ObjectivesEarned[levelIndex].Add(new List<ObjectiveAbstract>());

					//add the objective of type Such like sinkO or shotO
					int objSubPart = ObjectivesEarned[levelIndex][objectiveNumber].Count - 1;
					if(objSubPart < 0)
						objSubPart = 0;

					// One object per entry in ObjectivesTypes, e.g. types shot and sink produce a
					// ShotObjectives followed by a SinkObjective, both built from the same
					// ObjectiveData.
					while (ObjectivesEarned[levelIndex][objectiveNumber].Count < objs[levelIndex][objectiveNumber].ObjectivesTypes.Count )
					{
						switch (tmpObj.ObjectivesTypes[objSubPart])
						{
							case (ObjectiveData.ObjectiveActionType.sink):
							{
								ObjectivesEarned[levelIndex][objectiveNumber].Add(new SinkObjective(tmpObj));
								break;
							}

							case (ObjectiveData.ObjectiveActionType.shot):
							{
								ObjectivesEarned[levelIndex][objectiveNumber].Add(new ShotObjectives(tmpObj));
								break;
							}

							case (ObjectiveData.ObjectiveActionType.powerUp):
							{
								ObjectivesEarned[levelIndex][objectiveNumber].Add(new PowerUpObjective(tmpObj));
								break;
							}

							case (ObjectiveData.ObjectiveActionType.gear):
							{
								ObjectivesEarned[levelIndex][objectiveNumber].Add(new GearObjective(tmpObj));
								break;
							}

							case (ObjectiveData.ObjectiveActionType.snap):
							{
								ObjectivesEarned[levelIndex][objectiveNumber].Add(new SnapObjective(tmpObj));
								break;
							}

							case (ObjectiveData.ObjectiveActionType.par):
							{
								ObjectivesEarned[levelIndex][objectiveNumber].Add(new ParObjective(tmpObj));
								break;
							}

							case (ObjectiveData.ObjectiveActionType.oneShot):
							{
								ObjectivesEarned[levelIndex][objectiveNumber].Add(new OneShotObjective(tmpObj));
								break;
							}
							default:
							{
								break;
							}
						}

						// Initiate the earned state of the objective
						if (ObjectivesEarnedPerLevelCrunched.IsObjectiveEarned(levelIndex + 1, objectiveNumber))
						{
							ObjectivesEarned[levelIndex][objectiveNumber][objSubPart]._isEarned = true;
						}
						else
						{
							ObjectivesEarned[levelIndex][objectiveNumber][objSubPart]._isEarned = false;
						}

						objSubPart++;
					}// close while (ObjectivesEarned[levelIndex][objectiveNumber].Count < objs[levelIndex][objectiveNumber].ObjectivesTypes.Count )
					objectiveNumber++;
				}// close while (ObjectivesEarned[levelIndex].Count < 3)
				// New containers were created, so a local save is flagged.
				flagForLocalSave = true;
				levelIndex++;
			}//close while (ObjectivesEarned.Count < objs.Count)

			ObjectivesWereInit = true;

			if (flagForLocalSave)
			{
				UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerScore);
			}
		}
	}

	#endregion


	#region HOLES
	/// <summary>
	/// courseNumber is a zero-based index. The stored value is clamped into 0..18, and the
	/// corrected value is saved, so the count read back is always a valid hole count.
	/// </summary>
	public int GetLastUnlockedHoleInCourse(int courseNumber)
	{
		//By convention, there is always one hole unlocked at least
		if (LastUnlockedLevelList[courseNumber] < 0)
		{
			LastUnlockedLevelList[courseNumber] = 0;
			
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
        else if (LastUnlockedLevelList[courseNumber] > 18)
		{
			LastUnlockedLevelList[courseNumber] = 18;
			
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}

		return LastUnlockedLevelList[courseNumber];
	}

	/// <summary>
	/// Same clamping for the course index held by TransientDataManager; an index outside the list,
	/// including -1 for no course, returns 0 without touching the list.
	/// </summary>
	public int GetLastUnlockedHoleInCurrentCourse()
	{
		//By convention, there is always one hole unlocked at least
		if(UnityService<TransientDataManager>.Instance.CurrentCourseIndex > -1 &&
			UnityService<TransientDataManager>.Instance.CurrentCourseIndex < LastUnlockedLevelList.Count)
		{
			if(LastUnlockedLevelList[UnityService<TransientDataManager>.Instance.CurrentCourseIndex] < 0)
			{
				LastUnlockedLevelList[UnityService<TransientDataManager>.Instance.CurrentCourseIndex] = 0;
				
				UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
			}
			else if(LastUnlockedLevelList[UnityService<TransientDataManager>.Instance.CurrentCourseIndex] > 18)
			{
				LastUnlockedLevelList[UnityService<TransientDataManager>.Instance.CurrentCourseIndex] = 18;
				
				UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
			}
			
			return LastUnlockedLevelList[UnityService<TransientDataManager>.Instance.CurrentCourseIndex];
		}			
		
		return 0;
	}

	/// <summary>
	/// Return the count of unlockable holes for each course
	/// </summary>
	/// <returns></returns>
	public int GetUnlockHoleCountForAllCourses()
	{
		int count = 0;
		int totalCourseCount = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length;

		for(int i = 0; i < totalCourseCount; i++)
		{
			int unlockedHoleCount = GetLastUnlockedHoleInCourse(i);
			count += unlockedHoleCount;
		}

		return count;
	}

	/// <summary>
	/// Caps at 18; a save is flagged even when the value was already at the cap.
	/// </summary>
	public void IncrementLastUnlockedHoleInCourse(int courseNumber)
	{
        if (LastUnlockedLevelList[courseNumber] < 18)
		{
			LastUnlockedLevelList[courseNumber]++;
		}
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
	}

	/// <summary>
	/// Marks every course as having all 18 holes unlocked, iterating over UnlockedCourses.Count, so
	/// LastUnlockedLevelList must be at least as long; shouldSave false leaves the save to the
	/// caller.
	/// </summary>
	public void SetLastUnlockedHoleForAllCourses(bool shouldSave = true)
	{
		int courseCount = UnlockedCourses.Count;
		for (int idx = 0; idx < courseCount; ++idx)
		{
            LastUnlockedLevelList[idx] = 18;
		}

		if (shouldSave)
		{
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// courseNumber is a zero-based index into UnlockedCourses.
	/// </summary>
	public void SetUnlockedCourse(int courseNumber)
	{
		UnlockedCourses[courseNumber] = true;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
	}

	public bool IsCourseUnlocked(int courseNumber)
	{
		return UnlockedCourses[courseNumber];
	}	

	public void SetAllUnlockedCourse()
	{
		int courseCount = UnlockedCourses.Count;
		for (int idx = 0; idx < courseCount; ++idx)
		{
			UnlockedCourses[idx] = true;
		}

		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
	}

	/// <summary>
	/// Unlocks only the first locked course in list order, so courses open strictly in sequence;
	/// when all are unlocked nothing changes but a save is still flagged.
	/// </summary>
	public void SetNextUnlockedCourse()
	{
		var idxNewlyUnlockedCourse = -1;
		for (int idx = 0; idx < UnlockedCourses.Count; ++idx)
		{
			if (UnlockedCourses[idx] == false)
			{
				idxNewlyUnlockedCourse = idx;
				break;
			}
		}
		if (idxNewlyUnlockedCourse != -1 && idxNewlyUnlockedCourse < UnlockedCourses.Count)
		{
			UnlockedCourses[idxNewlyUnlockedCourse] = true;
		}

		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
	}

	/// <summary>
	/// Converts an absolute level number to its hole within the course, e.g. 19 gives 1 and 36
	/// gives 18; numbers outside 1..the last configured level give 1.
	/// </summary>
	public int GetRelativeLevelNumber(int levelNumber)
	{
		if (levelNumber > 0 && levelNumber <= ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Last().Levels.Last().LevelNumber)
		{
			if (levelNumber % 18 == 0)
			{
				return 18;
			}
			else
			{
				return levelNumber % 18;
			}
		}
		return 1;
	}

	/// <summary>
	/// Position for the current course's last unlocked hole, which GetLevelPositionOfPicture
	/// returns unchanged.
	/// </summary>
	public int GetLevelPositionOfOurPicture()
	{
		return GetLevelPositionOfPicture(UnityService<TransientDataManager>.Instance.CurrentCourseIndex, GetLastUnlockedHoleInCourse(UnityService<TransientDataManager>.Instance.CurrentCourseIndex));
	}

	/// <summary>
	/// Gets the level position of a picture (by level completion) inside the ClubHouse Menu
	/// </summary>
	/// <param name="lastUnlockedCourseNumber"></param>
	/// <param name="lastUnlockedLevelNumber"></param>
	/// <returns></returns>
	public int GetLevelPositionOfPicture(int lastUnlockedCourseNumber, int lastUnlockedLevelNumber)
	{
		// Only the hole number is used; the course argument does not affect the result.
		return lastUnlockedLevelNumber;
	}
	#endregion


	#region LEADERBOARD

	/// <summary>
	/// Adds a level to pending level scores to post
	/// </summary>
	/// <param name="levelNumber">level to add</param>
	private void AddToPendingScoreLevels(int levelNumber)
	{
		// Duplicate levels are ignored, and a save is flagged only when the list actually changes.
		if (!PendingScoreLevels.Contains(levelNumber))
		{
			PendingScoreLevels.Add(levelNumber);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// Removes a level from pending level scores to post
	/// </summary>
	/// <param name="levelNumber">level to remove</param>
	private void RemoveFromPendingScoreLevels(int levelNumber)
	{
		if (PendingScoreLevels.Contains(levelNumber))
		{
			PendingScoreLevels.Remove(levelNumber);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// Adds a course to pending courses scores to post
	/// </summary>
	/// <param name="courseNumber">course to add</param>
	private void AddToPendingScoreCourses(int courseNumber)
	{
		if (!PendingScoreCourses.Contains(courseNumber))
		{
			PendingScoreCourses.Add(courseNumber);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// Removes a course from pending courses scores to post
	/// </summary>
	/// <param name="courseNumber">course to remove</param>
	private void RemoveFromPendingScoreCourses(int courseNumber) 
	{
		if (PendingScoreCourses.Contains(courseNumber))
		{
			PendingScoreCourses.Remove(courseNumber);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// Adds a leaderboard score to pending scores to post for daily game mode
	/// </summary>
	/// <param name="scoreToPost">Score to post</param>
	/// 
	public void AddToPendingDailyLeaderboardScore(LeaderboardScoreToPost scoreToPost)
	{
		if (scoreToPost != null)
		{
			int index = PendingDailyLeaderboardScore.FindIndex(x => x.LeaderboardId == scoreToPost.LeaderboardId);
			if(index >= 0)
			{
				PendingDailyLeaderboardScore[index] = scoreToPost;
			}
			else
			{
				PendingDailyLeaderboardScore.Add(scoreToPost);
			}			
		}
	}

	/// <summary>
	/// Removes a leaderboard score from pending scores to post for daily game mode
	/// </summary>
	/// <param name="scoreToPost">Score to remove</param>
	public void RemoveFromPendingDailyLeaderboardScore(LeaderboardScoreToPost scoreToPost)
	{
		if (PendingDailyLeaderboardScore.Contains(scoreToPost))
		{
			PendingDailyLeaderboardScore.Remove(scoreToPost);
		}
	}

	/// <summary>
	/// Versus counterpart of AddToPendingDailyLeaderboardScore with the same replace-by-id rule.
	/// </summary>
	public void AddToPendingVersusLeaderboardScore(LeaderboardScoreToPost scoreToPost)
	{
		if (scoreToPost != null)
		{
			int index = PendingVersusLeaderboardScore.FindIndex(x => x.LeaderboardId == scoreToPost.LeaderboardId);
			if(index >= 0)
			{
				PendingVersusLeaderboardScore[index] = scoreToPost;
			}
			else
			{
				PendingVersusLeaderboardScore.Add(scoreToPost);
			}			
		}
	}

	public void RemoveFromPendingVersusLeaderboardScore(LeaderboardScoreToPost scoreToPost)
	{
		if (PendingVersusLeaderboardScore.Contains(scoreToPost))
		{
			PendingVersusLeaderboardScore.Remove(scoreToPost);
		}
	}

	/// <summary>
	/// Rewards with neither a daily nor a versus part are dropped; otherwise one entry per
	/// WeekNumber is kept, replacing an older one for the same week.
	/// </summary>
	public void AddToPendingWeeklyReward(WeeklyLeagueReward weeklyReward)
	{
		if (weeklyReward != null)
		{
			if (weeklyReward.HasDailyReward || weeklyReward.HasVersusReward)
			{
				int index = PendingWeeklyReward.FindIndex(x => x.WeekNumber == weeklyReward.WeekNumber);
				if(index >= 0)
				{
					PendingWeeklyReward[index] = weeklyReward;
				}
				else
				{
					PendingWeeklyReward.Add(weeklyReward);			
				}			

			}
		}
	}

	public bool HasPendingWeeklyReward()
	{
		return PendingWeeklyReward != null && PendingWeeklyReward.Count > 0;
	}

	/// <summary>
	/// Removes and returns the oldest reward, or null when none is queued.
	/// </summary>
	public WeeklyLeagueReward PopPendingWeeklyReward()
	{
		if (HasPendingWeeklyReward())
		{
			WeeklyLeagueReward ret = PendingWeeklyReward[0];
			PendingWeeklyReward.RemoveAt(0);

			return ret;
		}

		return null;
	}
		
	/// <summary>
	/// Re-posts every queued level, course, daily and versus score; each request's completion
	/// callback then removes or re-queues its entry.
	/// </summary>
	public void UpdatePendingScores()
	{
		// Levels
		for (int i = 0; i < PendingScoreLevels.Count; ++i)
		{
			UpdateLevelScore(PendingScoreLevels[i]);
		}

		// Courses
		for (int i = 0; i < PendingScoreCourses.Count; ++i)
		{
			UpdateCourseScore(PendingScoreCourses[i]);
		}

		// Daily
		for (int i = 0; i < PendingDailyLeaderboardScore.Count; ++i)
		{
			PostPendingDailyLeaderboardScore(PendingDailyLeaderboardScore[i]);
		}

		// Versus
		for (int i = 0; i < PendingVersusLeaderboardScore.Count; ++i)
		{
			PostPendingVersusLeaderboardScore(PendingVersusLeaderboardScore[i]);
		}
	}

	/// <summary>
	/// Updates the legacy (golf) level or course scores
	/// </summary>
	/// <param name="isLevelScore">Is it a level or a course</param>
	/// <param name="targetNumber">The level or course number to update</param>
	public void UpdateScores(bool isLevelScore, int targetNumber)
	{
		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus ||
			UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily ||
			!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			return;
		}

		if (isLevelScore)
		{
			UpdateLevelScore(targetNumber);
		}
		else
		{
			UpdateCourseScore(targetNumber);
		}
	}

	/// <summary>
	/// Queues the level before posting so an interrupted post is retried later; a computed score of
	/// 0 or less posts nothing.
	/// </summary>
	private void UpdateLevelScore(int levelNumber)
	{
		int courseNumber = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseNumber(levelNumber);

		int lbScore = ComputeLbScoreLevel(levelNumber, courseNumber);
		if (lbScore > 0)
		{
			AddToPendingScoreLevels(levelNumber);

			PostScoreRequest request = new PostScoreRequest();
			LeaderboardName leaderboard = LevelInfoExtension.RetrieveHoleLeaderboardName(levelNumber);
			request.SetupRequest(leaderboard, lbScore, string.Empty);
			request.SaveLevelScoreInfo(levelNumber);
			request.OnCompleted += OnFetchPlayerInfoComplete;
			UnityService<WWWManager>.Instance.Commit(request);
		}
	}

	/// <summary>
	/// Unlike levels, a course score is queued and posted even when the computed value is not
	/// positive.
	/// </summary>
	private void UpdateCourseScore(int courseNumber)
	{
		int lbScore = ComputeLbScoreCourse(courseNumber);

		AddToPendingScoreCourses(courseNumber);

		PostScoreRequest request = new PostScoreRequest();
		// Course numbers are one-based here, and the leaderboard lookup takes the zero-based
		// index.
		LeaderboardName leaderboard = CourseInfoExtension.RetrieveCourseLeaderboardName(courseNumber - 1);
		request.SetupRequest(leaderboard, lbScore, string.Empty);
		request.SaveCourseScoreInfo(courseNumber);
		request.OnCompleted += OnFetchPlayerInfoComplete;
		UnityService<WWWManager>.Instance.Commit(request);
	}

	/// <summary>
	/// Daily scores combine Value1 and Value2 through ConvertFromScoreNPoints, while versus scores
	/// post Value1 directly; both address the board by the stored LeaderboardId string.
	/// </summary>
	private void PostPendingDailyLeaderboardScore(LeaderboardScoreToPost scoreToPost)
	{
		if (scoreToPost != null)
		{
			int lbScore = LeaderboardConvertor.ConvertFromScoreNPoints(scoreToPost.Value1, scoreToPost.Value2);

			PostScoreRequest request = new PostScoreRequest();
			request.SetupRequest(LeaderboardName.COUNT, lbScore, scoreToPost.LeaderboardId);
			request.SaveScoreInfo(scoreToPost);
			request.OnCompleted += OnPostPendingDailyLeaderboardScoreComplete;
			UnityService<WWWManager>.Instance.Commit(request);
		}
	}

	/// <summary>
	/// On failure the same object is put back in the queue, replacing any entry with the same
	/// LeaderboardId.
	/// </summary>
	private void OnPostPendingDailyLeaderboardScoreComplete(RequestResult result, PostScoreRequest request)
	{
		if (result == RequestResult.Succeeded)
		{
			RemoveFromPendingDailyLeaderboardScore(request.ScoreToPost);
		}
		else
		{
			AddToPendingDailyLeaderboardScore(request.ScoreToPost);
		}
	}

	private void PostPendingVersusLeaderboardScore(LeaderboardScoreToPost scoreToPost)
	{
		if (scoreToPost != null)
		{
			PostScoreRequest request = new PostScoreRequest();
			request.SetupRequest(LeaderboardName.COUNT, scoreToPost.Value1, scoreToPost.LeaderboardId);
			request.SaveScoreInfo(scoreToPost);
			request.OnCompleted += OnPostPendingVerusLeaderboardScoreComplete;
			
			UnityService<WWWManager>.Instance.Commit(request);			
		}
	}
	
	private void OnPostPendingVerusLeaderboardScoreComplete(RequestResult result, PostScoreRequest request)
	{
		if (result == RequestResult.Succeeded)
		{
			RemoveFromPendingVersusLeaderboardScore(request.ScoreToPost);
		}
		else
		{
			AddToPendingVersusLeaderboardScore(request.ScoreToPost);
		}
	}

	/// <summary>
	/// Completion handler for both level and course posts: success clears the matching pending
	/// entry, failure makes sure it stays queued for UpdatePendingScores.
	/// </summary>
	private void OnFetchPlayerInfoComplete(RequestResult result, PostScoreRequest request)
	{
		if (result == RequestResult.Succeeded)
		{
			if (request.IsLevelScore())
			{
				RemoveFromPendingScoreLevels(request.LevelNumber);
			}
			else if (request.IsCourseScore())
			{
				RemoveFromPendingScoreCourses(request.CourseNumber);
			}
		}
		else
		{
			if (request.IsLevelScore())
			{
				AddToPendingScoreLevels(request.LevelNumber);
			}
			else if (request.IsCourseScore())
			{
				AddToPendingScoreCourses(request.CourseNumber);
			}
		}
	}

	/// <summary>
	/// Computes the leaderboard score value to send to gamerhub for a course
	/// </summary>
	/// <param name="courseNumber"></param>
	/// <returns></returns>
	public int ComputeLbScoreCourse(int courseNumber)
	{
		int totalScore = GetCourseTotalScore(courseNumber);
		int totalPoints = GetCoursePoints(courseNumber).Sum();

		return LeaderboardLegacyConvertor.ComputeLeaderboardScore(totalScore, totalPoints);
	}

	/// <summary>
	/// Computes the leaderboard score value to send to gamerhub for a level
	/// </summary>
	/// <param name="levelNumber"></param>
	/// <param name="courseNumber"></param>
	/// <returns></returns>
	public int ComputeLbScoreLevel(int levelNumber, int courseNumber)
	{
		// Get level number related to each course
		int relativeLevelNumber = levelNumber % 18;
		if (relativeLevelNumber == 0) relativeLevelNumber = 18;

		int score = GetCourseScores(courseNumber)[relativeLevelNumber - 1];
		int points = GetCoursePoints(courseNumber)[relativeLevelNumber - 1];

		return LeaderboardLegacyConvertor.ComputeLeaderboardScore(score, points);
	}

	#endregion

	/// <summary>
	/// ObjectivesWereInit is cleared and the callback is subscribed before the load starts, so
	/// InitObjectives runs again with the freshly parsed data.
	/// </summary>
	public override void OnLoad()
	{
		ObjectivesWereInit = false;
		UnityService<ObjectivesManager>.Instance.OnLoadScceeded += OnParseObjectiveComplete;
		UnityService<ObjectivesManager>.Instance.LoadObjectivesFile();

		// Parse the last UnlockedCourse and UnlockedLevel save and change it to the new system
		if (LastUnlockedCourse > -1)
		{
			for (int cptCourse = 0; cptCourse <= LastUnlockedCourse; ++cptCourse)
			{
				UnlockedCourses[cptCourse] = true;
			}

			for (int cptCourse = 0; cptCourse < LastUnlockedCourse; ++cptCourse)
			{
                LastUnlockedLevelList[cptCourse] = 18;
			}
			
			int minusCountOfLastLevelUnlocked = 18 * LastUnlockedCourse - 1;// 18 represent the number of levels in one course and the -1 is to remove the last completed course
			LastUnlockedLevelList[LastUnlockedCourse] = LastUnlockedLevel - minusCountOfLastLevelUnlocked;
			if (LastUnlockedLevelList[LastUnlockedCourse] < 0)
			{
				LastUnlockedLevelList[LastUnlockedCourse] = 0;
			}
			else if (LastUnlockedLevelList[LastUnlockedCourse] > 18)
			{
				LastUnlockedLevelList[LastUnlockedCourse] = 18;
			}

			// Resetting the old fields makes the migration run only once.
			LastUnlockedCourse = -1;
			LastUnlockedLevel = 0;
		}

		// Verifies and fix the old coursedata file which don't have the good amount of course unlocked and hole unlocked
		if (UnlockedCourses.Count != ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length)
		{
			while (UnlockedCourses.Count < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length)
			{
				UnlockedCourses.Add(false);
			}
			//Need to Repopulate the list after adding new slots...
			UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerScore);
		}
		// Verifies and fix the old coursedata file which don't have the good amount of course unlocked and hole unlocked
		if (LastUnlockedLevelList.Count != ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length)
		{
			while (LastUnlockedLevelList.Count < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length)
			{
				LastUnlockedLevelList.Add(0);
			}
			//Need to Repopulate the list after adding new slots...
			UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// Unsubscribes first so the handler runs once per load, then builds the objective containers
	/// from the per-hole objective data.
	/// </summary>
	private void OnParseObjectiveComplete()
	{
		UnityService<ObjectivesManager>.Instance.OnLoadScceeded -= OnParseObjectiveComplete;
		InitObjectives(UnityService<ObjectivesManager>.Instance.ObjectivesForHole); // Create the container to save objective states

	}

	/// <summary>
	/// Stamps LastSaveTime with local time before the base save writes the profile.
	/// </summary>
	public override void OnSave()
	{
		LastSaveTime = DateTime.Now;

		base.OnSave();
	}

	/// <summary>
	/// Formats the old fields as course_level; once OnLoad has migrated them this reads -1_0.
	/// </summary>
	public string GetLastUnlockedCourseAndHole()
    {
        string lastUnlockedCourseAndHole = string.Format("{0}_{1}", LastUnlockedCourse, LastUnlockedLevel);
        return lastUnlockedCourseAndHole;
    }



	#region LeaderboardScoreToPost

	/// <summary>
	/// A score waiting to be posted: LeaderboardId selects the board, daily posts convert Value1
	/// and Value2 together, versus posts use Value1 alone.
	/// </summary>
	public class LeaderboardScoreToPost
	{
		public string LeaderboardId;
		public int Value1;
		public int Value2;

		public LeaderboardScoreToPost()
		{
			LeaderboardId = null;
			Value1 = 0;
			Value2 = 0;

		}

		/// <summary>
		/// Field-by-field copy, so the new object is a separate instance that the queue removal
		/// methods will not treat as the original.
		/// </summary>
		public LeaderboardScoreToPost(LeaderboardScoreToPost scoreToPost)
		{
			LeaderboardId = scoreToPost.LeaderboardId;
			Value1 = scoreToPost.Value1;
			Value2 = scoreToPost.Value2;
		}
	}

	#endregion
}
