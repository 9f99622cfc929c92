using UnityEngine;

/// <summary>
/// The player's settings: volumes, notifications, distance unit and language. The setters only
/// change the values; the callers flag the Setting profile for saving.
/// </summary>
public class Setting : BaseProfileData
{
	/// <summary>
	/// The units distances are shown in.
	/// </summary>
	public enum DistanceUnitValues
	{
		US,
		Metric
	}

	/// <summary>
	/// The sound slider's value, 0 to 1.
	/// </summary>
	public float SoundVolume;

	/// <summary>
	/// The music slider's value, 0 to 1; SoundController turns music down by this much.
	/// </summary>
	public float MusicVolume;

	public bool Notifications = true;

	public DistanceUnitValues DistanceUnit;

	public SystemLanguage Language;

	#region Init
	/// <summary>
	/// Starts in the device's language, with yards for English and meters for the others.
	/// </summary>
	public Setting()
	{
		Language = Application.systemLanguage;
		DistanceUnit = Language == SystemLanguage.English ? DistanceUnitValues.US : DistanceUnitValues.Metric;
	}
	#endregion

	#region Setters
	public void SetSoundVolumeSetting(float volume)
	{
		SoundVolume = volume;
	}

	public void SetMusicVolumeSetting(float volume)
	{
		MusicVolume = volume;
	}

	public void SetNotificationSetting(bool enabled)
	{
		Notifications = enabled;
	}

	public void SetDistanceUnitSetting(DistanceUnitValues unit)
	{
		DistanceUnit = unit;
	}

	public void SetLanguageSetting(SystemLanguage language)
	{
		Language = language;
	}
	#endregion
}
