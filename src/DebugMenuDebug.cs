/*
 * Logging hooks with empty bodies whose calls are removed unless their conditional symbols are
 * defined.
 */
using System.Diagnostics;

public class DebugMenuDebug
{
	[Conditional("DEBUG_DEBUGMENU_ON")]
  public static void Log(object message)
  {
  }

	[Conditional("DEBUG_DEBUGMENU_ON"), Conditional("UNITY_EDITOR")]
	public static void LogWarning(object message)
  {
  }
}
