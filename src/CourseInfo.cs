using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One course of the campaign, as held by the course progression asset: its holes, theme, map
/// images and club-house unlock conditions.
/// </summary>
[Serializable]
public partial class CourseInfo
{
	#region Data
	/// <summary> Number of the course, from 1. </summary>
	public int CourseNumber;
	/// <summary> Localization id of the course name. </summary>
	public string CourseName;
	/// <summary> Theme name: picks the course textures, render settings and sounds. </summary>
	public string CourseThemeName;
	/// <summary> Position of the course in the course select menu, from 1. </summary>
	public int DisplayMenuIndex;
	/// <summary> The course ships with the game (no download needed). </summary>
	public bool InitialCourse;
	/// <summary> The course's tree lightmap ships with the game. </summary>
	public bool InitialLightmapTree;
	/// <summary> The trees have their own lightmap. </summary>
	public bool IsUsingSeperateLightmapForTree;
	/// <summary> Bundle of the lower map image. </summary>
	public string LowerImageName;
	/// <summary> Bundle of the upper map image. </summary>
	public string UpperImageName;
	/// <summary> Skybox material of the course. </summary>
	public string BaseSkyboxMaterial;
	/// <summary> Colour of the course's flags on the map. </summary>
	public Color FlagColor = Color.white;
	/// <summary> The holes, in playing order. </summary>
	public List<LevelInfo> Levels = new List<LevelInfo>();
	/// <summary> What unlocks the course in the club house. </summary>
	public ClubHouseConditions ClubHouseConditions = new ClubHouseConditions();
	#endregion

	#region Queries
	/// <summary>
	/// Sum of the pars of the course's holes.
	/// </summary>
	public int GetCoursePar()
	{
		int par = 0;
		foreach (LevelInfo level in Levels)
		{
			par += level.Par;
		}
		return par;
	}
	#endregion
}
