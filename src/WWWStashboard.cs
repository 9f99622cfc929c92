/*
 * Keeps one process-wide record of the server's reachability. The stored status changes only
 * through SetServerStatus, DetectServerStatus and the two Clear methods. Most read properties lay
 * the InternetChecker service over it, so they report NotReachable whenever the internet is
 * unreachable, whatever is stored. DetectServerStatus starts a WWWManager availability check only
 * from an unknown state with internet available, and marks Checking so later calls start no new
 * check until the status is set again.
 */
using UnityEngine;

/// <summary>
/// www manager
/// </summary>
public static class WWWStashboard
{
	private static ServerStatus _serverCurrentStatus = ServerStatus.Unknown;
	private static bool _lastPingSuccessFlag = true;

	//----- public API -----

	public static ServerStatus ServerCurrentStatus
	{
		get {	return UnityService<InternetChecker>.Instance.IsInternetNotReachable ? ServerStatus.NotReachable : _serverCurrentStatus; }
	}

	public static bool LastPingSuccessFlag
	{
		get	{	return _lastPingSuccessFlag; }
		set	{	_lastPingSuccessFlag = value; }
	}

	public static bool IsServerStatusUnknown
	{
		// COUNT is treated the same as Unknown, so a check can still start from it.
		get {	return ServerCurrentStatus == ServerStatus.Unknown ||
				ServerCurrentStatus == ServerStatus.COUNT; }
	}

	public static bool IsCheckingServerStatus
	{
		get {	return ServerCurrentStatus == ServerStatus.Checking; }
	}

	public static bool IsConnectedToServer
	{
		// The internet test repeats what ServerCurrentStatus already applies, so Connected is
		// reported only with internet available.
		get {	return ServerCurrentStatus == ServerStatus.Connected
					&& !UnityService<InternetChecker>.Instance.IsInternetNotReachable; }
	}

	public static bool IsServerNotReachable
	{
		get {	return ServerCurrentStatus == ServerStatus.NotReachable
					|| UnityService<InternetChecker>.Instance.IsInternetNotReachable; }
	}

	public static bool IsServerNotAvailable
	{
		get {	return ServerCurrentStatus == ServerStatus.ServerNotAvailable; }
	}

	//Has failed to connect OR WIFI not connected
	public static bool HasFailedToConnectServer
	{
		get {	return IsServerNotReachable || IsServerNotAvailable; }
	}

	//User has wifi connection but still false in Ping server. (wifi need to login or block ip)
	public static bool HasFailedToConnectServerWithInternetconnection
	{
		// This reads the raw field and skips the internet override, so it is true only when the
		// server check itself failed, not merely because the internet is down.
		get {	return _serverCurrentStatus == ServerStatus.NotReachable ||
												_serverCurrentStatus == ServerStatus.ServerNotAvailable; }
	}

	public static void DetectServerStatus()
	{
		if (IsServerStatusUnknown && UnityService<InternetChecker>.Instance.IsInternetReachable)
		{
			// Setting Checking before the request makes IsServerStatusUnknown false, so a repeated
			// call does not send a second check.
			_serverCurrentStatus = ServerStatus.Checking;
			UnityService<WWWManager>.Instance.CheckServerAvailability();
		}
	}

	public static void ClearServerStatusIfWasFailed()
	{
		if (_serverCurrentStatus == ServerStatus.NotReachable
		 || _serverCurrentStatus == ServerStatus.ServerNotAvailable)
		{
			// Going back to Unknown lets the next DetectServerStatus call check the server again;
			// the pending ping-condition requests are also cleaned up.
			SetServerStatus(ServerStatus.Unknown);
			UnityService<WWWManager>.Instance.CleanUpPingConditionRequests();
		}
	}

	public static void ClearServerStatusIfWasNotReachable()
	{
		// Unlike ClearServerStatusIfWasFailed, this leaves a ServerNotAvailable status in place.
		if (_serverCurrentStatus == ServerStatus.NotReachable)
		{
			SetServerStatus(ServerStatus.Unknown);
			UnityService<WWWManager>.Instance.CleanUpPingConditionRequests();
		}
	}

	public static void SetServerStatus(ServerStatus newStatus)
	{
		_serverCurrentStatus = newStatus;
	}
}
