/*
 * Packs a golf score and a point count into one integer leaderboard value and unpacks it again,
 * and builds the ids of the daily and versus leaderboards. The Current id builders take the
 * league, week date and week number from the saved player stats and hand them to the Arbitrary
 * builders, which return null if formatting throws. A higher packed value means fewer hits, then
 * more points.
 */
using System;

public class LeaderboardConvertor
{
	// Best score is kBestScore and worst score is kWorstScore
	// Leaderboard value = score relative to par + point count
	//
	// So we want to have a higher leaderboard score for player with the lesser amount of hit
	// and maximum amount of money
	//
	// Value format will be :
	// abbbbbb
	// a = kWorstScore - hits relative to par
	// bbbbbb = points
	 
	private const int kBestScore = -1000;
	private const int kWorstScore = 1000;
	private const int kScoreStartAt = 1000000;
	private const string kFormatedPoints = "D6";

    public static string GenerateCurrentDailyLeaderboardId(DailyWeekTable.Day day, bool isLeagueLeaderboard)
    {
        int league = 0;
        if (isLeagueLeaderboard)
        {
            league = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague;
        }
        return GenerateArbitraryDailyLeaderboardId(day, league, UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate, UnityService<PersistentManager>.Instance.ProfilePlayerStats.WeekNumber);
    }

	public static string GenerateArbitraryDailyLeaderboardId(DailyWeekTable.Day day, int league, DateTime lastWeekDate, int weekNum)
	{
		try
		{
			// For week 7, day value 2 and league 3 the later parts read
			// week-0007-day2-league000003; the league reuses the six-digit points format.
			return string.Format("daily0{0}-week-{1}-day{2}-league{3}", (lastWeekDate).ToString("yy"), weekNum.ToString("D4"), ((int)day).ToString("D1"), league.ToString(kFormatedPoints));
		}
		catch (Exception)
		{
			return null;
		}
	}

    public static string GenerateCurrentVersusLeaderboardId(bool isLeagueLeaderboard)
    {
        int league = 0;
        if (isLeagueLeaderboard)
        {
            league = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague;
        }
        return GenerateArbitraryVersusLeaderboardId(league, UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate, UnityService<PersistentManager>.Instance.ProfilePlayerStats.WeekNumber);
    }

	public static string GenerateArbitraryVersusLeaderboardId(int league, DateTime lastWeekDate, int weekNum)
	{
		try
		{
			return string.Format("versus{0}-week-{1}-0000-league{2}", (lastWeekDate).ToString("yy"), weekNum.ToString("D4"), league.ToString(kFormatedPoints));
		}
		catch (Exception)
		{
			return null;
		}
	}

	public static string GenerateUid(string text)
	{
		var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(text);
		// Ticks count 100-nanosecond units, so Ticks / 10 is microseconds; its last nine digits
		// are appended, zero-padded.
		return Convert.ToBase64String(plainTextBytes) + string.Format("{0:d9}", (DateTime.Now.Ticks / 10) % 1000000000);
	}

	public static int ConvertFromScoreNPoints(int score, int points)
	{
		// Scores above 1000 clamp to 0 here so the leading part is never negative; points are then
		// clamped to 0..999999 so they always fill exactly six digits.
		int scoreRelativeToPar = kWorstScore - score;
		if (scoreRelativeToPar < 0)
		{
			scoreRelativeToPar = 0;
		}
		if (points >= kScoreStartAt)
		{
			// Display that it's too much
			points = 999999;
		}
		if (points < 0)
		{
			points = 0;
		}

		try
		{
			// Example: score 3 and points 4520 give "997" + "004520", read back as 997004520.
			string lbScore = string.Format("{0}{1}", scoreRelativeToPar, points.ToString(kFormatedPoints));
			return lbScore.ToInt();
		}
		catch (Exception)
		{
			return 0;
		}
	}

    public static void ConvertToScoreNPoints(int lbScore, out int? score, out int? points)
	{
        // Integer division and remainder undo the packing: 997004520 gives 997, so score 1000 -
        // 997 = 3, and points 4520.
        score = lbScore / kScoreStartAt;
        score = score.HasValue ? kWorstScore - score.Value : (int?)null;

        points = lbScore % kScoreStartAt;
	}
}
