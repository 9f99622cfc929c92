using System;

/// <summary>
/// State machine for one putt; StartStateMachine initialises the putting manager right after the
/// base start so states can rely on it.
/// </summary>
public class PuttingStateMachine : StateMachine<PuttingManager, PuttingStateMachine.States>
{
	public override void StartStateMachine()
	{
		base.StartStateMachine();
		ControlledObject.Init();
	}

	public bool IsReady()
	{
		return _step == ProcessionStep.Running && _currentState == this.StartState; // With the procession step, it is ensured that StateMachine is not only initialized, but HasStarted = true in-between.
	}

	/// <summary>
	/// Each state is a distinct bit, so values never overlap.
	/// </summary>
	[Flags]
	public enum States
	{
		StatePuttWait = 1 << 0,
		StatePuttWaitForInput = 1 << 1,
		StatePuttPull = 1 << 2,
		StatePuttAim = 1 << 3,
		StatePuttShooting = 1 << 4,
		StatePuttDone = 1 << 5,
		StatePuttWaitForCancel = 1 << 6
	}
}
