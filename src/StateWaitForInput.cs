/// <summary>
/// Drive state that waits for the player to start a pull. It shows the flag, the hole beam and the
/// power-up and chip-putt buttons. It moves to StatePull once a moved press lands within 100 pixels
/// of the ball's screen position, with the drive camera ready and no mulligan applied.
/// </summary>
public class StateWaitForInput : State<DriveStateMachine, DriveManager, DriveStateMachine.States>
{
    #region Construction
    public StateWaitForInput() { }
    #endregion Construction

    #region Overrides
    public override void Init() { }

    public override void In()
    {
        ManagerSingleton<FlagFeedback>.Instance.Open();
        ManagerSingleton<Hole>.Instance.ShowBeam(true);
        FtueManager.Instance.OnDriveWait();
        ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(true);
        ManagerSingleton<HUDController>.Instance.ShowChipPuttButton(true);
    }

    public override void Execute()
    {
        ManagerSingleton<HUDController>.Instance.UpdateShotMarkerCursorAppearing();

        if (UnityService<InputController>.Instance.IsPressing && UnityService<InputController>.Instance.PressPosition != UnityService<InputController>.Instance.PressStartPosition && ManagerSingleton<CameraController>.Instance.DriveCamera.IsReady)
        {
            // Screen distance from ball to press: with the ball at (400, 300) and the press at
            // (460, 380) it is exactly 100, which is not under 100, so no pull starts.
            UnityEngine.Vector3 ballScreenPos = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
            float delta = (UnityService<InputController>.Instance.PressPosition - (UnityEngine.Vector2)ballScreenPos).magnitude;
            if (delta < 100 && !ManagerSingleton<SimulationStats>.Instance.MulliganApplied)
                SM.ChangeState(DriveStateMachine.States.StatePull);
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
        // Buttons shown in In are hidden again, whichever state comes next.
        ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
        ManagerSingleton<HUDController>.Instance.ShowChipPuttButton(false);
    }
    #endregion Overrides
}
