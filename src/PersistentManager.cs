/// <summary>
/// The saved data of the game: the players known on the device (Players) and the profile of the
/// active player (Profile), whose parts are reached through the ProfileXxx properties. The
/// profile types are those of CustomPlayerProfile.SetupLocalProfileTypes.
/// </summary>
public class PersistentManager : UnityService<PersistentManager>
{
	private readonly PlayerHandler _players = new PlayerHandler();
	private readonly ProfileHandler _profile = new ProfileHandler(new CustomPlayerProfile().SetupLocalProfileTypes());

	#region Handlers
	/// <summary>
	/// The players known on this device.
	/// </summary>
	public PlayerHandler Players
	{
		get { return _players; }
	}

	/// <summary>
	/// The active player's profile.
	/// </summary>
	public ProfileHandler Profile
	{
		get { return _profile; }
	}
	#endregion

	#region Profile parts
	public Setting ProfileSetting
	{
		get { return _profile.Get<Setting>(ProfileName.Setting); }
	}

	public Wallet ProfileWallet
	{
		get { return _profile.Get<Wallet>(ProfileName.Wallet); }
	}

	public PowerUpInventory ProfilePowerUpInventory
	{
		get { return _profile.Get<PowerUpInventory>(ProfileName.PowerUpInventory); }
	}

	public PlayerStats ProfilePlayerStats
	{
		get { return _profile.Get<PlayerStats>(ProfileName.PlayerStats); }
	}

	public PlayerScore ProfilePlayerScore
	{
		get { return _profile.Get<PlayerScore>(ProfileName.PlayerScore); }
	}

	public Customization ProfileCustomization
	{
		get { return _profile.Get<Customization>(ProfileName.Customization); }
	}

	public PendingNetworkRequests ProfilePendingNetworkRequests
	{
		get { return _profile.Get<PendingNetworkRequests>(ProfileName.PendingNetworkRequests); }
	}

	public AchievementStats ProfileAchievementStats
	{
		get { return _profile.Get<AchievementStats>(ProfileName.AchievementStats); }
	}

	public FtueProgress ProfileFtue
	{
		get { return _profile.Get<FtueProgress>(ProfileName.FtueProgress); }
	}
	#endregion

	#region Load
	/// <summary>
	/// True once the players and the active player's profile are loaded.
	/// </summary>
	public bool IsLoaded()
	{
		return _players.IsLocalLoaded() && _profile.IsLocalLoaded();
	}

	/// <summary>
	/// Loads the players, makes the logged-in one active (the device's local player for a guest
	/// or nobody) and loads that player's profile from its folder.
	/// </summary>
	public void LoadPlayers()
	{
		_players.Load();

		if (LoginCache.ActiveAccountProvider == AccountProvider.Guest || LoginCache.ActiveAccountProvider == AccountProvider.None)
		{
			_players.SetLocalPlayerActive(WWWCache.Instance.LoginUserId);
		}
		else
		{
			_players.SetOnlinePlayerActive(WWWCache.Instance.LoginUserId);
		}

		_profile.PlayerSubFolder = _players.ActivePlayer.SubFolder;
		_profile.LoadLocally();
	}

	/// <summary>
	/// Writes what the players and the profile flagged for saving.
	/// </summary>
	public override void Update()
	{
		_players.Update();
		_profile.Update();
	}
	#endregion

	#region Reset/Delete
	/// <summary>
	/// Forgets the loaded players and profile; LoadPlayers reads them again.
	/// </summary>
	public void Reset()
	{
		if (_players.IsLocalLoaded())
		{
			_players.Reset();
		}
		_profile.Reset();
	}

	/// <summary>
	/// Deletes every player's files; the active profile starts again from new data.
	/// </summary>
	public void DeleteAll()
	{
		if (!_players.IsLocalLoaded())
		{
			return;
		}

		_players.DeleteAllPlayers();
		_profile.LoadLocally();
	}
	#endregion
}
