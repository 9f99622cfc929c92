using System.Diagnostics;

/// <summary>
/// This class keeps track of context debug messages, but only on conditional build.
/// Only CONTEXT_DEBUG_ON functions are debug informations, the other is used for error detection.
/// </summary>
public class ContextDebug
{
	// ------------------------------------------------------------------
	// INTERNAL.
	// ------------------------------------------------------------------

	///
	/// This object define the TAG that will be used when printing errors.
	///
	
	private const string TAG = "********** CONTEXT";

	///
	/// This keeps a track of the last Logged Message, to prevent multiple-printing.
	///
	
	private static string _lastLoggedMessage = string.Empty;
	
	///
	/// This function is used to determine if a message that should be printed is duplicated.
	///
	
	public static bool IsDuplicatedMessage(object message)
	{
	    // Compares with the last recorded message only, so a repeat is suppressed but A, B, A
	    // still records A twice. A null message throws here.
	    return _lastLoggedMessage.Equals(message.ToString());
	}
	
	///
	/// These functions are only compiled in the case the CONTEXT_DEBUG_ON flag
	/// is activated on the project's Asset folder.
	///
    
    [Conditional("CONTEXT_DEBUG_ON")]
	public static void Log(bool condition, object message)
	{
	    // Because of [Conditional], calls to this method and their argument expressions are
	    // dropped entirely unless CONTEXT_DEBUG_ON is defined.
	    if(IsDuplicatedMessage(message))
        {
            return;
        }
        
		// Only a failed condition is recorded.
		if (!condition)
		{
			_lastLoggedMessage = message.ToString();
		}
	}
	
	/// <summary>
	/// Stripped from builds unless CONTEXT_DEBUG_ON is defined.
	/// </summary>
	[Conditional("CONTEXT_DEBUG_ON")]
	public static void Log(object message)
	{
	    if(IsDuplicatedMessage(message))
        {
            return;
        }
        
	    _lastLoggedMessage = message.ToString();
	}
    
    /// <summary>
    /// The two Conditional attributes combine as OR, so this is kept when either UNITY_EDITOR or
    /// CONTEXT_DEBUG_ON is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    [Conditional("CONTEXT_DEBUG_ON")]
	public static void LogWarning(object message)
	{
	    if(IsDuplicatedMessage(message))
        {
            return;
        }
        
	    _lastLoggedMessage = message.ToString();
	}
}
