using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the map editor does with a course: its holes' map positions taken from the map scene.
/// </summary>
public partial class CourseInfo
{
	#region Editor
	/// <summary>
	/// Takes the map position of each hole from the flag that the map scene places for it (one flag
	/// per hole slot, 18 slots shared by all courses).
	/// </summary>
	public void UpdateInfosFromScene(MapMenu map, int courseIndex)
	{
		foreach (LevelInfo level in Levels)
		{
			MapLevelController flag = map.LevelPrefabs[(level.LevelNumber - 1) % GameConst.kLevelsInCourse];
			if (flag != null)
			{
				level.HolePosition = flag.transform.localPosition;
			}
		}
	}

	/// <summary>
	/// Gives a hole that has no map position yet the position of the same slot in another course.
	/// </summary>
	public void MergeInfosFromScene(MapMenu map, int courseIndex)
	{
		CourseInfo[] courses = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses;
		for (int i = 0; i < Levels.Count; i++)
		{
			for (int other = 0; other < courses.Length && Levels[i].HolePosition == Vector3.zero; other++)
			{
				if (other != courseIndex && i < courses[other].Levels.Count)
				{
					Levels[i].HolePosition = courses[other].Levels[i].HolePosition;
				}
			}
		}
	}
	#endregion
}
