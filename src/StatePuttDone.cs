/*
 * Final putting state with empty hooks. StatePuttShooting enters it after launching the ball, and
 * it stays there until changed elsewhere.
 */
using UnityEngine;

public class StatePuttDone : State<PuttingStateMachine, PuttingManager, PuttingStateMachine.States>
{
	// IState implementation
	public override void Init()
	{
	}

	public override void In()
	{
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
}
