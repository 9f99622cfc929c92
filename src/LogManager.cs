/*
 * Keeps one global minimum level, starting at WARN, and a per-context on/off table, and gates the
 * info and debug calls on both. A call passes only when three things hold: the level allows it,
 * the context is Any or switched on, and an object is supplied. The shorter overloads forward with
 * LogContext.Any, a null object, or both.
 */
using System;
using System.Collections.Generic;

public static class LogManager {

	/// <summary>
	/// The checks compare the underlying ints, DEBUG 0 through ERROR 3, so a lower setting lets
	/// more calls through.
	/// </summary>
	public enum LogLevel {
		DEBUG, INFO, WARN, ERROR
	}

	public enum LogContext {
		None,
		Any,
		AssetDownload,
		CourseStats,
	}

	private static LogLevel _level = LogLevel.WARN;
	/// <summary>
	/// Keyed by the context's int value. A context must be set through Reset or EnableLogContext
	/// before info or debug use it, since the indexer throws KeyNotFoundException on a missing key;
	/// Any never reaches the lookup.
	/// </summary>
	private static Dictionary<int, bool> _enabledLogContext = new Dictionary<int, bool>();

	public static void Reset() {
		foreach (LogContext context in Enum.GetValues(typeof(LogContext))) {
			_enabledLogContext[(int)context] = false;
		}
	}

	public static void SetLogLevel(LogLevel level) {
		_level = level;	
	}

	public static void EnableLogContext(LogContext context, bool enable) {
		_enabledLogContext[(int)context] = enable;
	}

	public static void error(LogContext context, string str, object objectContext) {
		if (objectContext != null) {
		}
	}

	public static void warn(LogContext context, string str, object objectContext) {
		if (objectContext != null) {
		}
	}

	public static void info(LogContext context, string str, object objectContext) {
		// Example: with the default WARN (2), the test 2 <= 1 fails and the call stops here; after
		// SetLogLevel(DEBUG), 0 <= 1 passes and the context check runs.
		if ((int)_level <= (int)LogLevel.INFO && 
			(context == LogContext.Any || _enabledLogContext[(int)context]) && objectContext != null) {
		}
	}

	public static void debug(LogContext context, string str, object objectContext) {
		if ((int)_level <= (int)LogLevel.DEBUG && 
			(context == LogContext.Any || _enabledLogContext[(int)context]) && objectContext != null) {	
		}
	}

	public static void error(string str, object objectContext) {
		error(LogContext.Any, str, objectContext);
	}

	public static void warn(string str, object objectContext) {
		warn(LogContext.Any, str, objectContext);
	}

	public static void info(string str, object objectContext) {
		info(LogContext.Any, str, objectContext);
	}

	public static void debug(string str, object objectContext) {
		debug(LogContext.Any, str, objectContext);
	}

	public static void error(string str) {
		error(LogContext.Any, str, null);
	}

	public static void warn(string str) {
		warn(LogContext.Any, str, null);
	}

	public static void info(string str) {
		info(LogContext.Any, str, null);
	}

	public static void debug(string str) {
		debug(LogContext.Any, str, null);
	}

	public static void error(LogContext context, string str) {
		error(context, str, null);
	}

	public static void warn(LogContext context, string str) {
		warn(context, str, null);
	}

	public static void info(LogContext context, string str) {
		info(context, str, null);
	}

	public static void debug(LogContext context, string str) {
		debug(context, str, null);
	}
}
