using System;

/// <summary>
/// Base of the data saved in a player's profile, one object per ProfileName. The profile calls
/// OnLoad once the data is read (or newly made) and OnSave just before it is written.
/// </summary>
public class BaseProfileData
{
	/// <summary>
	/// When the data was last saved, as the subclasses stamp it in OnSave.
	/// </summary>
	public DateTime LastSaveTime;

	/// <summary>
	/// Called after the data is loaded, to bring it up to date.
	/// </summary>
	public virtual void OnLoad()
	{
	}

	/// <summary>
	/// Called before the data is written.
	/// </summary>
	public virtual void OnSave()
	{
	}
}
