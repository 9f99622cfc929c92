using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The online side of the profile: the copy kept on the game server (one JSON part per
/// ProfileName), sent there by the online save and weighed against the local one when the player
/// logs in.
/// </summary>
public partial class ProfileHandler
{
	/// <summary>
	/// WWWJson.DeserializeObject, to read each part as its own type: the server's JSON, the one
	/// WWWPlayer.Friend.PlayerState reads too.
	/// </summary>
	private static readonly MethodInfo _deserializeProfile = typeof(WWWJson).GetMethod("DeserializeObject");

	private bool _onlineSaving;

	/// <summary>
	/// Raised when the player must choose between the local and the online profile; the callback
	/// takes true for the local one.
	/// </summary>
	public event Action<Action<bool>> OnRequestInputOnlineOrLocal;

	/// <summary>
	/// Raised when the local and the online profile have been resolved.
	/// </summary>
	public event Action OnResolveProfilesCompleted;

	/// <summary>
	/// Whether the player was asked during the last resolution.
	/// </summary>
	public bool IsInputRequestedWhenResolve
	{
		get;
		private set;
	}

	/// <summary>
	/// Whether the last resolution kept the local profile.
	/// </summary>
	public bool IsLocalChosen
	{
		get;
		private set;
	}

	/// <summary>
	/// The online profile read by the last resolution; null when there was none.
	/// </summary>
	public Dictionary<ProfileName, BaseProfileData> OnlineProfiles { get; private set; }

	#region Resolve
	/// <summary>
	/// Fetches the online profile and decides between it and the local one: Automatic keeps the
	/// one CustomPlayerProfile.CompareProfile prefers (the local one on a tie), RequestInput asks
	/// the player, AutoThenRequestInput asks only on a tie. Without an online profile the local
	/// one stays. The online-priority profiles are taken from the server in any case.
	/// </summary>
	public void ResolveLocalVsOnlineProfiles(ProfileResolveMode mode)
	{
		IsInputRequestedWhenResolve = false;
		IsLocalChosen = true;

		GetProfileRequest request = new GetProfileRequest();
		request.SetupRequest();
		request.OnCompleted += (result, completedRequest) =>
		{
			Dictionary<ProfileName, BaseProfileData> online = null;
			if (result == RequestResult.Succeeded)
			{
				online = ReadOnlineProfiles(completedRequest.ResponseProfiles);
			}
			ResolveProfiles(mode, online);
		};
		UnityService<WWWManager>.Instance.Commit(request);
	}

	private void ResolveProfiles(ProfileResolveMode mode, Dictionary<ProfileName, BaseProfileData> online)
	{
		OnlineProfiles = online;
		if (online == null || online.Count == 0)
		{
			ChooseProfile(true, online);
			return;
		}

		if (mode == ProfileResolveMode.RequestInput)
		{
			RequestInput(online);
			return;
		}

		int result = new CustomPlayerProfile().CompareProfile(_profiles, online);
		if (result == 0 && mode == ProfileResolveMode.AutoThenRequestInput)
		{
			RequestInput(online);
			return;
		}

		ChooseProfile(result >= 0, online);
	}

	private void RequestInput(Dictionary<ProfileName, BaseProfileData> online)
	{
		IsInputRequestedWhenResolve = true;
		if (OnRequestInputOnlineOrLocal == null)
		{
			ChooseProfile(true, online);
			return;
		}
		OnRequestInputOnlineOrLocal(localIsChosen => ChooseProfile(localIsChosen, online));
	}

	/// <summary>
	/// Keeps the chosen profile: the local one is sent online, the online one replaces the local
	/// files.
	/// </summary>
	private void ChooseProfile(bool localIsChosen, Dictionary<ProfileName, BaseProfileData> online)
	{
		IsLocalChosen = localIsChosen;

		if (online != null)
		{
			foreach (ProfileName name in new CustomPlayerProfile().SetupOnlinePriorityProfileTypes().Keys)
			{
				BaseProfileData data;
				if (online.TryGetValue(name, out data))
				{
					_profiles[name] = data;
					data.OnLoad();
					FlagForSaveLocally(name);
				}
			}
		}

		if (localIsChosen)
		{
			FlagForSave();
		}
		else
		{
			foreach (KeyValuePair<ProfileName, BaseProfileData> profile in online)
			{
				_profiles[profile.Key] = profile.Value;
			}
			foreach (KeyValuePair<ProfileName, BaseProfileData> profile in online)
			{
				profile.Value.OnLoad();
				FlagForSaveLocally(profile.Key);
			}
		}

		if (OnResolveProfilesCompleted != null)
		{
			OnResolveProfilesCompleted();
		}
	}

	private Dictionary<ProfileName, BaseProfileData> ReadOnlineProfiles(Dictionary<string, string> stored)
	{
		Dictionary<ProfileName, BaseProfileData> profiles = new Dictionary<ProfileName, BaseProfileData>();
		if (stored == null)
		{
			return profiles;
		}

		foreach (KeyValuePair<ProfileName, Type> profileType in _profileTypes)
		{
			string json;
			if (!stored.TryGetValue(profileType.Key.ToString(), out json) || string.IsNullOrEmpty(json))
			{
				continue;
			}
			try
			{
				profiles[profileType.Key] = (BaseProfileData)_deserializeProfile.MakeGenericMethod(profileType.Value).Invoke(null, new object[] { json });
			}
			catch (TargetInvocationException e) when (e.InnerException is JsonException)
			{
				Debug.LogWarning("Online profile " + profileType.Key + " can't be read: " + e.InnerException.Message);
			}
		}
		return profiles;
	}
	#endregion

	#region Save online
	partial void SaveOnline(HashSet<ProfileName> flagged)
	{
		if (_onlineSaving)
		{
			return;
		}

		List<ProfileName> names = new List<ProfileName>(flagged);
		Dictionary<string, string> stored = new Dictionary<string, string>();
		foreach (ProfileName name in names)
		{
			BaseProfileData data;
			if (_profiles.TryGetValue(name, out data))
			{
				stored[name.ToString()] = WWWJson.SerializeObject(data);
			}
		}

		// Taken off the set while sent, so a change flagged meanwhile is sent again. A failed
		// send puts them back and holds the online save until it is enabled again.
		flagged.Clear();
		_onlineSaving = true;
		SaveProfileRequest request = new SaveProfileRequest();
		request.SetupRequest(stored);
		request.OnCompleted += (result, completedRequest) =>
		{
			_onlineSaving = false;
			if (result != RequestResult.Succeeded)
			{
				flagged.UnionWith(names);
				_saveOnlineEnabled = false;
			}
		};
		UnityService<WWWManager>.Instance.Commit(request);
	}
	#endregion
}
