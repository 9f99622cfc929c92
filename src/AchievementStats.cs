using System.Collections.Generic;

/// <summary>
/// Which achievements already had their reward feedback shown, by identifier.
/// </summary>
public class AchievementStats : BaseProfileData
{
	public List<string> RewardFeedbackShown = new List<string>();

	public bool IsAchievementRewardFeedbackShown(string identifier)
	{
		return RewardFeedbackShown.Contains(identifier);
	}

	/// <summary>
	/// Records the feedback of an achievement as shown and flags the profile for saving.
	/// </summary>
	public void SetAchievementRewardFeedbackShown(string identifier)
	{
		if (!RewardFeedbackShown.Contains(identifier))
		{
			RewardFeedbackShown.Add(identifier);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.AchievementStats);
		}
	}
}
