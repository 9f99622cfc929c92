/*
 * Moves the camera to a point offset from the ball and tweens the field of view back to the
 * controller's default, then fires a completion callback once. The offset is measured in a frame
 * built from the ball-to-hole direction. OnEnter starts both HOTween tweens with the same
 * duration, delay and ease. Once the position tween has started, LateExecute turns the camera
 * toward the ball at a rising speed. A hold timer runs only after both tweens finish, and the
 * callback runs when the timer expires or on OnExit, whichever comes first.
 */
using UnityEngine;
using Holoville.HOTween;

public class BallCameraState : BaseCameraState
{
    public delegate void OnCompletedHandler();
    public event OnCompletedHandler OnCompleted;
    

    public Vector3 Offset = Vector3.zero;
    public EaseType Ease = EaseType.EaseOutSine;
    public float Delay = 0.1f;
    public float TweenDurationMin = 0.5f;
    public float TweenDurationMax = 3.0f;
    public float TweenSpeed = 2.0f;
    public float LookAtSpeed = 2.0f;
    public float LookAtDeltaSpeed = 0.1f;
    public float StayLookAtTime = 0.5f;

    private Tweener _positionTweener;
    private bool _positionStarted;
    private bool _positionCompleted;
    private Tweener _fovTweener;
    private bool _fovCompleted;

    private float _currentLookAtSpeed;
    private float _stayLookAtTimer;

    /// <summary>
    /// Handlers are added with +=, so several Setup calls before completion stack up and all run
    /// together.
    /// </summary>
    public void Setup(OnCompletedHandler onCompletedCB)
    {
        OnCompleted += onCompletedCB;
    }

    public override void Reset()
    {
        // Drops subscribers without invoking them, unlike OnExit.
        OnCompleted = null;
        ResetTweeners();
    }

    private void ResetTweeners()
    {
        if (_positionTweener != null)
        {
            _positionTweener.Kill();
            _positionTweener = null;
        }
        if (_fovTweener != null)
        {
            _fovTweener.Kill();
            _fovTweener = null;
        }
    }

    public override bool OnEnter()
    {
        _positionStarted = false;
        _positionCompleted = false;
        _fovCompleted = false;
        _currentLookAtSpeed = 0;
        _stayLookAtTimer = StayLookAtTime;

        // Forward is the ball-to-hole direction and right is horizontal, so Offset (0, 2, -5) puts
        // the camera 2 units above the ball and 5 units behind it, facing away from the hole.
        Vector3 forward = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).normalized;
        Vector3 right = Vector3.Cross(Vector3.up, forward).normalized;
        Vector3 toPosition = Ball.Instance.CachedTransform.position +
            right * Offset.x +
            Vector3.up * Offset.y +
            forward * Offset.z;
        // Duration scales with the travel distance. For example, 10 units at TweenSpeed 2 gives 5
        // s, clamped to 3. Travelling 0.4 units gives 0.2 s, clamped up to 0.5.
        float duration = (toPosition - CachedTransform.position).magnitude / TweenSpeed;
        duration = Mathf.Clamp(duration, TweenDurationMin, TweenDurationMax);

        _positionTweener = HOTween.To(CachedTransform, duration, new TweenParms().
            Prop("position", toPosition).
            Delay(Delay).
            Ease(Ease).
            OnStart(() => _positionStarted = true).
            OnComplete(() => _positionCompleted = true));

        float toFov = _camController.DefaultSetting.FieldOfView;
        _fovTweener = HOTween.To(_camController.CachedCamera, duration, new TweenParms().
            Prop("fieldOfView", toFov).
            Delay(Delay).
            Ease(Ease).
            OnComplete(() => _fovCompleted = true));
        return true;
    }

    public override void OnExit()
    {
        ExecuteOnCompletedCallback();
        ResetTweeners();
    }

    public override void LateExecute()
    {
        // The look speed starts at 0 and grows by LookAtDeltaSpeed per frame, not per second. With
        // the defaults it reaches LookAtSpeed 2 after 20 frames.
        if (_positionStarted && !_positionCompleted)
        {
            SmoothLookAtBall(_currentLookAtSpeed);
            _currentLookAtSpeed += LookAtDeltaSpeed;
            _currentLookAtSpeed = Mathf.Min(_currentLookAtSpeed, LookAtSpeed);
        }

        // The hold countdown only starts after both the position and FOV tweens have completed.
        if (_positionCompleted && _fovCompleted)
            _stayLookAtTimer -= Time.deltaTime;

        // This stays true on every later frame, but only the first call does anything because the
        // callback clears OnCompleted.
        if (_stayLookAtTimer <= 0)
            ExecuteOnCompletedCallback();        
    }

    /// <summary>
    /// Exceptions thrown by a handler are swallowed, and OnCompleted is cleared either way, so each
    /// subscribed handler runs at most once.
    /// </summary>
    private void ExecuteOnCompletedCallback()
    {
        if (OnCompleted != null)
        {
            try
            {
                OnCompleted();
            }
            catch (System.Exception)
            {
            }
            OnCompleted = null;
        }
    }
}
