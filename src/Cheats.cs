/*
 * Holds global development switches and override values that other game code reads to change
 * physics, reloading, server, purchase, daily and leaderboard behaviour. Every member is static
 * and mutable, so any setting changed here affects every later reader. The reload helpers are true
 * only when ReloadLevelInDebugMode is set and ReloadMode is one of the modes they accept. The
 * leaderboard overrides use sentinel values to mean "off". Their checks compare against the stats
 * stored in the profile held by PersistentManager, and FetchLeaderboardOverrideValues starts from
 * those stored stats and swaps in each override that is active.
 */
using UnityEngine;
using UnityEngine.iOS;
using System;

/// <summary>
/// Defines the current cheats enabled.
/// 
/// A cheat is a debugging tool that's used only for development.
/// </summary>
public static class Cheats
{
	#region Constants
	/// <summary>
	/// None (-1) matches no reload helper and neither does COUNT. Each Mirror value counts as both
	/// its length and as mirror: MirrorLong makes IsDebugReloadLong and IsDebugReloadMirror true,
	/// but IsDebugReloadShort false.
	/// </summary>
	public enum DebugReloadMode {
		None = -1,
		Short = 0,
		Long = 1,
		MirrorShort = 2,
		MirrorLong = 3,
		Replay = 4,
		COUNT = 5,
	}
	#endregion

	#region Member
	// Multiplayer turn time.
	public const int kSecondsToPlayFastTurn = 1 * 60;
	#endregion

	#region Data
	public static bool DisableWind = false;
	public static bool DisableSpin = false;
	public static bool DisableSideSpin = false;
	public static bool DisableLieSpin = false;	
	public static bool DisableLiePenalty= false;	
	public static bool DisableSnapControlSpin = false;
    
	public static bool EnableFullSnapPower = false;
	public static bool EnableFullSpinRatio = false;
    public static bool EnableBestSnapControl = false;
    public static bool EnableWorstSnapControl = false;
    public static bool EnableTargetStaysAfterShot = false;

    public static bool OverwriteClubRange = false;
    public static float ClubRangeMultiplier = 1.0f;

	public static bool ReloadLevelInDebugMode = false;
	public static DebugReloadMode ReloadMode = DebugReloadMode.None;	
	public static bool ShowPhysicsInfo = false;					//Show ball, hole, wind and cup physics data in all rounds.

	//Super Stars
	public static bool EnableSuperStar = false;
	public static int SuperStarCount = -1;					//Number of stars evaluted in cheat mode.

	//Equipment
	public static bool ResetEquipment = false;					//Allow to reset all the equipment and savable items in the profile.
	
	//Stashboard (server status)
	public static bool EnableStashboardDebug = false;
	public static ServerStatus StashboardServerStatus = ServerStatus.Unknown;
	
	//Game Config
	public static bool EnableGameConfigDebug = false;
	public static bool GameConfigValidateIAP = false;
	
	//Request
	public static bool EnableRequestDebug = false;
	public static RequestErrorCode RequestError = RequestErrorCode.None;
	public static bool RequestFailToVerifyPurchase = false;

	//Daily
	public static bool EnableFastDailyNotify = false;
	/// <summary>
	/// TimeSpan(hours, minutes, seconds), so the default is 0 h 1 min 30 s, which is 90 seconds.
	/// </summary>
	public static TimeSpan FastDailyNotifyRemainingTime = new TimeSpan(0, 1, 30);

	// Fake server time.
	public static DateTime? ServerTimeOverride = null;

	// Turn time
	public static bool EnableFastTurnTimeOut = false;

	// Weekly Daily expired
	public static bool WeeklyDailyExpired = false;

	// Server connection
	public static bool UseFakeOfflineConnection = false;
	public static bool FakeOfflineConnection = false;
	public static bool UseFakeServerDownConnection = false;
	public static bool FakeServerDownConnection = false;
	/// <summary>
	/// ServerName.COUNT is the "no override" sentinel tested by IsConnectedServerOverrideEnabled.
	/// </summary>
	public static ServerName ConnectedServerOverride = ServerName.COUNT;

	// Leaderboard
	public static int WeekNumberOverride = -1;
	/// <summary>
	/// The leaderboard sentinels are -1 for league and week, 0 for the year offset and Sunday for
	/// the daily day. Because Sunday is the sentinel, Sunday itself can never be forced as an
	/// override.
	/// </summary>
	public static int CurrentLeagueOverride = -1;
	public static int LastWeekYearOverride = 0;
	public static DailyWeekTable.Day DailyDayOverride = DailyWeekTable.Day.Sunday;

	// Simulate provider down.
	public static bool EmulateProviderDown
	{
		get { return false; }
		set { }
	}
	public static bool UseMirrorsDevDebuggingServer
	{
		get {
			return false;
		}
		set {
			// Persists the choice under a PlayerPrefs key as 1 or 0, whatever the getter returns.
			PlayerPrefs.SetInt("UseMirrorsDevServer", value ? 1 : 0);
		}
	}

	public static bool UseDebugLoginInfoFromFile = false;
	#endregion

	#region Interface
	/// <summary>
	/// Short reload accepts Short and MirrorShort, and only while ReloadLevelInDebugMode is true.
	/// </summary>
	static public bool IsDebugReloadShort() {
		return ReloadLevelInDebugMode && (ReloadMode == DebugReloadMode.Short || ReloadMode == DebugReloadMode.MirrorShort);
	}
	
	static public bool IsDebugReloadLong() {
		return ReloadLevelInDebugMode && (ReloadMode == DebugReloadMode.Long || ReloadMode == DebugReloadMode.MirrorLong);
	}
	
	static public bool IsDebugReloadMirror() {
		return ReloadLevelInDebugMode && (ReloadMode == DebugReloadMode.MirrorShort || ReloadMode == DebugReloadMode.MirrorLong);
	}
	
	static public bool IsDebugReloadReplay() {
		return ReloadLevelInDebugMode && ReloadMode == DebugReloadMode.Replay;
	}
	
	// Debug server override.
	public static bool IsConnectedServerOverrideEnabled()
	{
		// The conditions short-circuit left to right, so WWWCache.Instance is null-checked before
		// ServerEnv is read. The enum name is compared as a string with the current environment,
		// so forcing the server already in use counts as no override.
		return (ConnectedServerOverride != ServerName.COUNT && // Forced to another server.
				 WWWCache.Instance != null && // Network available
				 WWWCache.Instance.ServerEnv != ConnectedServerOverride.ToString()); // Override different than server env.
	}

	// Leaderboard overrides.
	public static bool IsWeekNumberOverrideEnabled()
	{
		// An override equal to the stored week number counts as disabled, so forcing the current
		// week changes nothing.
		return (WeekNumberOverride != -1 && UnityService<PersistentManager>.Instance.ProfilePlayerStats.WeekNumber != WeekNumberOverride);
	}

	public static bool IsCurrentLeagueOverrideEnabled() {
		return (CurrentLeagueOverride != -1 && UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague != CurrentLeagueOverride);
	}

	public static bool IsLastWeekYearOverrideEnabled()
	{
		// This is a number of years added with AddYears, not a year: -1 moves the last-week date
		// one year back.
		return (LastWeekYearOverride != 0);
	}

	public static bool IsDailyDayOverrideEnabled()
	{
		return (DailyDayOverride != DailyWeekTable.Day.Sunday);
	}

	/// <summary>
	/// Each out value starts from the profile stats and is replaced only when its own override
	/// check passes. The year override shifts the stored date rather than replacing it.
	/// </summary>
	public static void FetchLeaderboardOverrideValues(out DateTime lastWeekDate, out int weekNum, out int league)
	{
		lastWeekDate = UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate;
		if (IsLastWeekYearOverrideEnabled()) {
			lastWeekDate = lastWeekDate.AddYears(LastWeekYearOverride);
		}

		weekNum = UnityService<PersistentManager>.Instance.ProfilePlayerStats.WeekNumber;
		if (IsWeekNumberOverrideEnabled()) {
			weekNum = WeekNumberOverride;
		}

		league = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague;
		if (IsCurrentLeagueOverrideEnabled()) {
			league = CurrentLeagueOverride;
		}
	}

	public static bool IsAnyLeaderboardOverrideValueEnabled(bool includingDailyDayOverride)
	{
		// The daily-day override is considered only when the caller asks for it.
		return (IsLastWeekYearOverrideEnabled() || IsWeekNumberOverrideEnabled() || IsCurrentLeagueOverrideEnabled() || (includingDailyDayOverride ? IsDailyDayOverrideEnabled() : false));
	}

	public static void ResetLeaderboardOverrideValues()
	{
		LastWeekYearOverride = 0;
		// League and week are reset to the profile's current values, not to -1. They therefore
		// read as disabled only while the stored profile values stay the same.
		CurrentLeagueOverride = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague;
		WeekNumberOverride = UnityService<PersistentManager>.Instance.ProfilePlayerStats.WeekNumber;
		DailyDayOverride = DailyWeekTable.Day.Sunday;
	}
	#endregion
}
