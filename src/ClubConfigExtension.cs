/*
 * Extension helpers on ClubStats that pick a level by index, falling back to level 0 or null, and
 * that read the equipped level from the player profile.
 */
using UnityEngine;

public static class ClubConfigExtension
{
	public static ClubLevel GetClubLevel(this ClubStats club, int level, bool defaultValue = true)
	{
		if (level >= 0 && level < club.ClubLevels.Count)
		{
			return club.ClubLevels[level];
		}

		// Any out-of-range index, negative ones included, gives level 0 when defaultValue is true.
		return defaultValue ? club.ClubLevels[0] : null;
	}

	public static int GetMaxClubLevelIndex(this ClubStats club)
	{
		return club.ClubLevels.Count - 1;
	}

	public static ClubLevel GetEquippedClubLevel(this ClubStats club)
	{
		return club.GetClubLevel(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel, true);
	}
	
	public static ClubLevel GetAvailableClubLevel(this ClubStats club)
	{
		int index = Mathf.Max(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel, 0);
		return club.GetClubLevel(index, true);
	}
}
