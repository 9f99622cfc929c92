/*
 * Idle state of the replay state machine: each update it polls the replay manager's start flag
 * and, once that flag is set, moves to waiting for the preplay.
 */
using UnityEngine;

public class StateReplayIdle : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> { 
    public StateReplayIdle() : base() {
    }
    
    public override void Init() {
    }
    public override void In() {
    }
    public override void Execute() {
        if (SM.ControlledObject.StartReplayFlag) {
            SM.ChangeState(ReplayStateMachine.States.StateReplayWaitForPreplay);
        }
    }
    public override void FixedExecute() {
    }
    public override void LateExecute() {
    }
    public override void Out() {
    }
}
