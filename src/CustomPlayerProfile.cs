/*
 * Lists which profile data types are stored locally and which favour online data, and ranks two
 * profile dictionaries against each other. CompareProfile runs three comparers in a fixed order
 * (purchased packs, then objectives and unlocked holes, then ball and club levels and games
 * played) and returns the first nonzero result, positive when A ranks higher. Each comparer first
 * calls RetrieveProfileData, which settles the case where one or both sides lack the entry. Only
 * when both sides have the data does the comparer go on to compare values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomPlayerProfile
{
	//--Protected members
	private const int kDefaultCompareProfileResult = 0;
	/// <summary>
	/// Sentinel from RetrieveProfileData meaning both sides hold the data; it is kept apart from
	/// the -1, 0 and 1 results so it is never mistaken for a real ranking.
	/// </summary>
	private const int kUnknownResult = -9999;

	public delegate void	OnFeedbackIntParamHandler(int val);
	private OnFeedbackIntParamHandler OnChooseProfileCompleted = null;

	//--Public functions

	public CustomPlayerProfile()
	{
	}

	/// <summary>
	/// A new dictionary is built on each call, so a caller can change the one it gets without
	/// affecting later callers; it has ten entries.
	/// </summary>
	public Dictionary<ProfileName, Type> SetupLocalProfileTypes()
	{
		Dictionary<ProfileName, Type> aLocalProfileType = new Dictionary<ProfileName, Type>()
		{
			{ProfileName.Setting,				typeof(Setting)},
			{ProfileName.Wallet,				typeof(Wallet)},
			{ProfileName.PowerUpInventory,		typeof(PowerUpInventory)},
			{ProfileName.PlayerStats,			typeof(PlayerStats)},
			{ProfileName.PlayerScore,			typeof(PlayerScore)},
			{ProfileName.Customization,			typeof(Customization)},
			{ProfileName.PendingNetworkRequests,typeof(PendingNetworkRequests)},
			{ProfileName.Refund,				typeof(Refund)},
			{ProfileName.AchievementStats,		typeof(AchievementStats)},
			{ProfileName.FtueProgress,			typeof(FtueProgress)},
		};

		return aLocalProfileType;
	}

	/// <summary>
	/// Holds only Refund, which is also one of the entries in the local map.
	/// </summary>
	public Dictionary<ProfileName, Type> SetupOnlinePriorityProfileTypes()
	{
		Dictionary<ProfileName, Type> aOnlinePriorityType = new Dictionary<ProfileName, Type>()
		{
			{ProfileName.Refund,			typeof(Refund)},
		};
		return aOnlinePriorityType;
	}

	/// <summary>
	/// Example: A and B have each bought 3 packs, so CompareIAP gives 0; A has 10 objectives and B
	/// has 8, so ComparePlayerScore gives 1 and the stats comparer never runs.
	/// </summary>
	public int CompareProfile(Dictionary<ProfileName, BaseProfileData> profileA, Dictionary<ProfileName, BaseProfileData> profileB)
	{
		int result = 0;

		result = CompareIAP(profileA, profileB);
		if (result != kDefaultCompareProfileResult)
		{
			return result;
		}

		result = ComparePlayerScore(profileA, profileB);
		if (result != kDefaultCompareProfileResult)
		{
			return result;
		}

		result = ComparePlayerStats(profileA, profileB);
		if (result != kDefaultCompareProfileResult)
		{
			return result;
		}

		return kDefaultCompareProfileResult;
	}

	private int CompareIAP(Dictionary<ProfileName, BaseProfileData> profileA, Dictionary<ProfileName, BaseProfileData> profileB)
	{
		PlayerStats playerStatA, playerStatB;
		// The purchase count is read from the PlayerStats entry, so a side missing PlayerStats
		// already loses here, before ComparePlayerStats runs.
		int result = RetrieveProfileData(ProfileName.PlayerStats, profileA, profileB, out playerStatA, out playerStatB);
		if (result != kUnknownResult)
		{
			return result;
		}

		int totalInAppPurchaseOfA = playerStatA.IAPStat.GetAllPacksPurchased();
		int totalInAppPurchaseOfB = playerStatB.IAPStat.GetAllPacksPurchased();
		if (totalInAppPurchaseOfA > totalInAppPurchaseOfB)
		{
			return 1;
		}
		else if (totalInAppPurchaseOfA < totalInAppPurchaseOfB)
		{
			return -1;
		}
		return kDefaultCompareProfileResult;
	}

	private int ComparePlayerScore(Dictionary<ProfileName, BaseProfileData> profileA, Dictionary<ProfileName, BaseProfileData> profileB)
	{
		PlayerScore playerScoreA, playerScoreB;
		int result = RetrieveProfileData(ProfileName.PlayerScore, profileA, profileB, out playerScoreA, out playerScoreB);
		if (result != kUnknownResult)
		{
			return result;
		}

		int foundObjectivesOfA = playerScoreA.GetTotalObjectivesEarned();
		int foundObjectivesOfB = playerScoreB.GetTotalObjectivesEarned();
		if (foundObjectivesOfA > foundObjectivesOfB)
		{
			return 1;
		}
		else if (foundObjectivesOfA < foundObjectivesOfB)
		{
			return -1;
		}

		// Hole counts break a tie only when both objective totals are equal.
		int unlockHoleCountOfA = playerScoreA.GetUnlockHoleCountForAllCourses();
		int unlockHoleCountOfB = playerScoreB.GetUnlockHoleCountForAllCourses();
		if (unlockHoleCountOfA > unlockHoleCountOfB)
		{
			return 1;
		}
		else if (unlockHoleCountOfA < unlockHoleCountOfB)
		{
			return -1;
		}
		return kDefaultCompareProfileResult;
	}

	private int ComparePlayerStats(Dictionary<ProfileName, BaseProfileData> profileA, Dictionary<ProfileName, BaseProfileData> profileB)
	{
		PlayerStats playerStatsA, playerStatsB;
		int result = RetrieveProfileData(ProfileName.PlayerStats, profileA, profileB, out playerStatsA, out playerStatsB);
		if (result != kUnknownResult)
		{
			return result;
		}

		int totalBallLevelAndClubLevelOfA = playerStatsA.GetTotalBallAndClubLevels();
		int totalBallLevelAndClublevelOfB = playerStatsB.GetTotalBallAndClubLevels();
		if (totalBallLevelAndClubLevelOfA > totalBallLevelAndClublevelOfB)
		{
			return 1;
		}
		else if (totalBallLevelAndClubLevelOfA < totalBallLevelAndClublevelOfB)
		{
			return -1;
		}

		int totalGamePlayedOfA = playerStatsA.GetTotalGamePlayed();
		int totalGamePlayedOfB = playerStatsB.GetTotalGamePlayed();
		if (totalGamePlayedOfA > totalGamePlayedOfB)
		{
			return 1;
		}
		else if (totalGamePlayedOfA < totalGamePlayedOfB)
		{
			return -1;
		}

		return kDefaultCompareProfileResult;
	}

	/// <summary>
	/// Because of the "as T" cast, an entry of the wrong type counts as missing. Both out values
	/// are non-null only when kUnknownResult is returned.
	/// </summary>
	private int RetrieveProfileData<T>(
		ProfileName profileName,
		Dictionary<ProfileName, BaseProfileData> profileA,
		Dictionary<ProfileName, BaseProfileData> profileB,
		out T profileDataA, out T profileDataB)

		where T : BaseProfileData
	{
		profileDataA = null;
		profileDataB = null;

		if (profileA.ContainsKey(profileName))
		{
			profileDataA = profileA[profileName] as T;
		}

		if (profileB.ContainsKey(profileName))
		{
			profileDataB = profileB[profileName] as T;
		}

		// A zero here lets CompareProfile move on to the next comparer rather than deciding the
		// outcome.
		if (profileDataA == null && profileDataB == null)
		{	// should never reach here, A and B should not be null and should not exist in both
			return kDefaultCompareProfileResult;
		}
		else if (profileDataA == null)
		{
			return -1;
		}
		else if (profileDataB == null)
		{
			return 1;
		}

		// Both sides have data, so the caller must compare the values itself.
		return kUnknownResult;
	}
}
