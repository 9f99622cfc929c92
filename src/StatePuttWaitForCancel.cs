/*
 * Entered when a pull is dragged back up to the ball. It hides the putting guides and shows cancel
 * feedback until the finger either moves back down, which resumes the pull with the targets shown
 * again, or is lifted, which returns the golfer to setup and waits for input.
 */
using UnityEngine;

public class StatePuttWaitForCancel : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
	// IState implementation
	public override void Init()
	{
	}

	public override void In()
	{
		ManagerSingleton<SimulationManager>.Instance.DeactivatePuttingGuides();
		ManagerSingleton<HUDController>.Instance.ShowCancelShotFeedback(true);
	}

	public override void Execute()
	{
		// Screen y increases upward, so a smaller y than at the press start means the finger has
		// moved back below its starting point.
		if (UnityService<InputController>.Instance.PressPosition.y < UnityService<InputController>.Instance.PressStartPosition.y)
		{
			ManagerSingleton<GridTarget>.Instance.Show();
			ManagerSingleton<HoleTarget>.Instance.Show();
			SM.ChangeState(PuttingStateMachine.States.StatePuttPull);
		}
		else if (!UnityService<InputController>.Instance.IsPressing)
		{
			ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.PuttSetup, Golfer.AnimSubState.None);
			SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForInput);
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
		// Cancel feedback is hidden on every exit, whichever branch caused it.
		ManagerSingleton<HUDController>.Instance.ShowCancelShotFeedback(false);
	}
}
