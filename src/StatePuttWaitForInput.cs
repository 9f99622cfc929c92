/*
 * Idle putting state. On entry it sets up the putting camera for the current distance, shows the
 * targets, the flag feedback and the power-up and chip/putt buttons. Out hides those buttons
 * again. Each frame it watches for a new press close enough to the ball to start a pull.
 */
using UnityEngine;

public class StatePuttWaitForInput : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
	// IState implementation
	public override void Init()
	{
	}

	public override void In()
	{
		ManagerSingleton<FlagFeedback>.Instance.Open();
		ManagerSingleton<CameraController>.Instance.PuttingCamera.SetupCamera(ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot);
		ManagerSingleton<Hole>.Instance.ShowBeam(false);
		ManagerSingleton<GridTarget>.Instance.Show();
		ManagerSingleton<HoleTarget>.Instance.Show();
		FtueManager.Instance.OnPuttWait();

		ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(true);
		ManagerSingleton<HUDController>.Instance.ShowChipPuttButton(true);
	}

	public override void Execute()
	{
		ManagerSingleton<HUDController>.Instance.UpdateShotMarkerCursorAppearing();

		if (UnityService<InputController>.Instance.JustPressed)
		{
			Vector3 ballScreenPosition = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);

			float pressBallDist = (UnityService<InputController>.Instance.PressPosition - new Vector2(ballScreenPosition.x, ballScreenPosition.y)).magnitude;

			// For example, a press 60 px from the ball's screen position starts a pull, and a
			// press 150 px away is ignored. Once a mulligan has been applied, no press starts a
			// pull.
			if (pressBallDist < 100 && !ManagerSingleton<SimulationStats>.Instance.MulliganApplied)
			{
				SM.ChangeState(PuttingStateMachine.States.StatePuttPull);
			}
		}
	}

	public override void FixedExecute()
	{
	}

	public override void LateExecute()
	{
	}

	public override void Out()
	{
		ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
		ManagerSingleton<HUDController>.Instance.ShowChipPuttButton(false);
	}
}
