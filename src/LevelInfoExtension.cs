using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hole helpers: display numbering within a course, wind text, objectives, wind reset and leaderboards.
/// </summary>
public static class LevelInfoExtension
{
	/// <summary>
	/// Holes per course: level numbers of course n run from 18 * (n - 1) + 1.
	/// </summary>
	private const int kHolesPerCourse = 18;

	/// <summary>
	/// Hole number shown to the player: the hole's place within its course, from 1 to 18.
	/// </summary>
	public static int GetDisplayIndexForCurrentHole(this LevelInfo levelInfo)
	{
		return (levelInfo.LevelNumber - 1) % kHolesPerCourse + 1;
	}

	/// <summary>
	/// Localized text of the hole's wind strength.
	/// </summary>
	public static string GetWindSpeedStr(this LevelInfo levelInfo)
	{
		return Localization.instance.Get("id_wind_" + levelInfo.LevelWindSpeed.ToString().ToLowerInvariant());
	}

	/// <summary>
	/// Level number of the hole shown as displayIndex in the current course.
	/// </summary>
	public static int GetLogicalIndexForCurrentHoleDisplayIndex(int displayIndex)
	{
		return UnityService<TransientDataManager>.Instance.CurrentCourseIndex * kHolesPerCourse + displayIndex;
	}

	/// <summary>
	/// The objectives of the hole, as loaded by the objectives manager.
	/// </summary>
	public static List<ObjectiveData> ObjectivesForCurrentHole(this LevelInfo levelInfo)
	{
		return UnityService<ObjectivesManager>.Instance.ObjectivesForHole[levelInfo.LevelNumber - 1];
	}

	/// <summary>
	/// Clears the wind of the last play, so the next play draws a new one.
	/// </summary>
	public static void ResetWind(this LevelInfo levelInfo)
	{
		levelInfo.WindForce = -1f;
		levelInfo.WindDirection = Vector3.zero;
	}

	/// <summary>
	/// Leaderboard of the hole with this level number ("H" and the number).
	/// </summary>
	public static LeaderboardName RetrieveHoleLeaderboardName(int levelNumber)
	{
		return (LeaderboardName)Enum.Parse(typeof(LeaderboardName), "H" + levelNumber);
	}
}
