/*
 * Places a camera by the golfer when entered. With no transform from Setup, it computes a position
 * from Offset along the golfer-to-ball direction, faces the golfer and then turns by Angle.
 * Otherwise it parents itself to the Setup transform. On exit it detaches.
 */
using UnityEngine;

public class GolferCameraState : BaseCameraState
{
	private Transform _cameraTransform;

	public Vector3 Offset = Vector3.zero;
	public Vector3 Angle = Vector3.zero;

	#region implemented abstract members of BaseCameraState

	public void Setup(Transform transform)
	{
		_cameraTransform = transform;
	}
	
	public override bool OnEnter ()
	{
		if(_cameraTransform==null)
		{
			Vector3 golferPos = ManagerSingleton<Golfer>.Instance.CachedTransform.position;
			Vector3 facing = (Ball.Instance.CachedTransform.position-golferPos).normalized;
			Vector3 aside = Vector3.Cross(Vector3.up,facing).normalized;
			
			CachedTransform.position = golferPos + -aside*Offset.x + Vector3.up*Offset.y + facing*Offset.z;		
			CachedTransform.forward = -facing;
			CachedTransform.LookAt(ManagerSingleton<Golfer>.Instance.CachedTransform);
			CachedTransform.Rotate(Angle);
		}
		else
		{	
			CachedTransform.AttachToParent( _cameraTransform, true );
		}
		return true;
	}

	public override void OnExit ()
	{
		CachedTransform.parent = null;
	}

	#endregion

}
