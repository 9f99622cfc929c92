/*
 * Camera state for fixed cameras near the hole that turns to the ball on every late update. A
 * camera is a candidate only when this shot's distance to the hole is strictly between the minimum
 * and maximum, and the camera is within CamToHoleDistanceMax of the hole on the horizontal plane.
 */
using UnityEngine;

public class HoleCameraState : FixedCameraState<HoleCamera>
{	
	public float BallToHoleDistanceMin = 2.0f;
	public float BallToHoleDistanceMax = 10.0f;
	public float CamToHoleDistanceMax = 2.0f;
	public float VisionClearAngleMin = 90.0f;	
	
	public override void LateExecute ()
	{
		LookAtBall();
	}

	#region implemented abstract members of FixedCameraState

	protected override bool CanBeCandidate (Transform camTransform)
	{
		// Distance ball - hole
		if( ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot > BallToHoleDistanceMin && ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot < BallToHoleDistanceMax )
		{
			// Distance hole camera - hole
			Vector3 camCheckPos = new Vector3( camTransform.position.x, 0, camTransform.position.z );
			Vector3 takePosition = new Vector3( ManagerSingleton<Hole>.Instance.CachedTransform.position.x, 0, ManagerSingleton<Hole>.Instance.CachedTransform.position.z );
			float dist = (takePosition-camCheckPos).magnitude;

			if( dist < CamToHoleDistanceMax )
			{
				return true;
			}
		}

		return false;
	}

	protected override bool IsVisionClear (Transform camTransform)
	{
		// The second direction uses the golfer's position. Example: a camera beyond the hole
		// facing back gives about 180 degrees and passes the 90 degree default, while a camera
		// beside the golfer gives about 0.
		Vector3 camToHole = (ManagerSingleton<Hole>.Instance.CachedTransform.position-camTransform.position).normalized;
		Vector3 ballToHole = (ManagerSingleton<Hole>.Instance.CachedTransform.position-ManagerSingleton<Golfer>.Instance.CachedTransform.position).normalized;
		
		float angle =  Vector3.Angle(camToHole, ballToHole);

		// check if is the right angle to view the scene from the camera
		return angle>VisionClearAngleMin;
	}

	#endregion
}
