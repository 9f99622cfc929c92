using UnityEngine;

/// <summary>
/// Downloadable config of the balls: finds a ball and its levels by name, and the equipped ones.
/// </summary>
public class BallConfig : DownloadableConfig<BallConfig, UnityBallConfig>
{
	protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData)
	{
		base.OnLoadConfigSucceeded(bundleInfo, customData);

		// Level names are formatted once after each successful load from the "id_level" template.
		if (this.Config.BallStatList != null)
		{
			foreach (BallStats stat in this.Config.BallStatList)
			{
				if (stat.BallLevels != null)
				{
					foreach (BallLevel level in stat.BallLevels)
					{
						level.LocalizeName = string.Format(Localization.instance.Get("id_level"), level.Name);
					}
				}
			}
		}
	}

	/// <summary>
	/// The ball with this name; unknown names give the first ball.
	/// </summary>
	public BallStats GetBallStats(string name)
	{
		return this.Config.BallStatList[GetBallStatsIndex(name)];
	}

	/// <summary>
	/// The ball the player has equipped.
	/// </summary>
	public BallStats GetEquippedBallStats()
	{
		return this.GetBallStats(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallName);
	}

	/// <summary>
	/// Index of the ball with this name; unknown names give 0, as GetBallStats does.
	/// </summary>
	public int GetBallStatsIndex(string name)
	{
		int index = this.Config.BallStatList.FindIndex(x => x.Name == name);
		return index < 0 ? 0 : index;
	}

	/// <summary>
	/// Level of a ball; an out-of-range level gives the first level, or null when defaultValue is
	/// false.
	/// </summary>
	public BallLevel GetBallLevel(string name, int level, bool defaultValue = true)
	{
		BallStats stat = this.GetBallStats(name);
		if (level >= 0 && level < stat.BallLevels.Count)
		{
			return stat.BallLevels[level];
		}
		return defaultValue ? stat.BallLevels[0] : null;
	}

	/// <summary>
	/// Level of the equipped ball; with no profile yet, the first level of the first ball.
	/// </summary>
	public BallLevel GetEquippedBallLevel()
	{
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats != null)
		{
			return this.GetBallLevel(UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallName,
			                         UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel,
			                         true);
		}
		return this.GetBallLevel(string.Empty, -1, true);
	}
}
