/*
 * Turns a drag gesture into a shot direction and tracks the force ratio for the next shot.
 * StartPulling records where the ball sits on screen and in UI space. CalculateForwardFromPulling
 * then measures each gesture point against that UI point, moves the vertical offset into depth,
 * applies the overridable smoothing and rotates the result by the putting or drive camera's
 * rotation. Awake must run first, because it caches the managers and sizes the margin bands from
 * the screen. SavePrevDesiredData and RestoreToPrevDesiredData snapshot and roll back force ratio,
 * force and forward together.
 */
using UnityEngine;

public class BaseShotManager : MonoBehaviour {

	[HideInInspector]
	public FixedSizedQueue AimTargetQueue = new FixedSizedQueue(30);
	[HideInInspector]
	public FixedSizedQueue AimForceQueue = new FixedSizedQueue(30);
	protected Vector3 _ballStartScreenPosition = Vector3.zero;
	protected Vector3 _ballStartUIPosition = Vector3.zero;
	protected float _desiredForceRatio = 1.0f;
	protected const float kMinDesiredForceRatio = 0.01f;
	protected const float kMaxDesiredForceRatio = 1.0f;
	protected Vector2 _marginInPixel = Vector2.zero;
	/// <summary>
	/// Fractions of screen width and height; on a 1920x1080 screen Awake turns them into margins of
	/// 384 x 108 pixels.
	/// </summary>
	protected readonly Vector2 kMarginInRatio = new Vector2(0.2f, 0.1f);

	protected float _prevDesiredForceRatio = 1.0f;
	protected Vector3 _prevDesiredForward = Vector3.zero;
	public float DesiredForceRatio
	{
		get { return _desiredForceRatio; }
		set { _desiredForceRatio = value; }
	}
	public float DesiredForce
	{
		get { return _desiredForce; }
		set { _desiredForce = value; }
	}
	public Vector3 DesiredForward = Vector3.zero;
	public Vector3 PrevDesiredForward
	{
		get { return _prevDesiredForward; }
	}
	
	protected float _desiredForce;
	protected float _prevDesiredForce;
	
	public Vector2 MarginInPixel
	{
		get { return _marginInPixel; }
	}
	public Vector3 BallStartScreenPosition
	{
		get { return _ballStartScreenPosition;}
	}
	protected DriveCameraState _driveCameraState;
	protected PuttingCameraState _puttingCameraState;
	protected SimulationManager _simulationManager;
	protected HUDController _hudController;
	
	void Awake()
	{
		// Computed once, so a later change of Screen size leaves the margins as they were.
		_marginInPixel = new Vector2(kMarginInRatio.x * Screen.width, kMarginInRatio.y * Screen.height);
		_driveCameraState = ManagerSingleton<CameraController>.Instance.DriveCamera;
		_puttingCameraState = ManagerSingleton<CameraController>.Instance.PuttingCamera;
		_simulationManager = ManagerSingleton<SimulationManager>.Instance;
		_hudController = ManagerSingleton<HUDController>.Instance;
	}
	public virtual void Init()
	{
		ResetForNextShot();
	}
	
	public virtual void ResetForNextShot()
	{
		ManagerSingleton<HUDController>.Instance.DeactivateShotMarkerCursor();
		if (ManagerSingleton<SimulationManager>.Instance.IsPutting())
        { 
            ManagerSingleton<CameraController>.Instance.PuttingCamera.InitializeCameraPosition();
        }
		else 
        {
			ManagerSingleton<CameraController>.Instance.DriveCamera.InitializeCameraPosition();
        }
	}
	public virtual void PrepareForNextShot()
	{
		ManagerSingleton<CameraController>.Instance.Reset();
		ManagerSingleton<SimulationManager>.Instance.DeactivateAllAimingGuides();
	}
	
	public void StartPulling()
	{
		ManagerSingleton<HUDController>.Instance.SetShotMarkerCursorForPulling();
		CalculateBallStartUIPosition();
		_ballStartScreenPosition = ManagerSingleton<CameraController>.Instance.camera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
	}
	
	protected virtual void ApplySmoothing()
	{
		// Shrinks the sideways part as depth grows: x 0.4 with z 0.5 becomes 0.2, and z above 1
		// flips the sign of x.
		DesiredForward.x *= (1.0f - DesiredForward.z);
	}
	
	public void CalculateForwardFromPulling(Gesture gesture)
	{
		Quaternion currentCamRotation;
		if (_simulationManager.IsPutting())
		{
			currentCamRotation = _puttingCameraState.CurrentCamRotation;
		}
		else
		{
			currentCamRotation = _driveCameraState.CurrentCamRotation;
		}
		Vector3 desiredPosition = _hudController.CameraUI.ScreenToWorldPoint(gesture.Position);
		// Ball minus finger, so the vector points from the touch back toward the ball and the shot
		// goes opposite the drag.
		DesiredForward = _ballStartUIPosition - desiredPosition;
		// The UI plane's vertical offset becomes world depth, and height is dropped so the aim
		// stays flat.
		DesiredForward.z = DesiredForward.y;
		DesiredForward.y = 0;
		ApplySmoothing();
		// Rotating about the origin by the active camera's rotation makes the aim relative to
		// where that camera looks.
		DesiredForward = MathUtils.RotateAroundPoint(currentCamRotation, DesiredForward, Vector3.zero);
	}
	
    void CalculateBallStartUIPosition()
    {
		// Projects the ball through the game camera to screen pixels, then back out through the UI
		// camera, so it shares a space with gesture points.
		_ballStartUIPosition = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
		_ballStartUIPosition = _hudController.CameraUI.ScreenToWorldPoint(_ballStartUIPosition);
		// Zeroed so the subtraction in CalculateForwardFromPulling compares positions on the UI
		// plane only.
		_ballStartUIPosition.z = 0;
	}
	
	public bool IsWithinLeftMargin(Vector2 screenPos)
	{
		return(screenPos.x < _marginInPixel.x);
	}
	
	public bool IsWithinRightMargin(Vector2 screenPos)
	{
		return(screenPos.x > Screen.width - _marginInPixel.x);
	}
	
	public bool IsWithinBottomMargin(Vector2 screenPos)
	{
		return(screenPos.y < _marginInPixel.y);
	}
	
	public bool IsWithinStartMargin(Vector2 screenPos)
	{
		// True when the touch is above a line one margin below the ball, e.g. ball at y 300 with
		// margin 108 gives true above 192.
		return(screenPos.y > _ballStartScreenPosition.y - _marginInPixel.y);
	}
	
	/// <summary>
	/// Callers may raise the floor above 0.01; the ceiling is always 1.
	/// </summary>
	public void ClampDesiredForceRatio(float minDesiredForceRatio = kMinDesiredForceRatio)
	{
		_desiredForceRatio = Mathf.Clamp(_desiredForceRatio, minDesiredForceRatio, kMaxDesiredForceRatio);
	}
	
	public bool HasReachedMinDesiredForceRatio()
	{
		return(_desiredForceRatio <= kMinDesiredForceRatio);
	}
	
	public bool HasReachedMaxDesiredForceRatio()
	{
		return(_desiredForceRatio >= kMaxDesiredForceRatio);
	}
	
	/// <summary>
	/// Pairs with RestoreToPrevDesiredData; all three values are saved and restored as one set.
	/// </summary>
	public virtual void SavePrevDesiredData()
	{
		_prevDesiredForceRatio = DesiredForceRatio;
		_prevDesiredForce = DesiredForce;
		_prevDesiredForward = DesiredForward;
	}
	
	public virtual void RestoreToPrevDesiredData()
	{
		DesiredForceRatio = _prevDesiredForceRatio;
		DesiredForce = _prevDesiredForce;
		DesiredForward = _prevDesiredForward;
	}
}
