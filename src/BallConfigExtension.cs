using UnityEngine;

/// <summary>
/// Levels of a ball, as ClubConfigExtension gives them for a club.
/// </summary>
public static class BallConfigExtension
{
	/// <summary>
	/// Index of the ball's highest level; -1 for a ball with no levels.
	/// </summary>
	public static int GetMaxBallLevelIndex(this BallStats ball)
	{
		return ball.BallLevels.Count - 1;
	}

	/// <summary>
	/// The ball's level at the player's equipped ball level; an out-of-range level gives level 0.
	/// </summary>
	public static BallLevel GetEquippedBallLevel(this BallStats ball)
	{
		return GetBallLevel(ball, UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel);
	}

	/// <summary>
	/// The ball's level at the player's equipped ball level, a negative saved level taken as 0.
	/// </summary>
	public static BallLevel GetAvailableBallLevel(this BallStats ball)
	{
		int index = Mathf.Max(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel, 0);
		return GetBallLevel(ball, index);
	}

	private static BallLevel GetBallLevel(BallStats ball, int level)
	{
		if (level >= 0 && level < ball.BallLevels.Count)
		{
			return ball.BallLevels[level];
		}
		return ball.BallLevels[0];
	}
}
