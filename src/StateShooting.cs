/*
 * Drive state while the ball is in flight. After 1.5 s of real time it shows the skip button once.
 * From then on a long press fast-forwards the ball and a double tap super-fast-forwards it, unless
 * the air-spin power-up is active. With air spin, swipes read in the physics step add spin and are
 * recorded for replay. Out clears fast-forward and hides the distance and skip displays.
 */
using UnityEngine;

public class StateShooting : State<DriveStateMachine, DriveManager, DriveStateMachine.States>
{
    private float _timeAtShooting = 0.0f;
    private bool _activateSkipButton = false;

    #region Construction
    public StateShooting() { }
    #endregion Construction

    #region overrides
    public override void Init() { }
    public override void In()
    {
        ManagerSingleton<HUDController>.Instance.ShowTraveledDistance(true);
        // Unscaled real time is used, so the delay does not depend on Time.timeScale.
        _timeAtShooting = Time.realtimeSinceStartup;
        _activateSkipButton = false;
    }
    public override void Execute()
    {
        if (Time.realtimeSinceStartup - _timeAtShooting >= 1.5f)
        {
            // The flag makes the skip button call happen once per shot.
            if (!_activateSkipButton)
            {
                ManagerSingleton<HUDController>.Instance.ShowSkipButton(!ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.AirSpin));
                _activateSkipButton = true;
            }

            if (UnityService<InputController>.Instance.IsPressing && UnityService<InputController>.Instance.PressingTime > 0.5f && !ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.AirSpin))
            {
                Ball.Instance.FastForward();
            }

            if (UnityService<InputController>.Instance.HasDoubleClicked && !ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.AirSpin))
            {
                Ball.Instance.SuperFastForward();
            }
        }
    }
    public override void FixedExecute()
    {
        if (ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.AirSpin) && UnityService<InputController>.Instance.HasSwiped)
        {
            // Only the swipe direction is used; normalising discards its length.
            Vector2 swipeDirection = UnityService<InputController>.Instance.SwipeDistance.normalized;
            Ball.Instance.AddAirSpin(swipeDirection);
            ManagerSingleton<ReplayManager>.Instance.RecordSwipeFrame(swipeDirection);
        }
    }
    public override void LateExecute()
    {
    }
    public override void Out() 
    {
        Ball.Instance.ResetFastForward();
        ManagerSingleton<HUDController>.Instance.ShowTraveledDistance(false);
        ManagerSingleton<HUDController>.Instance.ShowSkipButton(false);
    }
    #endregion
}
