/*
 * Downloadable club configuration. After a successful load, it fills each club level's
 * LocalizeName from the id_level format text and the level's name. It also looks up club stats and
 * levels by name, by index or by the player's equipped choice. An unknown name resolves to the
 * first club in the list.
 */
using UnityEngine;

public class ClubConfig : DownloadableConfig<ClubConfig, UnityClubConfig>
{
	protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData)
	{
		base.OnLoadConfigSucceeded(bundleInfo, customData);
		
		if ((this.Config.ClubStatList != null))
		{
			foreach (ClubStats stat in this.Config.ClubStatList)
			{
				if (stat.ClubLevels != null)
				{
					foreach (ClubLevel level in stat.ClubLevels)
					{
						// The id_level text is used as a format string, and its {0} is replaced by
						// the level's Name.
						level.LocalizeName = string.Format(Localization.instance.Get("id_level"), level.Name);
					}
				}
			}
		}
	}

    public ClubStats GetClubStats(string name)
    {
        // Returns the first match, so later duplicates are never reached; an unmatched name
        // returns entry 0, so the list must be non-empty.
        foreach (ClubStats stat in this.Config.ClubStatList)
        {
            if (stat.Name == name)
            {
                return stat;
            }
        }

        return this.Config.ClubStatList[0];
    }

	public ClubStats GetEquippedClubStats()
	{
		return this.GetClubStats(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubName);
	}

    /// <summary>
    /// An unknown name gives 0, the same result as the first club.
    /// </summary>
    public int GetClubStatsIndex(string name)
    {
        for (int i = 0; i < this.Config.ClubStatList.Count; i++)
        {
            ClubStats stat = this.Config.ClubStatList[i];

            if (stat.Name == name)
            {
                return i;
            }
        }

        return 0;
    }
	
	public ClubLevel GetClubLevel(string name, int level, bool defaultValue = true)
	{
		ClubStats stat = this.GetClubStats(name);
		
		return stat.GetClubLevel(level, defaultValue);
	}
	
	public ClubLevel GetEquippedClubLevel()
	{
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats != null)
		{
			return this.GetClubLevel(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubName,
			                         UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel,
			                         true);
		}

		// Without a profile, the empty name and level -1 resolve to the first club's first level.
		return this.GetClubLevel(string.Empty, -1, true);
	}
}
