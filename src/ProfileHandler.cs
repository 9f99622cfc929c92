using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the profile of the active player: one BaseProfileData per ProfileName, each saved to
/// its own file in the player's folder. Changes are flagged (FlagForSave, FlagForSaveLocally) and
/// written on the next Update; FlagForSave also marks the data for the online save.
/// </summary>
public partial class ProfileHandler : BasePersistentHandler
{
	private readonly Dictionary<ProfileName, Type> _profileTypes;
	private Dictionary<ProfileName, BaseProfileData> _profiles = new Dictionary<ProfileName, BaseProfileData>();
	private readonly HashSet<ProfileName> _flaggedForLocalSave = new HashSet<ProfileName>();
	private readonly HashSet<ProfileName> _flaggedForOnlineSave = new HashSet<ProfileName>();
	private bool _saveOnlineEnabled;

	/// <summary>
	/// Raised after flagged profiles were written to their files.
	/// </summary>
	public event Action OnSaveLocallyCompleted;

	/// <summary>
	/// The sub folder of the player whose profile this is.
	/// </summary>
	public string PlayerSubFolder
	{
		get { return DataFolder; }
		set { DataFolder = value; }
	}

	/// <summary>
	/// A profile made of the given types, one per ProfileName.
	/// </summary>
	public ProfileHandler(Dictionary<ProfileName, Type> profileTypes)
	{
		_profileTypes = profileTypes;
	}

	#region Access
	/// <summary>
	/// The loaded data of a profile, null when it isn't loaded.
	/// </summary>
	public T Get<T>(ProfileName name) where T : BaseProfileData
	{
		BaseProfileData data;
		_profiles.TryGetValue(name, out data);
		return data as T;
	}
	#endregion

	#region Load
	/// <summary>
	/// Reads every profile from the player's folder; one without a file starts new. Each gets
	/// OnLoad once all are there.
	/// </summary>
	public override void LoadLocally()
	{
		FlagLocalLoading();
		_flaggedForLocalSave.Clear();

		Dictionary<ProfileName, BaseProfileData> profiles = new Dictionary<ProfileName, BaseProfileData>();
		foreach (KeyValuePair<ProfileName, Type> profileType in _profileTypes)
		{
			BaseProfileData data = (BaseProfileData)LoadFromFile(profileType.Value);
			if (data == null)
			{
				data = (BaseProfileData)Activator.CreateInstance(profileType.Value);
			}
			profiles[profileType.Key] = data;
		}
		_profiles = profiles;

		foreach (BaseProfileData data in profiles.Values)
		{
			data.OnLoad();
		}

		FlagLocalLoaded(true);
	}
	#endregion

	#region Save
	/// <summary>
	/// Flags a profile to be saved locally and online.
	/// </summary>
	public void FlagForSave(ProfileName name)
	{
		FlagForSaveLocally(name);
		_flaggedForOnlineSave.Add(name);
	}

	/// <summary>
	/// Flags every profile to be saved locally and online.
	/// </summary>
	public void FlagForSave()
	{
		foreach (ProfileName name in _profileTypes.Keys)
		{
			FlagForSave(name);
		}
	}

	/// <summary>
	/// Flags a profile to be saved locally only.
	/// </summary>
	public void FlagForSaveLocally(ProfileName name)
	{
		_flaggedForLocalSave.Add(name);
		FlagForLocalSave();
	}

	/// <summary>
	/// Allows or holds back the online save of the flagged profiles.
	/// </summary>
	public void EnableSaveOnline(bool enable)
	{
		_saveOnlineEnabled = enable;
	}

	/// <summary>
	/// Writes the flagged profiles, and sends those flagged for the online save while it is
	/// enabled.
	/// </summary>
	public override void Update()
	{
		if (!IsLocalLoaded())
		{
			return;
		}

		if (!IsLocalSaving() && IsFlagToLocalSave())
		{
			SaveLocally();
		}

		if (_saveOnlineEnabled && _flaggedForOnlineSave.Count > 0)
		{
			SaveOnline(_flaggedForOnlineSave);
		}
	}

	private void SaveLocally()
	{
		FlagLocalSaving();
		List<ProfileName> names = new List<ProfileName>(_flaggedForLocalSave);
		_flaggedForLocalSave.Clear();

		bool success = true;
		foreach (ProfileName name in names)
		{
			BaseProfileData data;
			if (!_profiles.TryGetValue(name, out data))
			{
				continue;
			}

			data.OnSave();
			try
			{
				SaveToFile(data);
			}
			catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
			{
				Debug.LogError("Profile " + name + " not saved: " + e.Message);
				_flaggedForLocalSave.Add(name);
				success = false;
			}
		}
		FlagLocalSaved(success);

		if (success && OnSaveLocallyCompleted != null)
		{
			OnSaveLocallyCompleted();
		}
	}

	/// <summary>
	/// Sends the flagged profiles to the game server and takes them off the set once sent.
	/// </summary>
	partial void SaveOnline(HashSet<ProfileName> flagged);
	#endregion

	#region Reset
	/// <summary>
	/// Forgets the loaded profile and every flag.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		_profiles = new Dictionary<ProfileName, BaseProfileData>();
		_flaggedForLocalSave.Clear();
		_flaggedForOnlineSave.Clear();
		_saveOnlineEnabled = false;
	}
	#endregion
}
