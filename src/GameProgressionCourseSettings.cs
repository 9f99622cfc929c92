using UnityEngine;

/// <summary>
/// The course progression asset: every course of the campaign with its holes, in order.
/// </summary>
public class GameProgressionCourseSettings : ScriptableObject
{
	/// <summary> The courses, in campaign order. </summary>
	public CourseInfo[] Courses = new CourseInfo[0];

	/// <summary> Level number of the tutorial hole. </summary>
	public int FtueLevelNumber = 1;
}
