using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Frames the next shot from behind the ball using a rig where the camera is the child of a target
/// and the target is the child of a Y pivot.
/// </summary>
public class DriveCameraState : FollowCameraState
{
    public enum CameraMode
    {
        Idle = 0,
        ZoomBack,
        WaitToStayLookAtBall,
        StayLookingAtBall,
        FollowBall
    };

    protected const float kStayLookAtDelay = 0.1f;
    protected const float kStayLookAtSpeed = 1.0f;

    public Vector3 Offset = Vector3.zero;
    public Vector3 Angle = Vector3.zero;

    public bool DebugPosition = false;

    public float BasePanRotationAnglePerSecond = 10f;

    public float MaxDeltaDegree = 32f;

    public float ZoomBackDuration = 2f;

    public float ZoomBackDurationOnCameraInit = 1f;

    public float ScreenEdgeWidth = 0.3f;

    public AnimationCurve CameraAngleCurve;

    public AnimationCurve CameraDistanceRatio;

    public AnimationCurve TargetDistanceCurve;

    protected float _panRotationAnglePerSecond;

    protected ZoomBackTween _zoomBack = new ZoomBackTween();

    protected float _baseDistance;

    protected CameraMode _cameraMode;

    protected Transform _camTarget;

    protected Transform _camYPivot;

    protected Vector3 _camOffset;

    protected bool _isRotating;

    protected float _rotationDirection;

    protected Vector2 _touchPosition;

    protected Vector3 _cachedTargetPosition;

    protected Quaternion _cachedTargetRotation;

    protected Vector3 _cachedYPivotPosition;

    protected Quaternion _cachedYPivotRotation;

    protected float _stayLookAtTimer;

    protected bool _usingZoomBackOnCameraInit = false;

    public Quaternion CurrentCamRotation
    {
        get
        {
            // Drops the pitch and keeps only yaw and roll.
            return Quaternion.Euler(0, CachedTransform.rotation.eulerAngles.y, CachedTransform.rotation.eulerAngles.z);
        }
    }

    virtual protected Vector3 TargetPosition
    {
        get
        {
            return ManagerSingleton<GolfTarget>.Instance.GetPosition();
        }
    }

    public bool IsReady
    {
        get { return _zoomBack.IsTweenCompleted(); }
    }

    public override void Init(CameraController camController)
    {
        base.Init(camController);
        if (_camTarget == null)
        {
            // The helper objects are created once and reused across entries; they are hidden on
            // exit rather than destroyed.
            _camTarget = new GameObject(GetType() + "Target").transform;
        }

        if (_camYPivot == null)
        {
            _camYPivot = new GameObject(GetType() + "YPivot").transform;
        }

        SetCameraToGroundOffset();
    }

    public override bool OnEnter()
    {
        base.OnEnter();
        _camTarget.gameObject.SetActive(true);
        _camYPivot.gameObject.SetActive(true);
        DebugPosition = false;
        _camController.DefaultSetting.Restore(_camController.CachedCamera);
        _cameraMode = CameraMode.Idle;
        return true;
    }

    public override void OnExit()
    {
        base.OnExit();
        // Unparent before hiding the rig, otherwise the camera would be deactivated with it.
        CachedTransform.parent = null;
        _camTarget.gameObject.SetActive(false);
        _camYPivot.gameObject.SetActive(false);
        _camTarget.position = ManagerSingleton<Hole>.Instance.CachedTransform.position;
        _camYPivot.position = ManagerSingleton<Hole>.Instance.CachedTransform.position;
    }

    public virtual void InitializeCameraPosition()
    {
        _camTarget.gameObject.SetActive(true);
        _camYPivot.gameObject.SetActive(true);

        // Order matters: the parenting must exist before the local positions and rotations below
        // mean anything.
        CachedTransform.parent = _camTarget;
        _camTarget.parent = _camYPivot;
        _camOffset = Offset;

        // A zoom-back tweens to the pose cached on the previous run, so it needs an earlier run
        // without zoom-back to have filled those caches.
        if (_usingZoomBackOnCameraInit)
        {
            ZoomBack(_cachedYPivotRotation, ZoomBackDurationOnCameraInit);
        }
        else
        {
            _camYPivot.position = Ball.Instance.CachedTransform.position;
            _camYPivot.LookAt(GetLookAtPoint());
            _camTarget.localRotation = Quaternion.Euler(Angle.x, Angle.y, Angle.z);
            _camTarget.localPosition = Vector3.zero;
            CachedTransform.localPosition = Offset;
            CachedTransform.localRotation = new Quaternion();

            // These cached poses are where both ZoomBack and Reset return to.
            _cachedTargetPosition = _camTarget.localPosition;
            _cachedTargetRotation = _camTarget.localRotation;
            _cachedYPivotPosition = _camYPivot.position;
            _cachedYPivotRotation = _camYPivot.rotation;
        }

        // The flag is one-shot and has to be enabled again before each use.
        _usingZoomBackOnCameraInit = false;
    }

    public void EnableZoomBackOnCameraInit()
    {
        _usingZoomBackOnCameraInit = true;
    }

    public override void LateExecute()
    {
        switch (_cameraMode)
        {
            case CameraMode.ZoomBack: 
                break;
            case CameraMode.WaitToStayLookAtBall: 
                UpdateWaitToStayLookAtBall(); 
                break;
            case CameraMode.StayLookingAtBall: 
                SmoothLookAtBall(kStayLookAtSpeed); 
                break;
        }
        base.LateExecute();

        // While set, the rig is rebuilt every frame so Offset and Angle can be tweaked live.
        if (DebugPosition)
        {
            InitializeCameraPosition();
        }
    }

    private void UpdateWaitToStayLookAtBall()
    {
        _stayLookAtTimer -= Time.deltaTime;
        if (_stayLookAtTimer <= 0)
        {
            SetCameraMode(CameraMode.StayLookingAtBall);
        }
    }

    public override void Reset()
    {
        // The cached pose is only restored when no zoom-back tween is still running, so a running
        // tween is not fought.
        if (_zoomBack.IsTweenCompleted())
        {
            _camYPivot.position = _cachedYPivotPosition;
            _camYPivot.rotation = _cachedYPivotRotation;
            _camTarget.localPosition = _cachedTargetPosition;
            _camTarget.localRotation = _cachedTargetRotation;
        }
        base.Reset();
    }

    public void ZoomBack()
    {
        Vector3 dir = TargetPosition - Ball.Instance.CachedTransform.position;
        // Keeps the yaw level so the pivot faces the target horizontally.
        dir.y = 0;
        ZoomBack(Quaternion.LookRotation(dir, Vector3.up), ZoomBackDuration);
        SetCameraMode(CameraMode.ZoomBack);
    }

    private void ZoomBack(Quaternion YPivotRotion, float duration)
    {
        // NewProp clears the properties left from the previous call before this tween's properties
        // are added.
        _zoomBack.CamYPrivotTweenParams.NewProp("position", _cachedYPivotPosition);
        _zoomBack.CamYPrivotTweenParams.Prop("rotation", YPivotRotion); 
        _zoomBack.CamYPrivotTweener = HOTween.To(_camYPivot, duration, _zoomBack.CamYPrivotTweenParams);

        _zoomBack.CamTargetTweenParams.NewProp("localPosition", _cachedTargetPosition);
        _zoomBack.CamTargetTweenParams.Prop("localRotation", _cachedTargetRotation);
        _zoomBack.CamTargetTweener = HOTween.To(_camTarget, duration, _zoomBack.CamTargetTweenParams);

        _zoomBack.CachedTransformTweenParams.NewProp("localPosition", Offset);
        _zoomBack.CachedTransformTweenParams.Prop("localRotation", Quaternion.identity);
        _zoomBack.CachedTransformTweener = HOTween.To(CachedTransform, duration, _zoomBack.CachedTransformTweenParams);
    }

    public void StayAndLookAtBall()
    {
        _stayLookAtTimer = kStayLookAtDelay;
        SetCameraMode(CameraMode.WaitToStayLookAtBall);
    }


    public virtual void SetCamera(float ratio)
    {
        Vector3 dir = TargetPosition - Ball.Instance.CachedTransform.position;
        dir.y = 0;

        // The pivot moves from the ball toward the target by a curve-scaled fraction of the
        // horizontal distance.
        _camYPivot.localPosition = Ball.Instance.CachedTransform.position + TargetDistanceCurve.Evaluate(ratio) * dir.magnitude * _camYPivot.forward;
        _camTarget.localPosition = Vector3.zero;

        float distBallHoleSqr = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).sqrMagnitude;
        float distHoleTargetSqr = (TargetPosition - ManagerSingleton<Hole>.Instance.CachedTransform.position).sqrMagnitude;
        // Goes toward 1 as the target gets close to the hole relative to the ball; e.g. ball–hole
        // 100 and hole–target 25 (squared) gives 0.75.
        float reduceRatio = 1f - Mathf.Clamp01(distHoleTargetSqr / distBallHoleSqr);


        Vector3 targetViewSpacePos = base.camera.WorldToViewportPoint(TargetPosition);

        // A target within ScreenEdgeWidth of a viewport edge pans the view, and faster the nearer
        // it is; e.g. x=0.15 with width 0.3 gives half of BasePanRotationAnglePerSecond.
        if (targetViewSpacePos.x < ScreenEdgeWidth)
        {
            _panRotationAnglePerSecond = BasePanRotationAnglePerSecond * (ScreenEdgeWidth - targetViewSpacePos.x) / ScreenEdgeWidth;
            _isRotating = true;
            _rotationDirection = -1;
            _touchPosition = UnityService<InputController>.Instance.PressPosition;
        }
        if (targetViewSpacePos.x > 1f - ScreenEdgeWidth)
        {
            _panRotationAnglePerSecond = BasePanRotationAnglePerSecond * (targetViewSpacePos.x - (1f - ScreenEdgeWidth)) / ScreenEdgeWidth;
            _isRotating = true;
            _rotationDirection = 1;
            _touchPosition = UnityService<InputController>.Instance.PressPosition;
        }
        // Panning stops on release, or once the drag has moved more than one pixel further in the
        // pan direction.
        if (!UnityService<InputController>.Instance.IsPressing || (UnityService<InputController>.Instance.PressPosition - _touchPosition).x * _rotationDirection > 1f)
        {
            _isRotating = false;
        }
        if (_isRotating)
        {
            _camYPivot.Rotate(Vector3.up, _rotationDirection * _panRotationAnglePerSecond * Time.deltaTime);
        }

        _camTarget.localRotation =
            Quaternion.Euler(Angle.x + CameraAngleCurve.Evaluate(reduceRatio) * MaxDeltaDegree,
                             Angle.y + _camTarget.localRotation.y,
                             Angle.z + _camTarget.localRotation.z);
        CachedTransform.localPosition =
            new Vector3(CachedTransform.localPosition.x,
                CachedTransform.localPosition.y,
                CameraDistanceRatio.Evaluate(ratio) * -(TargetPosition - Ball.Instance.CachedTransform.position).magnitude + _camOffset.z);
    }

    public virtual Vector3 GetLookAtPoint()
    {
        // On the tee, aims at the next marker of the short or long tee instead of the hole; with
        // no level info the short tee is used.
        if ((TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Tee)) && (ManagerSingleton<ShortTee>.Instance != null) && (ManagerSingleton<LongTee>.Instance != null))
        {
            Vector3 nextMarkerPosition = Vector3.zero;
            if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo == null)
            {
                nextMarkerPosition = ManagerSingleton<ShortTee>.Instance.NextMarker.transform.position;
            }
            else
            {
                nextMarkerPosition = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetTeePosition() == LevelInfo.StartPosition.ShortTee ? ManagerSingleton<ShortTee>.Instance.NextMarker.transform.position : ManagerSingleton<LongTee>.Instance.NextMarker.transform.position;
            }
            // Uses the pivot's own height so LookAt only turns the pivot around the vertical axis.
            return new Vector3(nextMarkerPosition.x, _camYPivot.position.y, nextMarkerPosition.z);
        }
        return new Vector3(ManagerSingleton<Hole>.Instance.CachedTransform.position.x, _camYPivot.position.y, ManagerSingleton<Hole>.Instance.CachedTransform.position.z);
    }

    protected void SetCameraMode(CameraMode mode)
    {
        _cameraMode = mode;
    }

    public override void SetFollowMode(Transform target, CameraFollowMode followMode)
    {
        _curForward = (TargetPosition - Ball.Instance.CachedTransform.position).normalized;
        _curRight = Vector3.Cross(Vector3.up, _curForward);

        // Any mode other than Offset starts with the rig cleared to the origin.
        if (followMode != CameraFollowMode.Offset)
        {
            _camYPivot.position = Vector3.zero;
            _camYPivot.rotation = Quaternion.identity;
            _camTarget.localPosition = Vector3.zero;
            _camTarget.localRotation = Quaternion.identity;
        }

        SetCameraMode(CameraMode.FollowBall);
        base.SetFollowMode(_camTarget, target, followMode);
    }

    protected class ZoomBackTween : CamTween
    {
        public TweenParms CamYPrivotTweenParams = new TweenParms();
        public TweenParms CamTargetTweenParams = new TweenParms();
        public TweenParms CachedTransformTweenParams = new TweenParms();

        public Tweener CamYPrivotTweener;
        public Tweener CamTargetTweener;
        public Tweener CachedTransformTweener;

        public ZoomBackTween()
        {
            SetCurEaseType(EaseType.EaseOutQuint);
            SetEaseTypeToAll(CurEasyType);
        }

        public void SetEaseTypeToAll(EaseType type)
        {
            CamYPrivotTweenParams.Ease(type);
            CamTargetTweenParams.Ease(type);
            CachedTransformTweenParams.Ease(type);
        }

        public bool IsTweenCompleted()
        {
            // A tween that was never started counts as complete.
            return (CamYPrivotTweener == null || CamYPrivotTweener.isComplete)
                && (CamTargetTweener == null || CamTargetTweener.isComplete)
                && (CachedTransformTweener == null || CachedTransformTweener.isComplete);
        }
    }
}
