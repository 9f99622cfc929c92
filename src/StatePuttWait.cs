/*
 * Entry state for each putt. In resets the putting manager for the next shot, and the first
 * Execute moves straight to waiting for input.
 */
using UnityEngine;

public class StatePuttWait : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
	// IState implementation
	public override void Init()
	{
	}

	public override void In()
	{
		SM.ControlledObject.ResetForNextShot();
		SM.ControlledObject.PrepareForNextShot();
	}

	public override void Execute()
	{
		SM.ChangeState(PuttingStateMachine.States.StatePuttWaitForInput);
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
}
