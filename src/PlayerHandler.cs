using System;

/// <summary>
/// Handles about player data. Serialize them into the local file system.  
/// </summary>
public class PlayerHandler : BasePersistentHandler
{
    private PlayerData _playerData;
    private WWWPlayer.Player _activePlayer;

    public event Action OnLoadPlayersCompleted;

    public WWWPlayer.Player ActivePlayer
    {
        get { return _activePlayer; }
    }

    // When there's no active player, we need to ask the user to sign in (non-guest user) to the game.
    public bool IsActivePlayerValid
    {
        get { return _activePlayer != null && !string.IsNullOrEmpty(_activePlayer.SubFolder); }
    }

    public bool LegacyDataImported
    {
        get;
        private set;
    }

    public override void Update()
    {
        // Saves at most once per frame and not while a save is already running; flags set
        // meanwhile are picked up on a later Update.
        if (!IsLocalSaving() && IsFlagToLocalSave())
            Save();     // Save the data whenever there's request to save.
    }

    public void Load()
    {
        // The target of 85 is the sum noted on this line.
        UnityService<ContextProgression>.Instance.SetTargetProgression(85, 0, 1); // 50 context + 20 player+ 15 city
        LoadLocally();

        if (OnLoadPlayersCompleted != null)
        {
            // A listener exception is swallowed, so listeners after the failing one in the
            // invocation list are not called.
            try { OnLoadPlayersCompleted.Invoke(); }
            catch (Exception) { }   // Fail is ok, we still want to continue the game.

            // Clearing after the call makes later Load calls fire nothing unless listeners
            // subscribe again.
            OnLoadPlayersCompleted = null; // This is the last call, remove all its listener.
        }

    }

    public override void LoadLocally()
    {
        FlagLocalLoading();
        _playerData = LoadFromFile<PlayerData>();
        FlagLocalLoaded(true);
    }

    private void Save()
    {
        FlagLocalSaving();
        SaveToFile(_playerData);
        FlagLocalSaved(true);
    }

    /// <summary>
    /// Sets the online player as the active player id.
    /// </summary>
    public void SetOnlinePlayerActive(string id)
    {
        var subFolder = GetProviderPlayerSubFolder();
        var name = GetProviderPlayerName();

        // Players are matched by subfolder, not by id, so an existing entry keeps its folder and
        // only gets its id and name refreshed.
        var player = _playerData.FindPlayerBySubFolder(subFolder);
        if (player == null)
        {
            player = CreatePlayer(id, name, subFolder);
        }
        else
        {
            // UpdatePlayer does not flag a local save, so id or name changes here persist only if
            // something else flags one.
            UpdatePlayer(ref player, id, name);
        }

        SetActivePlayer(player);
    }

    /// <summary>
    /// Sets the local player as the active player id.
    /// </summary>
    public void SetLocalPlayerActive(string id)
    {
        var subFolder = GetLocalPlayerSubFolder();
        var name = GetLocalPlayerName();

        var player = _playerData.FindPlayerBySubFolder(subFolder);
        if (player == null)
        {
            player = CreatePlayer(id, name, subFolder);
        }
        else
        {
            UpdatePlayer(ref player, id, name);
        }

        SetActivePlayer(player);
    }

    private WWWPlayer.Player CreatePlayer(string id, string name, string subFolder)
    {
        var newPlayer = new WWWPlayer.Player();
        newPlayer.Id = id;
        newPlayer.Name = name;
        newPlayer.SubFolder = subFolder;
        _playerData.PlayerList.Add(newPlayer);
        FlagForLocalSave();
        return newPlayer;
    }

    private void UpdatePlayer(ref WWWPlayer.Player player, string id, string name)
    {
        if (player == null)
        {
            return;
        }

        // Null or empty values never overwrite stored ones.
        if (!string.IsNullOrEmpty(id) && player.Id != id)
        {
            player.Id = id;
        }

        if (!string.IsNullOrEmpty(name) && player.Name != name)
        {
            player.Name = name;
        }
    }

    private void SendUpdatePlayerInfoRequest(WWWPlayer.Player player)
    {
        var request = new UpdatePlayerInfoRequest();
        request.SetupRequest(player);
        request.OnCompleted += OnUpdatePlayerInfoCompleted;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    private void OnUpdatePlayerInfoCompleted(RequestResult result, UpdatePlayerInfoRequest request)
    {
        if (result == RequestResult.Succeeded)
        {
            // Writes the server id onto the same player object that was sent, which may no longer
            // be the active player.
            request.RequestPlayer.Id = request.ResponsePlayer.Id;
            FlagForLocalSave();
        }
    }

    /// <summary>
    /// Finds the active player by active player subfolder.
    /// </summary>
    public WWWPlayer.Player FindActivePlayer()
    {
        return _playerData.FindPlayerBySubFolder(_playerData.ActivePlayerSubFolder);
    }

    /// <summary>
    /// Sets the player name.
    /// </summary>
    public void SetActivePlayerName(string playerName)
    {
        if (_activePlayer == null)
        {
            return;
        }

        // A null name is stored as the literal text "(null)" rather than null.
        if (playerName == null)
        {
            playerName = "(null)";
        }

        _activePlayer.Name = playerName;
        FlagForLocalSave();
    }

    public void SetActivePlayerImageURL(string playerImageURL)
    {
        if (_activePlayer == null)
        {
            return;
        }

        _activePlayer.AvatarImageUrl = playerImageURL;
        FlagForLocalSave();
    }

    private bool SetActivePlayer(WWWPlayer.Player player)
    {
        if (player != null)
        {
            // Throws if ActivePlayerSubFolder is null; a save is flagged only when the folder
            // actually changes.
            if (!_playerData.ActivePlayerSubFolder.Equals(player.SubFolder))
            {
                _playerData.ActivePlayerSubFolder = player.SubFolder;
                FlagForLocalSave();
            }

            _activePlayer = player;
            // Data_folder / player_name => Data_folder / player_id
            ImportLegacyData();

            return true;
        }

        // Passing null clears the active player, so IsActivePlayerValid becomes false.
        _activePlayer = null;
        return false;
    }

    /// <summary>
    /// Deletes all players. Removes the player folder and its files.
    /// </summary>
    public void DeleteAllPlayers()
    {
        foreach (var player in _playerData.PlayerList)
        {
            DeleteFolder(player.SubFolder);
        }

        // Removes the stored player list file but leaves _playerData in memory unchanged.
        DeleteFile<PlayerData>();
    }

    public void ReplacePlayerData(string fromSubFolder, string toSubFolder)
    {
        // The player entry is removed only when the folder move succeeds; otherwise nothing
        // changes.
        bool isSuccess = ReplaceFolder(fromSubFolder, toSubFolder);
        if (isSuccess)
        {
            var player = _playerData.FindPlayerBySubFolder(fromSubFolder);
            if (player != null)
            {
                _playerData.PlayerList.Remove(player);
            }

            FlagForLocalSave();
        }
    }

    private void ImportLegacyData()
    {
        if (_activePlayer == null)
        {
            return;
        }

        // Reset on each call, so it reports only the outcome of the latest activation.
        LegacyDataImported = false;
        var legacySubFolder = _playerData.ActivePlayerName;

        // LEGACY!: If folder with player name is exist, we will transfers the data to the latest player folder.
        if (!string.IsNullOrEmpty(legacySubFolder) && IsFolderExist(legacySubFolder))
        {
            // The outcome of ReplaceFolder is ignored; LegacyDataImported is set to true whatever
            // it returns.
            ReplaceFolder(legacySubFolder, _playerData.ActivePlayerSubFolder);
            LegacyDataImported = true;
            return;
        }
    }

    // LEGACY!: Check this for anonymous is used to know if this player doesn't have a ID associate with it.
    public bool ContainsLocalUserPlayer()
    {
        return IsFolderExist(GetLocalPlayerSubFolder());
    }

    public override void Reset()
    {
        base.Reset();
        _playerData.Reset();
    }

    /// <summary>
    /// Builds the subfolder path of the online player. Player will store all the data based on this path.
    /// </summary>
    public string GetProviderPlayerSubFolder()
    {
        return GamePlatformServicesManager.Instance.LocalPlayerInfo.PlayerID;
    }

    /// <summary>
    /// Gets player name from GamePlatformServcies.
    /// </summary>
    private string GetProviderPlayerName()
    {
        return GamePlatformServicesManager.Instance.LocalPlayerInfo.PlayerName;
    }

    // LEGAACY?! This is just a name of the player.
    private string GetLocalPlayerSubFolder()
    {
        // Fixed folder shared by every guest profile on the device, and also the fallback guest
        // name.
        return "LocalUser";
    }

    private string GetLocalPlayerName()
    {
        if (WWWCache.Instance.IsCookieValid)
        {
            // The support id is appended only while the cookie is valid; otherwise the name is the
            // folder name "LocalUser".
            return "Guest" + AppSettingsBinding.GetSupportId();
        }
        return GetLocalPlayerSubFolder();
    }

    public bool IsExternalProviderPlayer(WWWPlayer.Player player)
    {
        // A guest player is never an external provider player, even when it has an id.
        return (player != null)
            && !string.IsNullOrEmpty(player.Id)
            && !string.IsNullOrEmpty(player.SubFolder)
            && !player.SubFolder.Equals(GetLocalPlayerSubFolder());
    }

    public void RevertActivePlayerName()
    {
        // && binds tighter than ||, so this reads as (Guest without the debug flag) or None; a
        // guest with DebugCloudDataViaGuest gets the provider name.
        if (LoginCache.ActiveAccountProvider == AccountProvider.Guest && !ConfigPattern<WWWConfig, UnityWWWConfig>.Instance.DebugCloudDataViaGuest
            || LoginCache.ActiveAccountProvider == AccountProvider.None)
        {
            SetActivePlayerName(GetLocalPlayerName());
            return;
        }
        SetActivePlayerName(GetProviderPlayerName());
    }

    public void UpdateActivePlayerInfo()
    {
        if (_activePlayer == null)
        {
            return;
        }

        SendUpdatePlayerInfoRequest(_activePlayer);
    }
}
