using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Course list asset of the map settings.
/// </summary>
public class CourseSettings : ScriptableObject
{
	public List<CourseInfo> Courses = new List<CourseInfo>();
}
