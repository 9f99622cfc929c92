using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object along a Catmull-Rom spline through the nodes its SplineController gives it,
/// each interval taking the same time, and calls back when the end is reached.
/// </summary>
public class SplineInterpolator : MonoBehaviour
{
    public enum WrapModes
    {
        Once,
        Loop
    }

    public delegate void OnEndCallback();

    #region Attributes
    /// <summary>
    /// Share of the last interval at which the run ends early; below 0 it runs to the last node.
    /// </summary>
    public float StopLastInterval = -1f;

    /// <summary>
    /// Once set, the run slows down: each second the speed drops by SlowingStepSpeed divided by
    /// SlowingTimeDivider, down to a tenth of the normal speed.
    /// </summary>
    public bool StartSlowingDown;
    public float SlowingStepSpeed = 1f;
    public float SlowingTimeDivider = 1f;

    private List<Vector3> _positions = new List<Vector3>();
    private float _intervalDuration;
    private bool _faceTangent;
    private WrapModes _wrapMode = WrapModes.Once;
    private OnEndCallback _onEnd;
    private bool _running;
    private float _time;
    private float _speed = 1f;
    #endregion Attributes

    #region Methods
    /// <summary>
    /// The nodes to pass through and the time from one to the next.
    /// </summary>
    public void SetNodes(List<Vector3> positions, float intervalDuration)
    {
        _positions = positions;
        _intervalDuration = intervalDuration;
    }

    /// <summary>
    /// What to call at the end of the run, and whether the object turns to face its way.
    /// </summary>
    public void SetupInterpolator(OnEndCallback onEnd, bool faceTangent)
    {
        _onEnd = onEnd;
        _faceTangent = faceTangent;
    }

    public void StartInterpolation(WrapModes wrapMode)
    {
        _wrapMode = wrapMode;
        _time = 0f;
        _speed = 1f;
        StartSlowingDown = false;
        _running = _positions.Count > 1;
        if (_running)
        {
            Move();
        }
    }

    public bool IsRunning()
    {
        return _running;
    }

    /// <summary>
    /// Jumps to the end of the run and calls back.
    /// </summary>
    public void ForceToBeCompleted()
    {
        if (!_running)
        {
            return;
        }
        _time = (_positions.Count - 1) * _intervalDuration;
        Move();
        End();
    }

    /// <summary>
    /// Stops without calling back, back at the first node.
    /// </summary>
    public void Reset()
    {
        _running = false;
        _time = 0f;
        _speed = 1f;
        StartSlowingDown = false;
    }

    private void Update()
    {
        if (!_running)
        {
            return;
        }

        if (StartSlowingDown)
        {
            _speed = Mathf.Max(0.1f, _speed - Time.deltaTime * SlowingStepSpeed / SlowingTimeDivider);
        }
        _time += Time.deltaTime * _speed;

        float endTime = (_positions.Count - 1) * _intervalDuration;
        if (StopLastInterval >= 0f)
        {
            endTime -= (1f - StopLastInterval) * _intervalDuration;
        }

        if (_time >= endTime)
        {
            if (_wrapMode == WrapModes.Loop)
            {
                _time -= endTime;
            }
            else
            {
                _time = endTime;
                Move();
                End();
                return;
            }
        }
        Move();
    }

    private void End()
    {
        _running = false;
        if (_onEnd != null)
        {
            _onEnd();
        }
    }

    private void Move()
    {
        Vector3 position = GetPosition(_time);
        if (_faceTangent)
        {
            Vector3 tangent = GetPosition(_time + 0.01f) - position;
            if (tangent != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(tangent, Vector3.up);
            }
        }
        transform.position = position;
    }

    /// <summary>
    /// Catmull-Rom point at time t, the end nodes repeated to close the first and last intervals.
    /// </summary>
    private Vector3 GetPosition(float t)
    {
        int last = _positions.Count - 1;
        float step = _intervalDuration > 0f ? t / _intervalDuration : last;
        int i = Mathf.Clamp(Mathf.FloorToInt(step), 0, last - 1);
        float u = Mathf.Clamp01(step - i);

        Vector3 p0 = _positions[Mathf.Max(i - 1, 0)];
        Vector3 p1 = _positions[i];
        Vector3 p2 = _positions[i + 1];
        Vector3 p3 = _positions[Mathf.Min(i + 2, last)];
        float u2 = u * u;
        float u3 = u2 * u;
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }
    #endregion Methods
}
