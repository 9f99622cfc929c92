using System;

/// <summary>
/// Course helpers.
/// </summary>
public static class CourseInfoExtension
{
	/// <summary>
	/// Leaderboard of the course at this 0-based index ("Course" and its number).
	/// </summary>
	public static LeaderboardName RetrieveCourseLeaderboardName(int courseIndex)
	{
		return (LeaderboardName)Enum.Parse(typeof(LeaderboardName), "Course" + (courseIndex + 1));
	}
}
