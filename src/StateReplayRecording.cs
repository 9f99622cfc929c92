/// <summary>
/// Recording state of the replay state machine; every lifecycle override is empty, so entering,
/// updating or leaving it does nothing.
/// </summary>
public class StateReplayRecording : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> { 
    public StateReplayRecording() : base() {
    }
    
    public override void Init() {
    }
    public override void In() {
    }
    public override void Execute() {
    }
    public override void FixedExecute() {
    }
    public override void LateExecute() {
    }
    public override void Out() {
    }
}
