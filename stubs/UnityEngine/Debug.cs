// Stand-in for the Unity engine: Debug, logging to the console.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Logging to the console; drawing helpers do nothing.
	/// </summary>
	public static class Debug
	{
		/// <summary>Writes the message.</summary>
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		/// <summary>Writes the message.</summary>
		public static void Log(object message, Object context)
		{
			Console.WriteLine(message);
		}

		/// <summary>Writes the message as a warning.</summary>
		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		/// <summary>Writes the message as a warning.</summary>
		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		/// <summary>Writes the message as an error.</summary>
		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		/// <summary>Writes the message as an error.</summary>
		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		/// <summary>Writes the exception.</summary>
		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}

		/// <summary>Draws nothing (no renderer).</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
		{
		}

		/// <summary>Draws nothing (no renderer).</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f)
		{
		}

		/// <summary>Does nothing (no editor to pause).</summary>
		public static void Break()
		{
		}
	}
}
