using System;
using UnityEngine;

/// <summary>
/// Achievement platform data.
/// </summary>
public class AchievementPlatformData : ScriptableObject 
{
	/// <summary>
	/// One achievement definition with per-platform test and release IDs; the handler copies
	/// Points, StepsToCompletion and RewardAmount into records.
	/// </summary>
	[Serializable]
	public class APDAchievement
	{
		public string Identifier = string.Empty;

		public string GCTestID = string.Empty;
		public string GCReleaseID = string.Empty;

		public string GPGSTestID = string.Empty;
		public string GPGSReleaseID = string.Empty;

		public string AGCTestID = string.Empty;
		public string AGCReleaseID = string.Empty;

		public string Description = string.Empty;
		public int Points;
		public int StepsToCompletion;
		public int RewardAmount;

		/// <summary>
		/// Only the GPGS pair is used; the GC and AGC IDs are never returned here.
		/// </summary>
		public string GetId(bool releaseId)
		{
			return releaseId ? GPGSReleaseID : GPGSTestID;
		}
	}
	
	/// <summary>
	/// Control whether to use online localization or not
	/// </summary>
	public bool UseOnlineLocalizations;
	/// <summary>
	/// Determines whether to use the test IDs or the release IDs. When playing the game locally this needs to be set to true; with all Platform service have the ability to differentiate it by themselves by whether this is a release or a debug build.
	/// </summary>
	public bool UseReleaseIDs = true;
	
	public APDAchievement[] Achievements = new APDAchievement[0];



	/// <summary>
	/// Gets the achievement by its identifier.
	/// </summary>
	/// <returns>The achievement.</returns>
	/// <param name="identifier">Identifier.</param>
	public APDAchievement GetAchievement(string identifier)
	{
		foreach(var a in Achievements)
		{
			if(a.Identifier == identifier)
				return a;
		}
		return null;
	}
	
	/// <summary>
	/// Gets the achievement by identifier. From online response
	/// </summary>
	/// <returns>The achievement by identifier.</returns>
	/// <param name="key">Key.</param>
	/// <param name="releaseId">If set to <c>true</c> release identifier.</param>
	public APDAchievement GetAchievementById(string key, bool releaseId)
	{
		foreach(var a in Achievements)
		{
			if(a.GetId(releaseId) == key)
				return a;
		}
		
		return null;
	}
}
