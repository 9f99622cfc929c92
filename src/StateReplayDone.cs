/*
 * Runs when a shot replay finishes: it shows the HUD, refreshes the ground under the ball and
 * advances the replay manager to its next shot. It then always ends in the wait state, either at
 * once or after the camera has returned to the ball view.
 */
using UnityEngine;

public class StateReplayDone : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> {
    public StateReplayDone() : base() {
    }
    
    public override void Init() {
    }
    public override void In() {
        ManagerSingleton<HUDController>.Instance.Show();

        // The ground is refreshed first so the water and out-of-bounds checks below read where the
        // ball actually came to rest.
        TerrainManager.Instance.ForceUpdateCurrentGround(Ball.Instance, Ball.Instance.CachedTransform.position);
        SM.ControlledObject.NextShotReplay();
        
        if (SM.ControlledObject.Replay) {
            TerrainManager.GroundType currentGround = TerrainManager.Instance.CurrentGround.type;
            if (currentGround == TerrainManager.GroundType.Water) {
                // Hide ball
                Ball.Instance.CachedRenderer.enabled = false;
            }

            if (currentGround == TerrainManager.GroundType.Water
             || currentGround == TerrainManager.GroundType.OutOfBound) {
                // No ball, no camera move
                SM.ChangeState(ReplayStateMachine.States.StateReplayWait);
            }
            else {
                // Switch to ball view and when it's done, go to standby
                ManagerSingleton<CameraController>.Instance.BallView(new BallCameraState.OnCompletedHandler(OnBallViewDone));
            }
        }
        else {
            // Last round played, just wait and go to the next level
            SM.ChangeState(ReplayStateMachine.States.StateReplayWait);
        }
	}
	public override void Execute() {
    }

    /// <summary>
    /// Completion callback for the ball view; the state leaves only once that camera move is done.
    /// </summary>
    public void OnBallViewDone() {
        SM.ChangeState(ReplayStateMachine.States.StateReplayWait);
    }

    public override void FixedExecute() {
    }
    public override void LateExecute() {
    }
    public override void Out() {
    }
}
