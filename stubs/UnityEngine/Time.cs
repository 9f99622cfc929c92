// Stand-in for the Unity engine: Time, advanced by the frame runner (Engine.Run).
namespace UnityEngine
{
	/// <summary>
	/// Game time, advanced by Engine.Run each frame; timeScale scales time and deltaTime.
	/// </summary>
	public static class Time
	{
		private static float _timeScale = 1f;

		/// <summary>Seconds of game time since the start (scaled).</summary>
		public static float time { get; private set; }

		/// <summary>Seconds of game time of the last frame (scaled).</summary>
		public static float deltaTime { get; private set; }

		/// <summary>Seconds since the start, not scaled.</summary>
		public static float unscaledTime { get; private set; }

		/// <summary>Seconds of the last frame, not scaled.</summary>
		public static float unscaledDeltaTime { get; private set; }

		/// <summary>Seconds since the start, not scaled (the frames' time, not the wall clock).</summary>
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		/// <summary>Step of the fixed (physics) update.</summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;

		/// <summary>Number of frames run.</summary>
		public static int frameCount { get; private set; }

		/// <summary>Speed of game time: 1 normal, 0 paused.</summary>
		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		/// <summary>Starts a frame of delta seconds of real time.</summary>
		internal static void Advance(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			deltaTime = delta * _timeScale;
			time += deltaTime;
		}

		/// <summary>Back to the start: no time, no frames, normal speed.</summary>
		internal static void Reset()
		{
			frameCount = 0;
			time = 0f;
			deltaTime = 0f;
			unscaledTime = 0f;
			unscaledDeltaTime = 0f;
			_timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
