using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hole of a course, as held by the course progression asset: its number, par, tees, wind,
/// cup and scene. Level numbers run over the whole campaign, 18 per course (course 2 starts at 19).
/// </summary>
[Serializable]
public class LevelInfo
{
	#region Enums
	/// <summary>
	/// Where the pin is placed on the green.
	/// </summary>
	public enum HoleDifficulty
	{
		Easy,
		Medium,
		Hard,
		Count
	}

	/// <summary>
	/// Strength range of the wind. None marks "no value"; NoWind is the calm setting.
	/// </summary>
	public enum WindSpeed
	{
		None = -1,
		NoWind,
		Light,
		Medium,
		Strong,
		Count
	}

	/// <summary>
	/// The tee the hole is played from.
	/// </summary>
	public enum StartPosition
	{
		ShortTee,
		LongTee,
		Count
	}

	/// <summary>
	/// Direction range of the wind, relative to the line of play.
	/// </summary>
	public enum WindOrientation
	{
		Any,
		Head,
		Tail,
		HeadLeft,
		HeadCenter,
		HeadRight,
		TailLeft,
		TailCenter,
		TailRight
	}

	/// <summary>
	/// Size of the cup.
	/// </summary>
	public enum Size
	{
		Small,
		Medium,
		Large,
		Count
	}

	/// <summary>
	/// Lighting of the hole. Morning is the first time of day.
	/// </summary>
	public enum TimeOfDay
	{
		TimeOfDay1,
		TimeOfDay2,
		Morning = TimeOfDay1
	}
	#endregion

	#region Data
	/// <summary> Number of the hole over the whole campaign, from 1. </summary>
	public int LevelNumber;
	/// <summary> Par of the hole. </summary>
	public int Par;
	/// <summary> Localization id of the course name. </summary>
	public string CourseName;
	/// <summary> Name of the scene that holds the hole. </summary>
	public string LevelScene;
	/// <summary> The hole is played mirrored. </summary>
	public bool IsMirror;
	/// <summary> The hole ships with the game (no download needed). </summary>
	public bool InitialLevel;
	/// <summary> The hole always loads its built-in scenes. </summary>
	public bool IsForceBuiltIn;
	/// <summary> Number of level lightmaps, without the tree lightmap. </summary>
	public int LightmapCountExcludingTree;
	/// <summary> Skybox material replacing the course one, or empty. </summary>
	public string OverrideSkyboxMaterial;
	/// <summary> Lighting of the hole. </summary>
	public TimeOfDay LevelTimeOfDay;
	/// <summary> Tee the hole is played from. </summary>
	public StartPosition TeePosition;
	/// <summary> Distance from the short tee to the pin, in yards. </summary>
	public float ShortTeeDistance;
	/// <summary> Distance from the long tee to the pin, in yards. </summary>
	public float LongTeeDistance;
	/// <summary> Strength range of the wind. </summary>
	public WindSpeed LevelWindSpeed;
	/// <summary> Direction range of the wind. </summary>
	public WindOrientation LevelWindOrientation;
	/// <summary> Wind force of the current play; negative until a wind has been drawn. </summary>
	public float WindForce = -1f;
	/// <summary> Wind direction of the current play. </summary>
	public Vector3 WindDirection;
	/// <summary> Size of the cup. </summary>
	public Size CupSize = Size.Medium;
	/// <summary> Pin placement. </summary>
	public HoleDifficulty HolePlacementDifficulty;
	/// <summary> Position of the hole's flag on the course map. </summary>
	public Vector3 HolePosition;
	/// <summary> Colour of the hole's flag on the map. </summary>
	public Color FlagColor = Color.white;
	/// <summary> Score of the current play against par. </summary>
	public int PlayerScore;
	#endregion

	#region Constructors
	/// <summary>
	/// An empty hole, filled by the asset loader.
	/// </summary>
	public LevelInfo()
	{
	}

	/// <summary>
	/// A copy of a hole, so a play can change tee, wind and cup without touching the asset.
	/// </summary>
	public LevelInfo(LevelInfo other)
	{
		LevelNumber = other.LevelNumber;
		Par = other.Par;
		CourseName = other.CourseName;
		LevelScene = other.LevelScene;
		IsMirror = other.IsMirror;
		InitialLevel = other.InitialLevel;
		IsForceBuiltIn = other.IsForceBuiltIn;
		LightmapCountExcludingTree = other.LightmapCountExcludingTree;
		OverrideSkyboxMaterial = other.OverrideSkyboxMaterial;
		LevelTimeOfDay = other.LevelTimeOfDay;
		TeePosition = other.TeePosition;
		ShortTeeDistance = other.ShortTeeDistance;
		LongTeeDistance = other.LongTeeDistance;
		LevelWindSpeed = other.LevelWindSpeed;
		LevelWindOrientation = other.LevelWindOrientation;
		WindForce = other.WindForce;
		WindDirection = other.WindDirection;
		CupSize = other.CupSize;
		HolePlacementDifficulty = other.HolePlacementDifficulty;
		HolePosition = other.HolePosition;
		FlagColor = other.FlagColor;
		PlayerScore = other.PlayerScore;
	}
	#endregion

	#region Tees
	/// <summary>
	/// The tee the hole is played from.
	/// </summary>
	public StartPosition GetTeePosition()
	{
		return TeePosition;
	}

	/// <summary>
	/// Changes the tee the hole is played from.
	/// </summary>
	public void SetTeePosition(StartPosition position)
	{
		TeePosition = position;
	}

	/// <summary>
	/// Distance in yards from the given tee to the pin.
	/// </summary>
	public float GetDistanceFromTeePosition(StartPosition position)
	{
		return position == StartPosition.LongTee ? LongTeeDistance : ShortTeeDistance;
	}
	#endregion

	#region Scenes
	/// <summary>
	/// A new list of the scenes the hole needs; callers may add to it.
	/// </summary>
	public List<string> GetRequiredScenes()
	{
		return new List<string> { LevelScene };
	}
	#endregion
}
