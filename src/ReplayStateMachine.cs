/*
 * Declares the replay state identifiers as single-bit flag values. ReplayManager moves among the
 * Recording, Idle, Drive and Putt states.
 */
using System;

public class ReplayStateMachine : StateMachine<ReplayManager, ReplayStateMachine.States>
{
	[Flags]
	public enum States
	{
		StateReplayWait = 1 << 0,
		StateReplayRecording = 1 << 1,
		StateReplayDrive = 1 << 2,
		StateReplayPutt = 1 << 3,
		StateReplayDone = 1 << 4,
		StateReplayWaitForPreplay = 1 << 5,
		StateReplayIdle = 1 << 6,
		StateReplayTransition = 1 << 7
	}
}
