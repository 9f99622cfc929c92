/// <summary>
/// Final drive state whose methods all do nothing, so entering it stops the per-frame drive logic.
/// </summary>
public class StateDone : State<DriveStateMachine, DriveManager, DriveStateMachine.States>
{
    #region Construction
    public StateDone() { }
    #endregion

    #region Overrides
    public override void Init() { }
    public override void In() { }
    public override void Execute() { }
    public override void FixedExecute() { }
    public override void LateExecute() { }
    public override void Out() { }
    #endregion Overrides
}
