using System.Collections.Generic;

/// <summary>
/// The players known on this device, each with the sub folder that holds their profile, and
/// which one is active. Saved by PlayerHandler in the persistent data path itself.
/// </summary>
public class PlayerData
{
	public List<WWWPlayer.Player> PlayerList = new List<WWWPlayer.Player>();

	/// <summary>
	/// The sub folder of the active player.
	/// </summary>
	public string ActivePlayerSubFolder = string.Empty;

	/// <summary>
	/// LEGACY: the active player's name, which older games used as the profile folder.
	/// </summary>
	public string ActivePlayerName;

	/// <summary>
	/// The player whose profile is in subFolder, null when there is none.
	/// </summary>
	public WWWPlayer.Player FindPlayerBySubFolder(string subFolder)
	{
		return PlayerList.Find(x => x.SubFolder == subFolder);
	}

	/// <summary>
	/// Forgets every player.
	/// </summary>
	public void Reset()
	{
		PlayerList.Clear();
		ActivePlayerSubFolder = string.Empty;
		ActivePlayerName = null;
	}
}
