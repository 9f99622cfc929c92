/*
 * Drive state entered when a pull is dragged back past the ball's starting screen y. It shows the
 * cancel feedback. If the press comes back inside that line it returns to StatePull. On release it
 * cancels the shot by resetting the camera and setup pose, then goes to StateWaitForInput.
 */
using UnityEngine;

public class StateWaitForCancel : State<DriveStateMachine, DriveManager, DriveStateMachine.States>
{
    #region Construction
    public StateWaitForCancel() { }
    #endregion Construction

    #region Overrides
    public override void Init() { }

    public override void In()
    {
        ManagerSingleton<SimulationManager>.Instance.DeactivateDrivingGuides();
        ManagerSingleton<HUDController>.Instance.ShowCancelShotFeedback(true);
    }

    public override void Execute()
    {
        // Checked before the release test, so moving the press back to a smaller screen y than the
        // ball's start resumes the pull while still pressing.
        if (UnityService<InputController>.Instance.PressPosition.y < SM.ControlledObject.BallStartScreenPosition.y)
        {
            SM.ChangeState(DriveStateMachine.States.StatePull);
        }
        else if (!UnityService<InputController>.Instance.IsPressing)
        {
            // Zoom-back is re-enabled before the camera is reset to its starting position.
            ManagerSingleton<CameraController>.Instance.DriveCamera.EnableZoomBackOnCameraInit();
            ManagerSingleton<CameraController>.Instance.DriveCamera.InitializeCameraPosition();
            ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.DriveSetup, Golfer.AnimSubState.None);
            SM.ChangeState(DriveStateMachine.States.StateWaitForInput);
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
        ManagerSingleton<HUDController>.Instance.ShowCancelShotFeedback(false);
    }
    #endregion Overrides
}
