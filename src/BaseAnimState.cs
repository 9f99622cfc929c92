/*
 * Base behaviour for one golfer animation state. Each component is given the shared Animator and
 * Golfer in Init, then runs through OnEnter, repeated AnimNotification calls and OnExit. Callers
 * push the current AnimatorStateInfo in through AnimStateInfo before notifications run. Time
 * callbacks are stored as AnimTimeNotification entries keyed by normalized time, and each fires
 * once when that time is reached. OnAnimDone fires once, either at completion or on exit. The
 * state to jump to next is chosen on each enter, from a one-time override or else the inspector
 * default captured in Init, and setup helpers place the golfer around the ball and feed slope
 * ratios to the Animator.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseAnimState : MonoBehaviour
{
    public delegate void OnAnimHandler();

    /// <summary>
    /// Pairs one normalized animation time with its callbacks; entries are removed from the owner's
    /// list right after they fire or are unregistered.
    /// </summary>
    public class AnimTimeNotification
    {
        /// <summary>
        /// float.MaxValue stands for "no time set", so a cleared entry does not match ordinary
        /// normalized times.
        /// </summary>
        private float _animTime = float.MaxValue;
        private event OnAnimHandler OnAnimTimeReach;

        public float AnimTime { get { return _animTime; } }

        public AnimTimeNotification(float time, OnAnimHandler callback)
        {
            _animTime = time;
            OnAnimTimeReach += callback;
        }

        public void ExecuteOnAnimTimeReach()
        {
            // The event is null when nothing subscribed or after Reset, so invoking it unchecked
            // would throw.
            if (OnAnimTimeReach != null)
            {
                OnAnimTimeReach();
            }
        }

        /// <summary>
        /// Clears both time and callbacks, so a reference kept elsewhere cannot fire them again.
        /// </summary>
        public void Reset()
        {
            _animTime = float.MaxValue;
            OnAnimTimeReach = null;
        }
    }

    public Golfer.AnimState AnimState;
    public string AnimName;

    /// <summary>
    /// Inspector default; Init copies it into _defaultNextAnimState, and ResetNextAnimState
    /// overwrites this field on every enter.
    /// </summary>
    public Golfer.AnimState NextAnimState = Golfer.AnimState.Idle;
    public Golfer.AnimSubState NextAnimSubState = Golfer.AnimSubState.None;
    /// <summary>
    /// Normalized time at which AnimNotification treats the clip as finished; 1 means the end of
    /// the first pass through the clip.
    /// </summary>
    public float AnimCompletedTime = 1f;

    public event OnAnimHandler OnAnimDone;

    protected Animator _animator;
    protected Golfer _golfer;
    /// <summary>
    /// Read by AnimNotification and ExecuteOnTimeReach, so it must be refreshed through
    /// AnimStateInfo before they run each frame.
    /// </summary>
    protected AnimatorStateInfo _animStateInfo;
    /// <summary>
    /// Makes OnExit run its callbacks at most once per entry; ResetOnEnter clears it again.
    /// </summary>
    protected bool _onExitExecuted;
    /// <summary>
    /// Divisor for the slope ratios in SetupSlopeAnim, so SetMaxSlopeAngle has to run first.
    /// </summary>
    protected float _maxSlopeAngle;
    protected float _upDownRatio;
    protected float _leftRightRatio;

    protected List<AnimTimeNotification> _animTimeNotifications = new List<AnimTimeNotification>();
    protected float _animTimeToNotify = float.MaxValue;
    protected float _animTimeToNotify2 = float.MaxValue;
    protected Golfer.AnimSubState _curAnimSubState = Golfer.AnimSubState.None;
    protected Golfer.AnimState _defaultNextAnimState = Golfer.AnimState.Idle;
    protected Golfer.AnimSubState _defaultNextAnimSubState = Golfer.AnimSubState.None;
    /// <summary>
    /// Idle means no override is pending, so Idle itself cannot be used as a one-time target.
    /// </summary>
    protected Golfer.AnimState _oneTimeNextAnimState = Golfer.AnimState.Idle;
    protected Golfer.AnimSubState _oneTimeNextAnimSubState = Golfer.AnimSubState.None;
    /// <summary>
    /// Read by SetupGolfer as x along the side axis, z along forward from the ball, and y as the
    /// above-ground offset.
    /// </summary>
    protected Vector3 _golferOffset = Vector3.zero;
    /// <summary>
    /// Forward saved by SetupGolfer(Vector3) so ActiveExecute overrides can re-place the golfer
    /// without a new direction; it is Vector3.forward until then.
    /// </summary>
    protected Vector3 _golferForward = Vector3.forward;

    public AnimatorStateInfo AnimStateInfo
    {
        get { return _animStateInfo; }
        set { _animStateInfo = value; }
    }

    public float UpDownRatio { get { return _upDownRatio; } }
    public float LeftRightRatio { get { return _leftRightRatio; } }

    /// <summary>
    /// Must run before any other method, since they all use _animator and _golfer. It freezes the
    /// inspector next state as the default that later enters fall back to.
    /// </summary>
    public virtual void Init(Animator animator, Golfer golfer)
    {
        _animator = animator;
        _golfer = golfer;
        _defaultNextAnimState = NextAnimState;
        _defaultNextAnimSubState = NextAnimSubState;
    }

    public virtual void OnEnter(Golfer.AnimSubState subState)
    {
        ResetOnEnter(subState);
    }

    /// <summary>
    /// The base ignores value, v and the callbacks; subclasses interpret them after calling back
    /// here.
    /// </summary>
    public virtual void OnEnter(Golfer.AnimSubState subState, float value, Vector3 v)
    {
        ResetOnEnter(subState);
    }

    public virtual void OnEnter(Golfer.AnimSubState subState, OnAnimHandler event1Callback, OnAnimHandler event2Callback)
    {
        ResetOnEnter(subState);
    }

    /// <summary>
    /// Sets the sub-state, then picks the next state, then rearms OnExit. A one-time override set
    /// before this enter is applied here and is only cleared on exit.
    /// </summary>
    protected virtual void ResetOnEnter(Golfer.AnimSubState subState)
    {
        SetAnimSubState(subState);
        ResetNextAnimState();
        _onExitExecuted = false;
    }

    /// <summary>
    /// Fires every pending time callback whatever the current time, so none registered for this
    /// entry is lost. It then fires done and drops the one-time override, so only one entry uses
    /// it.
    /// </summary>
    public virtual void OnExit()
    {
        if (!_onExitExecuted)
        {
            ExecuteOnTimeReach(true);
            ExecuteOnAnimDone();
            _oneTimeNextAnimState = Golfer.AnimState.Idle;
            _oneTimeNextAnimSubState = Golfer.AnimSubState.None;
            _onExitExecuted = true;
        }
    }

    /// <summary>
    /// Drops all time callbacks and done subscribers without invoking them; the 0f is ignored
    /// because unregisterAll is true.
    /// </summary>
    public virtual void Reset()
    {
        UnregisterOnAnimTimeReach(0f, true);
        OnAnimDone = null;
    }

    public virtual void Execute()
    {
    }

    public virtual void ActiveExecute()
    {
    }

    /// <summary>
    /// Duplicate times are allowed; each call adds a separate entry that fires on its own.
    /// </summary>
    public void RegisterOnAnimTimeReach(float animTimeToNotify, OnAnimHandler timeReachCallback)
    {
        AnimTimeNotification notification = new AnimTimeNotification(animTimeToNotify, timeReachCallback);
        _animTimeNotifications.Add(notification);
    }

    /// <summary>
    /// Matches by exact float equality against the registered time. It walks backwards so RemoveAt
    /// does not shift unvisited entries.
    /// </summary>
    public void UnregisterOnAnimTimeReach(float animTimeToNotify, bool unregisterAll = false)
    {
        for (int i = _animTimeNotifications.Count - 1; i >= 0; i--)
        {
            if (unregisterAll || animTimeToNotify == _animTimeNotifications[i].AnimTime)
            {
                _animTimeNotifications[i].Reset();
                _animTimeNotifications.RemoveAt(i);
            }
        }
    }

    public void RegisterOnAnimDone(OnAnimHandler doneCallback)
    {
        OnAnimDone += doneCallback;
    }

    public void UnregisterOnAnimDone(OnAnimHandler doneCallback)
    {
        OnAnimDone -= doneCallback;
    }

    public void UnregisterAllCallbacks()
    {
        OnAnimDone = null;
        UnregisterOnAnimTimeReach(0f, true);
    }

    /// <summary>
    /// Per-frame driver. Due time callbacks fire first, then completion is checked. A non-Idle next
    /// state also triggers an early jump past half the clip. With AnimCompletedTime 1 and next
    /// state X, time 0.6 jumps only through the second check, while time 1.0 passes both checks and
    /// calls JumpToNextState twice.
    /// </summary>
    public virtual void AnimNotification()
    {
        ExecuteOnTimeReach(false);

        if (_animStateInfo.normalizedTime >= AnimCompletedTime)
        {
            ExecuteOnAnimDone();
            _golfer.JumpToNextState(NextAnimState, NextAnimSubState);
        }

        if (NextAnimState != Golfer.AnimState.Idle && _animStateInfo.normalizedTime > 0.5f)
        {
            _golfer.JumpToNextState(NextAnimState, NextAnimSubState);
        }
    }

    /// <summary>
    /// An entry is due when normalizedTime reaches its time; due entries fire in reverse
    /// registration order and are then removed. With entries at 0.2 and 0.5 and time 0.3, only 0.2
    /// fires and the 0.5 entry stays.
    /// </summary>
    protected virtual void ExecuteOnTimeReach(bool executeAll = false)
    {
        for (int i = _animTimeNotifications.Count - 1; i >= 0; i--)
        {
            if (executeAll || _animStateInfo.normalizedTime >= _animTimeNotifications[i].AnimTime)
            {
                _animTimeNotifications[i].ExecuteOnAnimTimeReach();
                _animTimeNotifications[i].Reset();
                _animTimeNotifications.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Clears subscribers after invoking, so each registered done callback runs once.
    /// </summary>
    protected virtual void ExecuteOnAnimDone()
    {
        if (OnAnimDone != null)
        {
            OnAnimDone();
            OnAnimDone = null;
        }
    }

    public virtual void SetAnimSubState(Golfer.AnimSubState subState)
    {
        _curAnimSubState = subState;
    }

    /// <summary>
    /// A pending one-time target wins; otherwise the defaults captured in Init are restored,
    /// undoing any change made during the last entry.
    /// </summary>
    protected virtual void ResetNextAnimState()
    {
        if (_oneTimeNextAnimState != Golfer.AnimState.Idle)
        {
            NextAnimState = _oneTimeNextAnimState;
            NextAnimSubState = _oneTimeNextAnimSubState;
        }
        else
        {
            NextAnimState = _defaultNextAnimState;
            NextAnimSubState = _defaultNextAnimSubState;
        }
    }

    protected virtual void SetNextAnimState(Golfer.AnimState state, Golfer.AnimSubState subState)
    {
        NextAnimState = state;
        NextAnimSubState = subState;
    }

    public virtual void SetOneTimeNextAnimState(Golfer.AnimState state, Golfer.AnimSubState subState)
    {
        _oneTimeNextAnimState = state;
        _oneTimeNextAnimSubState = subState;
    }

    /// <summary>
    /// Samples the ground under the left foot with the given offset and moves the whole golfer
    /// vertically by the gap. With the foot at y 2.0 and a returned y of 2.3, the golfer rises by
    /// 0.3.
    /// </summary>
    public virtual void AdjustGolferAboveGround(float aboveGroundYOffset)
    {
        Vector3 groundPos = TerrainManager.Instance.GetAboveGroundPos(_golfer.LeftFootTransform.position, _golfer.LeftFootTransform.position, aboveGroundYOffset);
        float deltaY = groundPos.y - _golfer.LeftFootTransform.position.y;
        _golfer.CachedTransform.position = new Vector3(_golfer.CachedTransform.position.x, _golfer.CachedTransform.position.y + deltaY, _golfer.CachedTransform.position.z);
    }

    /// <summary>
    /// Sets the raw position first, because the vertical correction is measured from where the foot
    /// ends up.
    /// </summary>
    protected virtual void SetGolferPosition(Vector3 pos, float aboveGroundYOffset)
    {
        _golfer.CachedTransform.position = pos;
        AdjustGolferAboveGround(aboveGroundYOffset);
    }

    protected virtual void SetupGolferOffset()
    {
    }

    public virtual void SetupGolfer()
    {
        // Default aim is from the ball toward the hole.
        Vector3 forward = ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position;

        // On the tee, with both tee managers present, the aim switches to the next marker. It uses
        // the short tee when there is no level info or the tee position is 0, and the long tee
        // otherwise.
        if (TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Tee) && ManagerSingleton<ShortTee>.Instance != null && ManagerSingleton<LongTee>.Instance != null)
        {
            Vector3 markerPosition = Vector3.zero;
            var levelInfo = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
            if (levelInfo == null)
            {
                markerPosition = ManagerSingleton<ShortTee>.Instance.NextMarker.transform.position;
            }
            else if (levelInfo.GetTeePosition() == 0)
            {
                markerPosition = ManagerSingleton<ShortTee>.Instance.NextMarker.transform.position;
            }
            else
            {
                markerPosition = ManagerSingleton<LongTee>.Instance.NextMarker.transform.position;
            }
            // The marker is lifted or lowered to ball height so the aim stays level.
            forward = new Vector3(markerPosition.x, Ball.Instance.CachedTransform.position.y, markerPosition.z) - Ball.Instance.CachedTransform.position;
        }

        forward.y = 0f;
        forward = forward.normalized;
        // Cross(forward, up) with forward +z gives -x, so positive _golferOffset.x moves the
        // golfer toward -x.
        Vector3 right = Vector3.Cross(forward, Vector3.up).normalized;
        // The horizontal offset is applied around the ball, and offset y is passed on as the
        // ground offset.
        SetGolferPosition(Ball.Instance.CachedTransform.position + forward * _golferOffset.z + right * _golferOffset.x, _golferOffset.y);
        _golfer.CachedTransform.forward = forward;
    }

    /// <summary>
    /// Places the golfer along the given forward but faces it toward GetTargetPosition. It falls
    /// back to the hole when the target is within 0.1 units of the ball (sqrMagnitude 0.01).
    /// </summary>
    public virtual void SetupGolfer(Vector3 forward)
    {
        Vector3 lookDirection = GetTargetPosition() - Ball.Instance.CachedTransform.position;
        if (lookDirection.sqrMagnitude <= 0.01f)
        {
            lookDirection = ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position;
        }
        lookDirection.y = 0f;
        lookDirection = lookDirection.normalized;

        forward = forward.normalized;
        Vector3 right = Vector3.Cross(forward, Vector3.up).normalized;
        Vector3 golferPosition = Ball.Instance.CachedTransform.position + forward * _golferOffset.z + right * _golferOffset.x;
        SetGolferPosition(golferPosition, _golferOffset.y);

        // A flattened look direction straight up or down normalizes to zero, and in that case the
        // existing facing is kept.
        if (lookDirection != Vector3.zero)
        {
            _golfer.CachedTransform.forward = lookDirection;
        }
        _golferForward = forward;
    }

    protected virtual Vector3 GetTargetPosition()
    {
        return Vector3.zero;
    }

    public virtual void SetMaxSlopeAngle(float slopeAngle)
    {
        _maxSlopeAngle = slopeAngle;
    }

    /// <summary>
    /// The up-down ratio is the ball's angle above the golfer's horizontal divided by the slope
    /// limit, clamped to -1..1. With the ball 10° below and a 20° limit, Angle(toBall, up) is 100,
    /// which gives -10 / 20 = -0.5. The left-right ratio is computed the same way from the
    /// foot-to-foot vector, and the golfer is then grounded again.
    /// </summary>
    public virtual void SetupSlopeAnim()
    {
        Vector3 golferGroundPos = TerrainManager.Instance.GetAboveGroundPos(_golfer.CachedTransform.position, _golferOffset.y);
        Vector3 toBall = (Ball.Instance.CachedTransform.position - golferGroundPos).normalized;
        float upDownAngle = 90f - Vector3.Angle(toBall, Vector3.up);
        _upDownRatio = Mathf.Clamp(upDownAngle / _maxSlopeAngle, -1f, 1f);

        Vector3 leftFootGroundPos = TerrainManager.Instance.GetAboveGroundPos(_golfer.LeftFootTransform.position, 0f);
        Vector3 rightFootGroundPos = TerrainManager.Instance.GetAboveGroundPos(_golfer.RightFootTransform.position, 0f);
        Vector3 leftToRight = (rightFootGroundPos - leftFootGroundPos).normalized;
        float leftRightAngle = 90f - Vector3.Angle(leftToRight, Vector3.up);
        _leftRightRatio = Mathf.Clamp(leftRightAngle / _maxSlopeAngle, -1f, 1f);

        _animator.SetFloat("AnimationUpDown", _upDownRatio);
        _animator.SetFloat("AnimationLeftRight", _leftRightRatio);
        AdjustGolferAboveGround(_golferOffset.y);
    }
}
