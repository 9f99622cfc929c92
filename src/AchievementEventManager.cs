using System;

/// <summary>
/// Service that carries achievement events for the whole session; the achievements themselves are
/// counted by AchievementHandler. It gives the handler its local progress storage and its texts and
/// starts it, then pays each achievement's reward when the handler reports it completed.
/// </summary>
public class AchievementEventManager : UnityService<AchievementEventManager>
{
	public override void Start()
	{
		AchievementHandler handler = UnityService<AchievementHandler>.Instance;
		handler.AddLocalAchievementStorageUnit(new LocalAchievementStorage());
		handler.AddLocalizationSource(new AchievementLocalization());
		handler.AchievementCompleted += OnAchievementCompleted;
		handler.Initialize();
	}

	/// <summary>
	/// The handler reports a completion once, when its steps reach completion.
	/// </summary>
	private void OnAchievementCompleted(string identifier)
	{
		AchievementHandler.LocalAchievementRecord record = UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(identifier);
		UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, record.RewardAmount, "Achievement");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);

		AchievementIdentifier target;
		if (Enum.TryParse(identifier, out target))
		{
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterAchievementEarned(target);
		}
	}
}
