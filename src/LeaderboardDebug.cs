/*
 * Logging hooks for leaderboard code; a call to them is kept only when one of the listed
 * conditional symbols is defined for the build.
 */
using System.Diagnostics;

public class LeaderboardDebug
{
	private const string TAG = "LB";
	
	[Conditional("LEADERBOARD_DEBUG_ON")]
	public static void Log(object message)
	{
	}

	[Conditional("LEADERBOARD_DEBUG_ON")]
	[Conditional("DEBUG_WARNING_ENABLED")]
	[Conditional("UNITY_EDITOR")]
	public static void LogWarning(bool condition, object message)
	{

		// Warnings are meant only when the condition holds; a false condition returns at once.
		if(!condition)
			return;
	}
	
	[Conditional("LEADERBOARD_DEBUG_ON")]
	[Conditional("UNITY_EDITOR")]
	[Conditional("DEBUG_WARNING_ENABLED")]
	public static void LogWarning(object message)
	{
	}
}
