/*
 * Calls to these logging methods are kept only when one of their listed symbols is defined, and
 * both bodies are empty either way.
 */
using UnityEngine;
using System.Diagnostics;

public class ScheduledNotificationDebug
{
	const string TAG = "SCHEDULED NOTIFICATION";
	
	[Conditional("SCHEDULED_NOTIFICATION_DEBUG_ON")]
	public static void Log(object message)
	{
	}
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("SCHEDULED_NOTIFICATION_DEBUG_ON"), Conditional("DEBUG_WARNING_ENABLED")]
	public static void LogWarning(object message)
	{
	}
}
