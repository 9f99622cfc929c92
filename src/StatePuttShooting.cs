/*
 * Launches the putt. In starts the putter's launch animation, and the animation calls back at the
 * moment of impact. The callback applies the force to the ball, schedules a camera cut, and moves
 * to the done state.
 */
using UnityEngine;

public class StatePuttShooting : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
	// IState implementation
	public override void Init()
	{
	}

	public override void In()
	{
		ManagerSingleton<HUDController>.Instance.ShowTraveledDistance(true);
		ManagerSingleton<HUDController>.Instance.Hide();

		TerrainManager.Instance.ForceUpdateCurrentGround(Ball.Instance, Ball.Instance.RawPosition);
		ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.PuttIn, Golfer.AnimSubState.PuttInLaunch, OnPuttAnimHitBall, null);

		FtueManager.Instance.OnPuttShooting();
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
	}


	// Implementation
	protected void OnPuttAnimHitBall()
	{
		// Special case
		if(ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot <= 1.0f)
		{
			// When the hole is 1 unit away or less, the force is raised to at least 0.5.
			SM.ControlledObject.DesiredForce = Mathf.Max(0.5f, SM.ControlledObject.DesiredForce);
		}

		ManagerSingleton<SimulationManager>.Instance.Putt(SM.ControlledObject.DesiredForward, SM.ControlledObject.DesiredForce);

		// The camera cut runs after CameraCutTimeDelay. It switches the view only if the ball is
		// still moving by then.
		Invoke("SwitchCamera", SM.ControlledObject.CameraCutTimeDelay);

		// Place Done shall be last item
		SM.ChangeState(PuttingStateMachine.States.StatePuttDone);
	}

	protected void SwitchCamera()
	{
		if (Ball.Instance.IsMoving())
		{
			ManagerSingleton<CameraController>.Instance.ShottingView();
		}
	}
}
