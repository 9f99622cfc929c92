/*
 * Handles the aiming step of a putt through BallAimCtrl. In opens the aim control and subscribes
 * to its hit and miss events, and Out closes it and unsubscribes. A hit scales the planned force
 * by the tap power and launches the shot. A miss returns to waiting for input, and the next entry
 * then shows tap feedback.
 */
using UnityEngine;

public class StatePuttAim : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
	/// <summary>
	/// Counts misses since the last entry. In only checks whether it is above zero and then resets
	/// it.
	/// </summary>
	private int _missCount = 0;

	// IState implementation
	public override void Init()
	{
	}

	public override void In()
	{
		// Show UI
		ManagerSingleton<BallAimCtrl>.Instance.Open();
		ManagerSingleton<BallAimCtrl>.Instance.SetRotateBall(false);

		if (_missCount > 0)
		{
			_missCount = 0;
			ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(true);
		}
		else
		{
			ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(false);
		}

		// Event subscribing
		ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent += OnAimHit;
		// These handlers are removed in Out. Without that, repeated entries would register them
		// again and each event would trigger more than one state change.
		ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent += OnAimMiss;
	}

	public override void Execute()
	{
	}

	public override void FixedExecute()
	{
	}

	public override void LateExecute()
	{
	}

	public override void Out()
	{
		// Hide UI
		ManagerSingleton<BallAimCtrl>.Instance.Close();
		ManagerSingleton<BallAimCtrl>.Instance.SetRotateBall(true);

		// Event unsubscribing
		ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent -= OnAimHit;
		ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent -= OnAimMiss;

		ManagerSingleton<FlagFeedback>.Instance.Close();
	}

	public void OnAimHit(float power, Vector3 direction)
	{
		ManagerSingleton<HUDController>.Instance.Hide();
		ManagerSingleton<SimulationStats>.Instance.UpdateDesiredTargetDistanceThisShot();

		// For example, a power of 0.8 turns a DesiredForce of 5 into 4, and the force ratio is
		// scaled by the same factor.
		SM.ControlledObject.DesiredForce *= power; // Adjust initial ball speed based on how hard he hits the ball
		SM.ControlledObject.DesiredForceRatio *= power;

		SM.ChangeState(PuttingStateMachine.States.StatePuttShooting);
	}

	public void OnAimMiss()
	{
		_missCount++;
		SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForInput);
	}
}
