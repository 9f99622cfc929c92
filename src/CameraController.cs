using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game camera and its views. Each view is a camera state component under this object
/// (fly-through, drive, putting, golfer, ball, hole, pan), told apart by its State field; one is
/// current at a time and gets the frame updates. A view that cannot be entered leaves none current.
/// </summary>
public class CameraController : ManagerSingleton<CameraController>
{
    /// <summary>
    /// Share of the screen kept free at each edge by GetOnScreenWorldPos.
    /// </summary>
    private const float kOnScreenMargin = 0.1f;

    #region Attributes
    private Camera _cachedCamera;
    private Transform _cachedTransform;
    private CameraSetting _defaultSetting = new CameraSetting();
    private Dictionary<CameraState, BaseCameraState> _states = new Dictionary<CameraState, BaseCameraState>();
    private BaseCameraState _curCamera;
    private bool _flyThroughPlayed;
    #endregion Attributes

    #region Properties
    public Camera CachedCamera
    {
        get
        {
            if (_cachedCamera == null)
            {
                _cachedCamera = GetComponentInChildren<Camera>();
            }
            return _cachedCamera;
        }
    }

    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    /// <summary>
    /// The camera settings the views go back to.
    /// </summary>
    public CameraSetting DefaultSetting
    {
        get { return _defaultSetting; }
    }

    public DriveCameraState DriveCamera
    {
        get { return GetState(CameraState.Drive) as DriveCameraState; }
    }

    public PuttingCameraState PuttingCamera
    {
        get { return GetState(CameraState.Putting) as PuttingCameraState; }
    }

    /// <summary>
    /// The current view, null when none is.
    /// </summary>
    public BaseCameraState CurCamera
    {
        get { return _curCamera; }
    }

    public FollowCameraState CurFollowCamera
    {
        get { return _curCamera as FollowCameraState; }
    }

    public bool IsNoneState
    {
        get { return _curCamera == null; }
    }

    public bool IsFlyThroughView
    {
        get { return _curCamera != null && _curCamera.State == CameraState.FlyThrough; }
    }
    #endregion Properties

    #region MonoBehaviour
    protected override void Awake()
    {
        base.Awake();
        foreach (BaseCameraState state in GetComponentsInChildren<BaseCameraState>())
        {
            _states[state.State] = state;
            state.Init(this);
        }
        if (CachedCamera != null)
        {
            _defaultSetting.Save(CachedCamera);
        }
    }

    private void Update()
    {
        if (_curCamera != null)
        {
            _curCamera.Execute();
        }
    }

    private void FixedUpdate()
    {
        if (_curCamera != null)
        {
            _curCamera.FixedExecute();
        }
    }

    private void LateUpdate()
    {
        if (_curCamera != null)
        {
            _curCamera.LateExecute();
        }
    }
    #endregion MonoBehaviour

    #region Views
    /// <summary>
    /// The camera of the shot being aimed: putting on the green, drive elsewhere.
    /// </summary>
    public void AimingView()
    {
        ChangeState(ManagerSingleton<SimulationManager>.Instance.IsPutting() ? CameraState.Putting : CameraState.Drive);
    }

    /// <summary>
    /// Once the ball is hit, the aiming camera follows it.
    /// </summary>
    public void ShottingView()
    {
        if (CurFollowCamera == null)
        {
            AimingView();
        }
        if (CurFollowCamera != null)
        {
            CurFollowCamera.SetFollowMode(Ball.Instance.CachedTransform, CameraFollowMode.SmoothFollow);
        }
    }

    /// <summary>
    /// Flies the camera over the hole, once until Reset; onDone is called when it ends. Without a
    /// fly-through path no view is entered.
    /// </summary>
    public void FlyThroughView(FlyThroughCamera.OnFlyThroughDoneHandler onDone)
    {
        if (_flyThroughPlayed)
        {
            return;
        }
        _flyThroughPlayed = true;
        FlyThroughCameraState flyThrough = GetState(CameraState.FlyThrough) as FlyThroughCameraState;
        if (flyThrough != null)
        {
            flyThrough.Setup(onDone);
        }
        ChangeState(CameraState.FlyThrough);
    }

    /// <summary>
    /// Looks at the ball where it stopped; onDone is called at the end, at once if the view cannot
    /// be entered.
    /// </summary>
    public void BallView(BallCameraState.OnCompletedHandler onDone)
    {
        BallCameraState ballCamera = GetState(CameraState.Ball) as BallCameraState;
        if (ballCamera != null)
        {
            ballCamera.Setup(onDone);
        }
        ChangeState(CameraState.Ball);
        if (_curCamera == null && onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// Looks at the golfer from cameraTransform.
    /// </summary>
    public void GolferView(Transform cameraTransform)
    {
        GolferCameraState golferCamera = GetState(CameraState.Golfer) as GolferCameraState;
        if (golferCamera != null)
        {
            golferCamera.Setup(cameraTransform);
        }
        ChangeState(CameraState.Golfer);
    }

    /// <summary>
    /// Resets every view for the next shot and makes the aiming view current. The view that was
    /// current is dropped without its exit, which would take the camera off the rig the aiming
    /// camera has just been placed on.
    /// </summary>
    public void Reset()
    {
        foreach (BaseCameraState state in _states.Values)
        {
            state.Reset();
        }
        _flyThroughPlayed = false;
        _curCamera = null;
        AimingView();
    }
    #endregion Views

    #region Methods
    public Vector3 GetEulerAngles()
    {
        return CachedCamera.transform.eulerAngles;
    }

    public Vector3 GetForward()
    {
        return CachedCamera.transform.forward;
    }

    /// <summary>
    /// The point at the same depth, moved in from the screen edges so that it stays in view.
    /// </summary>
    public Vector3 GetOnScreenWorldPos(Vector3 worldPos)
    {
        Vector3 viewportPos = CachedCamera.WorldToViewportPoint(worldPos);
        Vector3 clamped = new Vector3(Mathf.Clamp(viewportPos.x, kOnScreenMargin, 1f - kOnScreenMargin), Mathf.Clamp(viewportPos.y, kOnScreenMargin, 1f - kOnScreenMargin), viewportPos.z);
        if (clamped == viewportPos || viewportPos.z <= 0f)
        {
            return worldPos;
        }
        return CachedCamera.ViewportToWorldPoint(clamped);
    }

    private BaseCameraState GetState(CameraState state)
    {
        BaseCameraState cameraState;
        _states.TryGetValue(state, out cameraState);
        return cameraState;
    }

    private void ChangeState(CameraState state)
    {
        if (_curCamera != null)
        {
            _curCamera.OnExit();
        }
        _curCamera = GetState(state);
        if (_curCamera != null && !_curCamera.OnEnter())
        {
            _curCamera = null;
        }
    }
    #endregion Methods
}
