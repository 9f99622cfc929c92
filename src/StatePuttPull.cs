/*
 * Turns a drag below the ball into a putt. The vertical distance below the ball's starting screen
 * position sets the force, and horizontal movement, or holding in a side margin, rotates the aim
 * and the putting camera. Dragging back up to the ball's height cancels into
 * StatePuttWaitForCancel. Releasing after less than 0.5 s returns to waiting for input. A longer
 * release starts the shot and passes its parameters to ReplayManager for recording.
 */
using System;
using UnityEngine;

public class StatePuttPull : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
	public AnimationCurve PrecisionVsDistance;				///< How many degree can player pan camera based on putt distance

	public float PanAngle = 1f;											///< First multiplier
	public float MaxPanAngle = 1.4f;
	public float MinTargetDistance= .1f;
	/// <summary>
	/// The reachable putt distance is twice the current distance to the hole, before clamping.
	/// </summary>
	public float MaxTargetDistanceRatio = 2.0f;

	private const float kPuttingCameraRatioScale = .1f;
	private Vector2 _lastPressPosition = Vector2.zero;
	private float _availableYRatio;
	private float _availableYInPixel;
	private Vector3 _ballToHole = Vector3.zero; ///< Direction from ball to hole
	private float _maxDistance;
	private float _minForceRatio;
	private float _previousAngle;

	// IState implementation
	public override void In()
	{
		FingerGestures.OnGestureEvent += OnGesture;

		SM.ControlledObject.StartPulling();
		_lastPressPosition = SM.ControlledObject.BallStartScreenPosition;

		// For example, a hole 3 units away gives 6, which is then clamped between
		// MinTargetDistance and the current club's length.
		_maxDistance = ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot * MaxTargetDistanceRatio;
		_maxDistance = Mathf.Clamp(_maxDistance, MinTargetDistance, ClubSet.Instance.CurrentClubLength);

		// Lowest allowed force ratio, so that the shortest putt still covers MinTargetDistance.
		// For example, 0.1 / 6 ≈ 0.017.
		_minForceRatio = MinTargetDistance / _maxDistance;

		// The fraction of the ball's screen height that lies above the bottom margin. For example,
		// a ball at y = 500 with a 50 px margin gives 0.9. The force ratio then reaches 1 when the
		// finger is at the margin.
		_availableYRatio = 1.0f - SM.ControlledObject.MarginInPixel.y / SM.ControlledObject.BallStartScreenPosition.y;
		_availableYInPixel = SM.ControlledObject.BallStartScreenPosition.y;

		_ballToHole = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).normalized;

		// Show putting target to let player see direction
		ManagerSingleton<PuttingTarget>.Instance.Activate();
		ManagerSingleton<PuttingTarget>.Instance.SetPosition(Ball.Instance.CachedTransform.position + _ballToHole * kPuttingCameraRatioScale);
		ManagerSingleton<CameraController>.Instance.PuttingCamera.LookAtTargetDirection();

		FtueManager.Instance.OnPuttPull();
		PhysicsDebug.ResetPhysicsInfo();
	}

	public void OnGesture(Gesture gesture)
	{
		// If the handler still fires after the state has changed, it unsubscribes itself and
		// ignores the gesture.
		if (SM.CurrentState != this)
		{
			FingerGestures.OnGestureEvent -= OnGesture;
			return; // In case Unity does not unload old gestures
		}

		if (gesture.State == GestureRecognitionState.Ended)
		{
			OnRelease(gesture);
		}
		else if (IsPressPositionChanged(gesture) ||
				 SM.ControlledObject.IsWithinLeftMargin(gesture.Position) ||
				 SM.ControlledObject.IsWithinRightMargin(gesture.Position))
		{
			// Screen y increases upward, so a finger at or above the ball's starting height
			// cancels the pull instead of aiming.
			if (gesture.Position.y >= SM.ControlledObject.BallStartScreenPosition.y)
			{
				OnCancel(gesture);
			}
			else
			{
				OnPress(gesture);
			}
		}

		Debug.DrawRay(Ball.Instance.CachedTransform.position, SM.ControlledObject.DesiredForward, Color.green);

		// Stored after each gesture because the next OnPress uses it for the horizontal pan delta.
		_lastPressPosition = gesture.Position;
	}


	public override void Out()
	{
		FingerGestures.OnGestureEvent -= OnGesture;
		ManagerSingleton<FlagFeedback>.Instance.Close();
		ManagerSingleton<HUDController>.Instance.DeactivateShotMarkerCursor();
	}

	// Implementation
	private void OnRelease(Gesture gesture)
	{
		// A release less than 0.5 s after the press is treated as an aborted pull, not as a shot.
		if (gesture.ElapsedTime < 0.5f)
		{
			SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForInput);
		}
		else
		{
			SM.ChangeState(PuttingStateMachine.States.StatePuttShooting);

			ManagerSingleton<ReplayManager>.Instance.SetShotParameters(SM.ControlledObject.DesiredForceRatio,
			                                                           SM.ControlledObject.DesiredForward,
			                                                           ManagerSingleton<PuttingTarget>.Instance.GetPosition());
		}

		ManagerSingleton<SimulationManager>.Instance.DeactivatePuttingGuides();
		ManagerSingleton<Hole>.Instance.ShowBeam(false);
	}

	private void OnCancel(Gesture gesture)
	{
		SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForCancel);
	}

	private void OnPress(Gesture gesture)
	{
		ManagerSingleton<HUDController>.Instance.UpdateShotMarkerCursorAndArrowForPutting(gesture, SM.ControlledObject.BallStartScreenPosition.x);

		// Adjust power
		SM.ControlledObject.DesiredForceRatio = (1.0f - gesture.Position.y / _availableYInPixel) / _availableYRatio;
		SM.ControlledObject.ClampDesiredForceRatio(_minForceRatio);

		float putterDistance = _maxDistance * SM.ControlledObject.DesiredForceRatio;

		// The direction comes from the current target, which each press moves. This means pan
		// rotations build up over successive presses.
		Vector3 direction = ManagerSingleton<PuttingTarget>.Instance.GetPosition() - Ball.Instance.CachedTransform.position;
		direction.Normalize();

		Vector3 desiredForward = direction * putterDistance;


		float panDirection = gesture.Position.x - _lastPressPosition.x;

		// A finger held inside a side margin keeps panning in that direction even when it does not
		// move.
		if (SM.ControlledObject.IsWithinLeftMargin(gesture.Position))
		{
			panDirection = -1.0f;
		}
		else if (SM.ControlledObject.IsWithinRightMargin(gesture.Position))
		{
			panDirection = 1.0f;
		}

		if (panDirection != 0)
		{
			// The curve maps putt distance to an angle factor. Factors above 0.5 are reduced by
			// 10%. For example, 0.8 gives 1 × 0.8 × 0.9 = 0.72, capped at MaxPanAngle.
			float adjustedPrecision =  PrecisionVsDistance.Evaluate(putterDistance);
			float distanceAttentuation = 1.0f;

			if (adjustedPrecision > 0.5f)
			{
				distanceAttentuation = 0.9f;
			}

			float panAngle = PanAngle * adjustedPrecision * distanceAttentuation;
			panAngle = Mathf.Min(panAngle, MaxPanAngle);

			// The camera and aim turn against the sign of the drag direction.
			panAngle *= -Mathf.Sign(panDirection);

			// When the pan direction reverses, that one step produces no rotation. The stored
			// angle then becomes 0, so the next step in the new direction rotates normally.
			if (_previousAngle != 0 && panAngle != 0 && _previousAngle * panAngle < 0)
			{
				panAngle = 0.0f;
			}


			desiredForward = desiredForward.RotateAroundAxis(Vector3.up, panAngle);

			ManagerSingleton<CameraController>.Instance.PuttingCamera.Rotate(panAngle);

			_previousAngle = panAngle;
		}

		SM.ControlledObject.DesiredForward = desiredForward;
		SM.ControlledObject.DesiredForce = ClubSet.Instance.CurrentClub.GetNoSpinSpeed(putterDistance);

		Vector3 targetPosition = Ball.Instance.CachedTransform.position + SM.ControlledObject.DesiredForward;
		ManagerSingleton<PuttingTarget>.Instance.SetPosition(targetPosition);
		ManagerSingleton<GridTarget>.Instance.SetDirty(true);

		ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.PuttIn, Golfer.AnimSubState.PuttInAim, SM.ControlledObject.DesiredForceRatio, SM.ControlledObject.DesiredForward);
	}


	bool IsPressPositionChanged(Gesture gesture)
	{
		return _lastPressPosition != gesture.Position;
	}
}
