/*
 * Moves a camera after a follow target in the mode that SetFollowMode picks. Snap follow puts the
 * attached target on the followed position every late update. Smooth follow damps it there with
 * SmoothDamp, stepping the damping time and look-at speed by the ball's movement state.
 * Snap-smooth snaps for one late update and then switches itself to smooth follow. Smooth follow
 * runs in FixedExecute while the ball is not in flight and in LateExecute while it flies, so it
 * runs once per step in either case. CanFollow gates both updates.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Define the base State for the follow cameras
/// which are following the ball
///
/// Lifetime like behaviour script
/// </summary>
public abstract class FollowCameraState : BaseCameraState
{
	/// <summary>
	/// Tuning values: SmoothDamp times per ball state, the step per update that moves the current
	/// time toward them, field-of-view targets and look-at speeds.
	/// </summary>
	[Serializable]
	public class SmoothFollowSettings
	{
		public float TimeFlight;
		public float TimeBounce = 0.1f;
		public float TimeRoll;
		public float DeltaTimeBounce = 1.0f;
		public float DeltaTimeRoll = 0.005f;

		public float ZoomOnStart = 80.0f;
		public float ZoomOnRoll = 80.0f;

		public float LookAtSpeedFlight;
		public float LookAtSpeedBounce;
		public float LookAtSpeedRoll;
		public float LookAtDeltaSpeed = 0.005f;
	}

	/// <summary>
	/// A mutable struct whose methods change the instance they are called on, so it must be used
	/// through the _smoothFollow field itself; a call on a copy, such as a local variable, leaves
	/// the camera's state unchanged.
	/// </summary>
	protected struct SmoothFollowParams
	{
		public Vector3 Position;
		public Vector3 Velocity;

		public float CurrentTime;
		public float CurrentLookAtSpeed;

		public bool Zoom;
		public Tweener ZoomTweener;

		public static SmoothFollowParams DefaultValue
		{
			get
			{
				// A new struct has no tweener, so this Reset kills nothing and only sets the zero
				// values.
				SmoothFollowParams tmp = new SmoothFollowParams();
				tmp.Reset();
				return tmp;
			}
		}

		public void Reset()
		{
			Position = Vector3.zero;
			Velocity = Vector3.zero;
			CurrentTime = 0.0f;
			CurrentLookAtSpeed = 0.0f;
			Zoom = false;
			ResetZoomTweener();
		}

		/// <summary>
		/// Stops a running zoom tween so it no longer changes the field of view; it leaves Zoom as
		/// it is, so a roll zoom already marked as started does not start again until Reset.
		/// </summary>
		public void ResetZoomTweener()
		{
			if ( ZoomTweener != null )
			{
				ZoomTweener.Kill();
				ZoomTweener = null;
			}
		}

		public void UpdateCurrentTime( float destinationTime, float deltaTime, float direction )
		{
			// The direction picks increase or decrease. The value moves at most deltaTime per call
			// and never passes destination. Unity's Mathf.Sign returns 1 for zero, so equal
			// settings count as increasing.
			if ( direction >= 0 )
			{
				IncreaseValue( ref CurrentTime, destinationTime, deltaTime );
			}
			else
			{
				DecreaseValue( ref CurrentTime, destinationTime, deltaTime );
			}
		}

		public void UpdateCurrentLookAtSpeed( float detinationSpeed, float deltaSpeed, float direction )
		{
			if ( direction >= 0 )
			{
				IncreaseValue( ref CurrentLookAtSpeed, detinationSpeed, deltaSpeed );
			}
			else
			{
				DecreaseValue( ref CurrentLookAtSpeed, detinationSpeed, deltaSpeed );
			}
		}

		/// <summary>
		/// Only acts when below the destination, so a value already past it in the other direction
		/// stays put. Example: current 0.08, destination 0.1, delta 0.05 gives 0.13, which is
		/// clamped to 0.1.
		/// </summary>
		public void IncreaseValue( ref float current, float destination, float delta )
		{
			if ( current < destination )
			{
				current += delta;
				current = Mathf.Min( current, destination );
			}
		}

		public void DecreaseValue( ref float current, float destination, float delta )
		{
			if ( current > destination )
			{
				current -= delta;
				current = Mathf.Max( destination, current );
			}
		}

		public Vector3 GetSmoothPosition( Vector3 startPos, Vector3 targetPos )
		{
			// CurrentTime is the smooth time. Velocity lives in the field and carries across
			// calls, so the motion stays continuous from one update to the next.
			Position = Vector3.SmoothDamp( startPos, targetPos, ref Velocity, CurrentTime );
			return Position;
		}
	}

	public AnimationCurve FollowZoomVsDistance;

	protected CameraFollowMode _followMode;
	protected Transform _followTarget; // Following this objects transform

	// If attached, this is our "parent"
	protected Transform _attachedTarget;
	protected Transform _lookAtTarget;
	/// <summary>
	/// Set by SetCameraToGroundOffset and passed as the offset to TerrainManager.GetAboveGroundPos.
	/// </summary>
	protected float _cameraToGroundOffset;

	public Vector3 FollowOffset = Vector3.zero;

	public float CameraToGroundDistanceMin = 1.0f;

	protected bool _followEnabled = true;
	/// <summary>
	/// Horizontal axes of the ball's movement, computed in GetSnapFollowOffset.
	/// </summary>
	protected Vector3 _curForward = Vector3.zero;
	protected Vector3 _curRight = Vector3.zero;
	protected SmoothFollowParams _smoothFollow = SmoothFollowParams.DefaultValue;

	protected SmoothFollowSettings _smoothFollowSettings = new SmoothFollowSettings();

	public CameraFollowMode FollowMode
	{
		get
		{ 
			return _followMode;
		}
	}			

	public bool IsSmoothFollow
	{
		get
		{
			return _followMode == CameraFollowMode.SmoothFollow;
		}
	}

	public bool IsSnapFollow
	{
		get
		{
			return _followMode == CameraFollowMode.SnapFollow;
		}
	}

	public Transform FollowTarget
	{
		get
		{ 
			return _followTarget;
		}
	}

	public Transform AttachedTarget
	{
		get
		{ 
			return _attachedTarget;
		}
	}

	public Transform LookAtTarget
	{
		get
		{ 
			return _lookAtTarget;
		}
	}

	#region implemented abstract members of BaseCameraState

	public override void Copy (BaseCameraState state)
	{
		base.Copy (state);

		// The state must be a FollowCameraState; with any other type the cast yields null and the
		// next line throws. The mode is copied directly, so no default restore, setup or parenting
		// happens here.
		FollowCameraState followState = state as FollowCameraState;

		_followMode = followState.FollowMode;
		_followTarget = followState.FollowTarget;
		_attachedTarget = followState.AttachedTarget;
		_lookAtTarget = followState.LookAtTarget;		
		_velocity = followState.Velocity;
	}

	public override bool OnEnter ()
	{
		// Clears the mode and targets without detaching, so the camera stays put until
		// SetFollowMode is called.
		ResetFollowMode();
		_smoothFollow.ResetZoomTweener();
		return true;
	}

	public override void OnExit ()
	{
		_camController.DefaultSetting.Restore( _camController.CachedCamera );
		// The tween is killed after the restore so that a running zoom cannot go on changing the
		// field of view afterwards.
		_smoothFollow.ResetZoomTweener();
	}

	public override void Reset ()
	{
		ResetFollowMode();
		_smoothFollow.ResetZoomTweener();
	}

	public override void FixedExecute ()
	{
		if(!CanFollow())
		{
			return;
		}
		// With following disabled, the camera only turns toward the ball at a fixed speed of 2.
		if( !_followEnabled )
		{
			SmoothLookAtBall(2.0f);
			return;
		}

		switch( _followMode )
		{
			case CameraFollowMode.SmoothFollow:
			{			
				if(Ball.Instance.MovementState!=BallMovementState.Flight)
				{
					UpdateSmoothFollow();
				}
			}
				break;
		}
	}

	public override void LateExecute ()
	{
		if(!CanFollow())
		{
			return;
		}
		if( !_followEnabled )
		{
			SmoothLookAtBall(2.0f);
			return;
		}

		switch( _followMode )
		{
			case CameraFollowMode.SmoothFollow:
			{				
				if(Ball.Instance.MovementState==BallMovementState.Flight)
				{
					UpdateSmoothFollow();
				}
			}
				break;
			case CameraFollowMode.SnapFollow:
			{
				UpdateSnapFollow();
			}
				break;
			case CameraFollowMode.SnapSmoothFollow:
			{
				UpdateSnapSmoothFollow();
			}
				break;
		}
	}

	#endregion

	private	bool CanFollow()
	{
		// Following needs all four conditions: the HUD fade is faded in, a target is set, a mode
		// is chosen and the ball is not in the hole.
		return ManagerSingleton<HUDController>.Instance.CameraFade.FadedIn && 
			_followTarget != null && _followMode != CameraFollowMode.None && 
			!Ball.Instance.IsInsideHole;
	}

	private void UpdateSmoothFollow()
	{
		// The default case falls into Flight, so any other ball state uses the flight values.
		// Flight sets its values at once; bounce and roll ramp toward theirs. Example with the
		// defaults: flight leaves time at 0, bounce adds 1.0 capped at 0.1, and roll then lowers
		// it by 0.005 per update, reaching TimeRoll 0 after 20 updates.
		switch( Ball.Instance.MovementState )
		{
			default:
			case BallMovementState.Flight:
			{
				_smoothFollow.CurrentTime = _smoothFollowSettings.TimeFlight;
				_smoothFollow.CurrentLookAtSpeed = _smoothFollowSettings.LookAtSpeedFlight;
			}
				break;

			case BallMovementState.Bounce:
			{
				_smoothFollow.UpdateCurrentTime( _smoothFollowSettings.TimeBounce, _smoothFollowSettings.DeltaTimeBounce, Mathf.Sign( _smoothFollowSettings.TimeBounce - _smoothFollowSettings.TimeFlight ) );
				_smoothFollow.CurrentLookAtSpeed = _smoothFollowSettings.LookAtSpeedBounce;
			}
				break;

			case BallMovementState.Roll:
			{
				// The Zoom flag makes the 1.5 second field-of-view tween start only once per roll.
				if ( !_smoothFollow.Zoom )
				{
					_smoothFollow.ZoomTweener = HOTween.To( 
						_camController.CachedCamera, 
						1.5f, 
						new TweenParms().Prop( "fieldOfView", _smoothFollowSettings.ZoomOnRoll ) );
					_smoothFollow.Zoom = true;
				}
					
				_smoothFollow.UpdateCurrentTime( _smoothFollowSettings.TimeRoll, _smoothFollowSettings.DeltaTimeRoll, Mathf.Sign( _smoothFollowSettings.TimeRoll - _smoothFollowSettings.TimeBounce ) );
				_smoothFollow.UpdateCurrentLookAtSpeed( _smoothFollowSettings.LookAtSpeedRoll, _smoothFollowSettings.LookAtDeltaSpeed, Mathf.Sign( _smoothFollowSettings.LookAtSpeedRoll - _smoothFollowSettings.LookAtSpeedBounce ) );
			}
				break;
		}

		// The goal is first lifted above the ground. It is then damped from where the attached
		// target is now.
		Vector3 aboveGroundPos = GetAboveGroundPos( _followTarget.position );
		_attachedTarget.position = _smoothFollow.GetSmoothPosition( _attachedTarget.position, aboveGroundPos );


		SmoothLookAtBall( _smoothFollow.CurrentLookAtSpeed );
	}

	private void UpdateSnapFollow()
	{
		_attachedTarget.position = GetAboveGroundPos( _followTarget.position );
		LookAtBall();
	}

	private void UpdateSnapSmoothFollow()
	{
		// The order matters: snap into place, switch the mode, then damp in the same frame.
		// Because the mode is now SmoothFollow, later late updates never reach this case again.
		UpdateSnapFollow();
		ChangeToSmoothFollow();
		UpdateSmoothFollow();
	}

	private Vector3 GetAboveGroundPos( Vector3 pos )
	{
		// The position can only be raised, never lowered. Example: pos y 5 with a terrain result
		// of y 3 keeps 5.
		Vector3 newPos = TerrainManager.Instance.GetAboveGroundPos( pos, _cameraToGroundOffset );
		if ( newPos.y > pos.y )
		{
			return newPos;
		}
		return pos;
	}

	// -----------------------------------------------------
	// PUBLIC
	// -----------------------------------------------------

	/*
		Do not attach the camera target
	*/

	public void SetPos( Vector3 position, Quaternion rotation )
	{
		// Clears the attached target and places the camera directly; the follow mode and parent
		// are left as they are.
		_attachedTarget = null;
		CachedTransform.position = position;
		CachedTransform.rotation = rotation;
	}

	/* 
		Defines how close the cameras can go to the ground, in order to allow minimal ground clipping
	*/
	public void SetCameraToGroundOffset()
	{
		// Takes away the camera's height above its target, so the target's offset plus that height
		// equals CameraToGroundDistanceMin. Example: a minimum of 1.0 and FollowOffset.y of 3.0
		// give -2.0.
		_cameraToGroundOffset = CameraToGroundDistanceMin - FollowOffset.y;
	}

	public void EnableFollow( bool enabled )
	{
		_followEnabled = enabled;
	}

	/// <summary>
	/// Sets the follow mode, in this case also the attached and look at target is the same
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="followMode">Follow mode.</param>
	public virtual void SetFollowMode( Transform target, CameraFollowMode followMode )
	{ 
		SetFollowMode( target, target, followMode );
	}

	/// <summary>
	/// Sets the follow mode.
	/// </summary>
	/// <param name="attachedTarget">Attached target is following the move transform of attachTarget</param>
	/// <param name="lookAtTarget">Look at target.</param>
	/// <param name="followMode">Follow mode.</param>
	public virtual void SetFollowMode( Transform attachedTarget, Transform lookAtTarget, CameraFollowMode followMode )
	{		
		// Nothing happens when the mode is unchanged, not even a change of targets. The follow
		// target is always the look-at target, while the attached target is what gets moved.
		if( _followMode != followMode )
		{
			// Restore default values
			_camController.DefaultSetting.Restore(_camController.CachedCamera);

			_followMode = followMode;
			_attachedTarget = attachedTarget;
			_lookAtTarget = lookAtTarget;
			_followTarget = lookAtTarget;
			_followEnabled = true;

			// Smooth follow needs no setup because the camera is not parented.
			switch( followMode )
			{
				case CameraFollowMode.SmoothFollow:
					break;
				
				case CameraFollowMode.SnapFollow:
					SetupSnapFollow();
					break;
				
				case CameraFollowMode.SnapSmoothFollow:
					SetupSnapSmoothFollow();
					break;
			}

			// CanFollow blocks every update while the ball is in the hole, so the camera is turned
			// toward the target once here.
			if ( Ball.Instance.IsInsideHole )
				CachedTransform.LookAt( lookAtTarget );
		}
	}

	private void SetupSnapFollow()
	{
		// The ground offset is set first because the snap updates that follow use it.
		SetCameraToGroundOffset();

		// Attach target, so the camera can be perfectly placed (removes the jitter)
		CachedTransform.AttachToParent( _attachedTarget, true );
		CachedTransform.localPosition = GetSnapFollowOffset( FollowOffset );
	}

	private void SetupSnapSmoothFollow()
	{
		SetupSnapFollow();
	}

	private void ChangeToSmoothFollow()
	{
		_followMode = CameraFollowMode.SmoothFollow;
		// Reset clears Zoom and kills the tween. Velocity is then seeded from the ball so that
		// SmoothDamp carries on with the ball's motion instead of starting from rest.
		_smoothFollow.Reset();
		_smoothFollow.Velocity = Ball.Instance.Velocity;
		_smoothFollow.CurrentTime = _smoothFollowSettings.TimeFlight;
		_camController.CachedCamera.fieldOfView = _smoothFollowSettings.ZoomOnStart;
	}

	private Vector3 GetSnapFollowOffset( Vector3 offset )
	{
		// FollowOffset is taken along the ball's horizontal heading: x to the right, z forward and
		// y up. Example: direction (0,-1,1) gives forward (0,0,1) and right (1,0,0), so an offset
		// of (0,3,-6) stays (0,3,-6).
		_curForward = new Vector3( Ball.Instance.MovementDirection.x, 0, Ball.Instance.MovementDirection.z );
		_curRight = Vector3.Cross( Vector3.up, _curForward );

		return _curRight * FollowOffset.x + _curForward * FollowOffset.z + Vector3.up * FollowOffset.y;
	}

	/// <summary>
	/// Removes all follow targets. In some cameras, also the parent reference remains.
	/// </summary>
	public void ResetFollowMode( bool detatched = false )
	{
		// _followTarget is kept, but CanFollow still fails because the mode is None.
		_followMode = CameraFollowMode.None;
		_attachedTarget = null;
		_lookAtTarget = null;
				
		if ( detatched )
			CachedTransform.parent = null;
	}
}
