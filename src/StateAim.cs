/*
 * Drive state that opens the aim control and waits for it to report a hit or a miss. A hit stores
 * the power and direction, starts the swing animation and moves to StateShooting. The animation's
 * hit callback later passes the stored values to DriveManager, which launches the ball. A miss
 * counts the failure, restores the setup pose and returns to StateWait, and the next entry shows
 * tap feedback once.
 */
using UnityEngine;

public class StateAim : State<DriveStateMachine, DriveManager, DriveStateMachine.States>
{
    #region Attributes
    /// <summary>
    /// Misses since the last entry; In reads it and clears it.
    /// </summary>
    private int _missCount = 0;
    private float _power = 0.0f;
    private Vector3 _direction = Vector3.zero;
    #endregion

    #region construction
    public StateAim()
    {
    }
    #endregion

    #region overrides
    public override void Init()
    {
    }
    public override void In()
    {
        ManagerSingleton<BallAimCtrl>.Instance.Open();
        ManagerSingleton<BallAimCtrl>.Instance.SetRotateBall(true);

        // Tap feedback shows only on the first entry after a miss; the count is then cleared, so
        // later entries hide it.
        if (_missCount > 0)
        {
            _missCount = 0;
            ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(true);
        }
        else
        {
            ManagerSingleton<BallAimCtrl>.Instance.SetDisplayTapFeedback(false);
        }

        // These handlers are removed again in Out.
        ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent += OnAimHit;
        ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent += OnAimMiss;
        FtueManager.Instance.OnBallAim();
    }
    public override void Execute()
    {
    }
    public override void FixedExecute()
    {
    }
    public override void LateExecute()
    {
    }
    public override void Out()
    {
        ManagerSingleton<BallAimCtrl>.Instance.Close();
        ManagerSingleton<BallAimCtrl>.Instance.OnBallHitEvent -= OnAimHit;
        ManagerSingleton<BallAimCtrl>.Instance.OnBallMissedEvent -= OnAimMiss;
    }
    #endregion

    #region Events
    public void OnAimHit(float power, Vector3 direction)
    {
        ManagerSingleton<SimulationStats>.Instance.UpdateDesiredTargetDistanceThisShot();
        ManagerSingleton<HUDController>.Instance.Hide();
        ManagerSingleton<FlagFeedback>.Instance.Close();
        // Kept for OnDriveAnimHitBall, which runs later from the swing animation.
        _power = power;
        _direction = direction;
        ManagerSingleton<Golfer>.Instance.PlayDriveAnim(OnDriveAnimHitBall, SM.ControlledObject.OnDriveAnimDone);
        ManagerSingleton<ReplayManager>.Instance.SetGolferAnimState(ManagerSingleton<Golfer>.Instance.CurAnimState);
        ManagerSingleton<SimulationManager>.Instance.DeactivateDrivingGuides();
        // Leaving the state runs Out, which closes the aim control and unsubscribes these
        // handlers.
        SM.ChangeState(DriveStateMachine.States.StateShooting);
    }
    public void OnAimMiss()
    {
        ++_missCount;
        SM.ControlledObject.FailedAiming();
        ManagerSingleton<BallAimCtrl>.Instance.Close();
        // StateWait re-prepares the shot and then moves on to waiting for input.
        ResetAfterFailedSwing();
    }
    #endregion

    #region Methods
    public void ResetAfterFailedSwing()
    {
        SM.ChangeState(DriveStateMachine.States.StateWait);
    }

    public void OnDriveAnimHitBall()
    {
        SM.ControlledObject.OnSwingAnimHitBall(_power, _direction);
    }
    #endregion
}
