// Stand-in for the Unity engine: Input, with no keys pressed and the mouse at zero; the only touch is the finger of a gesture that the gesture stand-in reports.
namespace UnityEngine
{
	/// <summary>Keys of the keyboard.</summary>
	public enum KeyCode
	{
		/// <summary>No key.</summary>
		None = 0,
		/// <summary>Escape (Android back).</summary>
		Escape = 27,
		/// <summary>Up arrow.</summary>
		UpArrow = 273,
		/// <summary>Down arrow.</summary>
		DownArrow = 274,
		/// <summary>Right arrow.</summary>
		RightArrow = 275,
		/// <summary>Left arrow.</summary>
		LeftArrow = 276,
		/// <summary>F7.</summary>
		F7 = 288
	}

	/// <summary>Phase of a touch.</summary>
	public enum TouchPhase
	{
		/// <summary>Finger down.</summary>
		Began,
		/// <summary>Finger moved.</summary>
		Moved,
		/// <summary>Finger still.</summary>
		Stationary,
		/// <summary>Finger up.</summary>
		Ended,
		/// <summary>Touch cancelled.</summary>
		Canceled
	}

	/// <summary>A finger on the screen.</summary>
	public struct Touch
	{
		/// <summary>Finger id.</summary>
		public int fingerId { get; set; }

		/// <summary>Position in pixels.</summary>
		public Vector2 position { get; set; }

		/// <summary>Move since the last frame.</summary>
		public Vector2 deltaPosition { get; set; }

		/// <summary>Phase.</summary>
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Player input: nobody touches or presses anything here.
	/// </summary>
	public static class Input
	{
		/// <summary>False: no key is pressed.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		/// <summary>False: no key is pressed.</summary>
		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		/// <summary>False: no button is held.</summary>
		public static bool GetMouseButton(int button)
		{
			return false;
		}

		/// <summary>False: no button went down.</summary>
		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		/// <summary>False: no button went up.</summary>
		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		/// <summary>(0, 0, 0).</summary>
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		/// <summary>How many fingers are down.</summary>
		public static int touchCount
		{
			get { return Fingers.Length; }
		}

		/// <summary>The fingers on the screen.</summary>
		public static Touch[] touches
		{
			get { return (Touch[])Fingers.Clone(); }
		}

		/// <summary>The fingers down now: set by the gesture stand-in as a gesture goes on or ends.</summary>
		internal static Touch[] Fingers { get; set; } = new Touch[0];

		/// <summary>The finger at index; throws past the fingers down, as Unity does for an index out of range.</summary>
		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		/// <summary>Whether touches act as the mouse (kept, no effect).</summary>
		public static bool simulateMouseWithTouches { get; set; }
	}
}
