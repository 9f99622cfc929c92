/*
 * Plays back a recorded putt with the flag hidden, putting forced, the putting camera reset and
 * the golfer posed in putt aim. Unlike the drive state, it always waits for a 0.25 s delay and a
 * 0.5 s fade-in before any fixed-step work, then another 0.5 s before the launch animation. The
 * hit callback snaps the putting camera to the ball and starts stepping frames, using the same
 * spin, power-up and LerpBall order as the drive until the last sample ends the state.
 */
using UnityEngine;
using System.Collections;

public class StateReplayPutt : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> { 
    private ShotReplay _cachedShotReplay;
    private bool _isPlaying;
    private bool _waiting;
    private int _currentFrameNum;
    private int _lastDataFrameNum;
    private float _puttAnimTimer;

    public StateReplayPutt() : base() {
    }
   
    public override void Init() {
    }
    public override void In() {
        _cachedShotReplay = SM.ControlledObject.CurrentShotReplay;

        ManagerSingleton<FlagFeedback>.Instance.Open();
        ManagerSingleton<Hole>.Instance.ShowFlag(false);
        ManagerSingleton<SimulationManager>.Instance.ForcePutting(true);
        ManagerSingleton<CameraController>.Instance.AimingView();
        ManagerSingleton<CameraController>.Instance.PuttingCamera.ResetFollowMode(false);
        _cachedShotReplay.SetupForPlayback();
        ManagerSingleton<SimulationStats>.Instance.UpdateToHoleInfoThisShot();
        ManagerSingleton<Hole>.Instance.ShowBeam(false);
        ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.PuttIn, Golfer.AnimSubState.PuttInAim, _cachedShotReplay.ShotForceRatio, _cachedShotReplay.ShotDirection.ToUEVector3());
        // Start animation a little after fadeout
        _puttAnimTimer = .5f;
        _currentFrameNum = 0;
        _lastDataFrameNum = 0;
        _isPlaying = false;
        // Set unconditionally, so the fade-in always gates playback whether or not the screen was
        // faded out.
        _waiting = true;
        StartCoroutine(DelayCoRoutine());
    }

    public override void Execute() {
    }
    public override void FixedExecute() {
        if (_waiting) {
            return;
        }
        if (_puttAnimTimer > 0) {
            _puttAnimTimer -= Time.fixedDeltaTime;
            if (_puttAnimTimer < 0) {
                _puttAnimTimer = 0;
                ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.PuttIn, Golfer.AnimSubState.PuttInLaunch, OnPuttAnimHitBall, null);
            }
        }
        if (!_isPlaying) {
            return;
        }

        // Spin for the frame just played, then advance; power-ups use the new frame number.
        _cachedShotReplay.ActivateSpin(_currentFrameNum);
        ++_currentFrameNum;

        if (_cachedShotReplay.BallTrajectory.FindIndex(x => x.FrameNum == _currentFrameNum) != -1) {
            _lastDataFrameNum = _currentFrameNum;
        }

        _cachedShotReplay.ActivatePowerUpFX(_currentFrameNum);

        // A false return means the final sample was reached and the ball was snapped to it.
        if (!_cachedShotReplay.LerpBall(Ball.Instance, _currentFrameNum, _lastDataFrameNum)) {
            SM.ChangeState(ReplayStateMachine.States.StateReplayDone);
        }
    }

    /// <summary>
    /// Unlike the drive, the camera follows at once in snap mode, and no trail is switched on here.
    /// </summary>
    public void OnPuttAnimHitBall() {
        ManagerSingleton<HUDController>.Instance.Hide();
        ManagerSingleton<FlagFeedback>.Instance.Close();
        _isPlaying = true;
        ManagerSingleton<CameraController>.Instance.PuttingCamera.SetFollowMode(Ball.Instance.CachedTransform, CameraFollowMode.SnapFollow);
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
        ManagerSingleton<HUDController>.Instance.ShowSkipButton(true);
    }

    public override void LateExecute() {
    }
    public override void Out() {
    }

    public IEnumerator DelayCoRoutine() {
        yield return new WaitForSeconds(0.25f);

        Fader.FadeIn(0.5f, FadeInComplete);
    }
    private void FadeInComplete() {
        _waiting = false;
    }
}
