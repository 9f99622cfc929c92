/*
 * Putting view built on the drive camera state. On entry it takes the current follow camera's mode
 * and targets and turns on the target and pivot objects. SetupCamera sets height, depth and zoom
 * from curves of distance. The pivot is aimed at the putting target or turned about the vertical
 * axis.
 */
using UnityEngine;

public class PuttingCameraState : DriveCameraState
{
	public AnimationCurve HeightVsDistance;
	public AnimationCurve DeepVsDistance;
	public AnimationCurve ZoomVsDistance;

	public float LookAtDistance = 80.0f;

	protected Vector3 _initialPos = Vector3.zero;

	protected override Vector3 TargetPosition
	{
		get
		{
			return ManagerSingleton<PuttingTarget>.Instance.GetPosition();
		}
	}

	#region implemented abstract members of BaseCameraState

	public override bool OnEnter ()
	{
		if(!_camController.IsNoneState)
		{
			FollowCameraState followCam = _camController.CurFollowCamera;
			if(followCam!=null)
			{
				Copy(followCam);
			}
		}
		_camTarget.gameObject.SetActive(true);
		_camYPivot.gameObject.SetActive(true);

		DebugPosition = false;

		_camController.DefaultSetting.Restore(_camController.CachedCamera);

		_initialPos = CachedTransform.localPosition;

		return true;
	}

	public void SetupCamera( float distance )
	{
		float yValue = HeightVsDistance.Evaluate(distance);
		float zValue = DeepVsDistance.Evaluate( distance );

		CachedTransform.localPosition = new Vector3 (CachedTransform.localPosition.x,yValue, zValue);
		_camController.CachedCamera.fieldOfView = ZoomVsDistance.Evaluate(distance);
	}

	#endregion

	// YPivot always looks at the target point
	public void LookAtTargetDirection()
	{
		// Using the ball's height keeps the aim horizontal. The pivot looks at a point
		// LookAtDistance units from the ball in that direction.
		Vector3 lookAt = new Vector3( TargetPosition.x, Ball.Instance.CachedTransform.position.y, TargetPosition.z );
		Vector3 dir = ( lookAt - Ball.Instance.CachedTransform.position ).normalized;
		_camYPivot.LookAt( Ball.Instance.CachedTransform.position + dir * LookAtDistance );
	}

	// Rotates the pivot
	public void Rotate( float angle )
	{
		_camYPivot.RotateAround( _camYPivot.transform.position, Vector3.up, angle );
	}

	public override void SetFollowMode (Transform target, CameraFollowMode followMode)
	{
		// Avoid changing follow mode if too close to target
		if (ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot <= 2.0f)
			return;
		
		base.SetFollowMode (target, followMode);
	}
}
