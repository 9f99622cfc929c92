/// <summary>
/// Drive state that starts each shot. Entering it resets and then prepares the manager, and shows
/// the score popup on the fringe. The first update moves straight on to StateWaitForInput.
/// </summary>
public class StateWait : State<DriveStateMachine, DriveManager, DriveStateMachine.States>
{
    #region Construction
    public StateWait() { }
    #endregion Construction

    #region Overrides
    public override void Init() { }

    public override void In()
    {
        SM.ControlledObject.ResetForNextShot();
        SM.ControlledObject.PrepareForNextShot();

        if (TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Fringe))
        {
            ManagerSingleton<HUDController>.Instance.ShowForScorePopup();
        }
    }

    public override void Execute()
    {
        SM.ChangeState(DriveStateMachine.States.StateWaitForInput);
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
    #endregion Overrides
}
