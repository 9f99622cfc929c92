// Stand-in for FingerGestures (FingerGestures, Gesture, GestureRecognitionState): no touch input here; gestures come only from a test's own call to FingerGestures.FireEvent, whose finger Input then reports.
using System;
using UnityEngine;

/// <summary>
/// The state of a gesture.
/// </summary>
public enum GestureRecognitionState
{
    InProgress,
    Ended
}

/// <summary>
/// One gesture as reported to OnGestureEvent.
/// </summary>
public class Gesture
{
    /// <summary>
    /// The current screen position of the gesture.
    /// </summary>
    public Vector2 Position { get; set; }

    /// <summary>
    /// Whether the gesture is going on or has ended.
    /// </summary>
    public GestureRecognitionState State { get; set; }

    /// <summary>
    /// Seconds since the gesture started.
    /// </summary>
    public float ElapsedTime { get; set; }
}

/// <summary>
/// The gesture manager. It reads no input on this machine; OnGestureEvent fires only through FireEvent.
/// </summary>
public class FingerGestures : MonoBehaviour
{
    /// <summary>
    /// Fired for every gesture.
    /// </summary>
    public static event Action<Gesture> OnGestureEvent;

    /// <summary>
    /// For tests: reports a gesture to every OnGestureEvent listener; its finger stays on the screen (Input's
    /// first touch) until the gesture ends.
    /// </summary>
    public static void FireEvent(Gesture gesture)
    {
        Input.Fingers = gesture.State == GestureRecognitionState.Ended ? new Touch[0] : new[] { new Touch { position = gesture.Position } };
        if (OnGestureEvent != null)
        {
            OnGestureEvent(gesture);
        }
    }
}
