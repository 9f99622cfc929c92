/*
 * Older leaderboard encoding: a hit count and a signed point count become one integer, and a
 * stored value is decoded back and shown as a score relative to par. The hit part sits in the
 * millions as 1000 - (hits + 5). The points part below it is a sign digit (2 positive, 1 zero, 0
 * negative) followed by five digits of magnitude. Decoding takes the par from the current daily's
 * holes in daily mode, otherwise from a course or a level.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class LeaderboardLegacyConvertor
{
	private const int kRangePts = 5;
	private const int kRangeScore = 3;
	 
	public static int ComputeLeaderboardScore(int score, int points) 
	{
		// A score of 0 yields -1, which ConvertLbScore maps back to null.
		if(score == 0)
			return -1;

		return LeaderboardScore(score, points);		
	}
	
	private static int LeaderboardScore(int score, int points)
	{
		int outScore = CheatFreeScore(score, kRangeScore);
		int outPoints = CheatFreePoints(points, kRangePts);
		
		// score starts at index 1 to keep 0(score) with count of points<10
		int lbScore = outScore * (int)Math.Pow(10, 6) + outPoints;
			
		return lbScore;
	}
	
	private static int CheatFreeScore(int score, int rangeScore)
	{
		// Hits above 999 clamp to 999; example: 72 gives 1000 - 77 = 923.
		int outScore = score > Math.Pow(10, rangeScore) -1 ? (int)Math.Pow(10, rangeScore) -1 : score;
		
		outScore += 5;
		outScore = (int) Math.Pow(10, rangeScore) - outScore;
		
		return outScore;
	}
	
	private static int CheatFreePoints(int points, int rangePts)
	{
		int  mult = 0;
		
		if (points > 0)
			mult = 2;
		else if (points==0)
			mult = 1;
			
		// The magnitude clamps to 99999; 4520 gives 204520, 0 gives 100000 and -300 gives 300.
		int tmpPoints = Math.Abs(points) > Math.Pow(10, rangePts) - 1 ? (int)Math.Pow(10, rangePts) - 1 : Math.Abs(points);
		int outPoints = mult * (int)Math.Pow(10, rangePts) + tmpPoints;
		
		
		return outPoints; 
	}
	
	public static KeyValuePair<int, int> ConvertLeaderboardScore(int lbScore)
	{
		if(lbScore > Math.Pow(10,6))
		{
			KeyValuePair<int, int> scoreNpts;
			// Example 923204520: 923 with remainder 204520, whose sign digit 2 means positive, so
			// points 4520 and hits 1000 - 923 - 5 = 72.
			int score = lbScore / (int)Math.Pow(10, 6);
			
			int tmpPoints = lbScore - score * (int)Math.Pow(10, 6);
			int points = 0;
			
			if(tmpPoints >= (int)Math.Pow(10, 5) * 2)
			{
				points = tmpPoints - 2 * (int)Math.Pow(10, 5);
			}
			else if(tmpPoints >= (int)Math.Pow(10, 5))
			{
				points = 0;
			}
			else
				points = tmpPoints * -1;
				
			score = (int)Math.Pow(10, 3) - score;
			score -= 5;
			
				
			scoreNpts = new KeyValuePair<int, int>(score, points);
			
			return scoreNpts;
		}
		
		// Values of 1,000,000 or less decode to the fixed pair (-1337, 0); this covers every value
		// built from 995 hits or more, whose hit part is zero or negative.
		return new KeyValuePair<int, int>(-1337, 0); 
	}

	public static KeyValuePair<int, int>? ConvertLbScore(int lbScore, bool isCourse, CourseInfo ci, LevelInfo li)
	{
		if (lbScore == -1)
		{
			return null;
		}
		KeyValuePair<int, int> p = ConvertLeaderboardScore(lbScore);
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            p = GetDisplayedCurrentDailyScoreNPoints(p, isCourse, ci, li);
        }
        else
        {
		    p = GetDisplayedScoreNPoints(p, isCourse, ci, li);
        }
		return p;
	}

	public static KeyValuePair<int, int> GetDisplayedScoreNPoints(KeyValuePair<int, int> scoreNPoints, bool isCourse, CourseInfo ci, LevelInfo li)
	{
		int points = scoreNPoints.Value;
		int golfScore = isCourse ? CourseHitsToGolfScore(scoreNPoints.Key, ci) : LevelHitsToGolfScore(scoreNPoints.Key, li);
		return new KeyValuePair<int, int>(golfScore, points);
	}

	public static int CourseHitsToGolfScore(int nbHits, CourseInfo ci)
	{
		// Without course or level info the displayed score is 0; the GolfScoreTo methods invert
		// this and also give 0 for null input.
		return ci != null ? nbHits - ci.GetCoursePar() : 0;
	}

	public static int LevelHitsToGolfScore(int nbHits, LevelInfo li)
	{
		return li != null ? nbHits - li.Par : 0;
	}

	public static int GolfScoreToCourseHits(int? score, CourseInfo ci)
	{
		return score != null && ci != null ? ((int)score) + ci.GetCoursePar() : 0;
	}
	
	public static int GolfScoreToLevelHits(int? score, LevelInfo li)
	{
		return score != null && li != null ? ((int)score) + li.Par : 0;
	}

    public static KeyValuePair<int, int> GetDisplayedCurrentDailyScoreNPoints(KeyValuePair<int, int> scoreNPoints, bool isCourse, CourseInfo ci, LevelInfo li)
    {
        int points = scoreNPoints.Value;

        if (UnityService<DailyManager>.Instance.CurrentDaily != null)
        {
            int hit;

            WWWPlayer.Daily daily = UnityService<DailyManager>.Instance.CurrentDaily;
            int courseNumber = daily.Data.CourseIndex;
            List<int> parList = new List<int>();
            // Pars are summed over each hole the daily plays in its course, and the sum is
            // subtracted from the stored hits.
            foreach (int relativLevelNumber in daily.Data.HoleToPlayIndex)
            {
                parList.Add(RetrieveParForLevel(courseNumber, relativLevelNumber));
            }
            hit = scoreNPoints.Key - parList.Sum();

            return new KeyValuePair<int, int>(hit, points);
        }
        else
        {
            return GetDisplayedScoreNPoints(scoreNPoints, isCourse, ci, li);
        }
    }

	public static int RetrieveParForLevel(int courseNumber, int relativeLevelNumber)
	{
		CourseInfo lastCourse = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length - 1];
        // Course and level numbers are 1-based, hence the -1 indexes; input outside the range
        // returns int.MinValue.
        if (courseNumber <= lastCourse.CourseNumber && relativeLevelNumber - 1 < GameConst.kLevelsInCourse) // 18 because base index 0
		{
			return ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[courseNumber - 1].Levels[relativeLevelNumber - 1].Par;
		}

		return int.MinValue;
	}
}
