/*
 * Tracks the ball with the selected pan camera. After the terrain reports a collision, it zooms
 * from StartFOV to EndFOV over ZoomInDuration seconds of real time. The handler is subscribed only
 * between OnEnter and OnExit.
 */
using UnityEngine;

public class PanCameraState : FixedCameraState<PanCamera>
{
	public float DistanceRange = 40.0f;
	public float ZoomInDuration = 1.0f;

	bool _startZoomIn;
	float _startFOV;
	float _fovTime;

	#region implemented abstract members of BaseCameraState
	public override bool OnEnter ()
	{
		if ( !base.OnEnter() )
		{
			return false;
		}

		_camController.CachedCamera.fieldOfView = _selectedCam.StartFOV;
		_startFOV = _selectedCam.StartFOV;
		_fovTime = 0;
		_startZoomIn = false;

		TerrainManager.Instance.OnCollisionEnter += OnBallCollisionEnter;

		return true;
	}

	public override void LateExecute ()
	{
		CachedTransform.LookAt(Ball.Instance.CachedTransform);

		if (_startZoomIn && _fovTime <= 1.0f)
		{
			_fovTime += UnityService<RealTime>.Instance.DeltaTime / ZoomInDuration;
			// Progress goes through SmoothStep twice for a softer ease. Example: the last step may
			// push _fovTime to 1.02, which is clamped and gives EndFOV.
			_camController.CachedCamera.fieldOfView = Mathf.Lerp(_startFOV, _selectedCam.EndFOV, Mathf.SmoothStep(0, 1, Mathf.SmoothStep(0, 1, _fovTime)));
		}
	}

	public override void OnExit ()
	{
		base.OnExit ();

		TerrainManager.Instance.OnCollisionEnter -= OnBallCollisionEnter;
	}

	private void OnBallCollisionEnter( RaycastHit hit )
	{
		_startZoomIn = true;
	}

	#endregion

	#region implemented abstract members of FixedCameraState

	protected override bool CanBeCandidate (Transform camTransform)
	{
		return true;
	}
	
	protected override bool IsVisionClear (Transform camTransform)
	{
		return true;
	}

	#endregion
}
