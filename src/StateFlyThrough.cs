/*
 * Preplay state that plays the intro music and wind, waits a short delay, then runs the camera
 * fly-through. While the fly-through plays, it hides the HUD behind a skip button. It moves to
 * StateDone when the camera leaves the fly-through view or the callback fires. Out restores the
 * HUD and refreshes the ball's ground. It also puts the golfer in the setup pose outside replays
 * and shows the turn popup in versus mode.
 */
using UnityEngine;

public class StateFlyThrough : State<PreplayStateMachine, SimulationManager, PreplayStateMachine.States>
{
    private bool _flyThroughStarted = false;
    /// <summary>
    /// Delay in seconds before the fly-through starts; it is set only when the object is created,
    /// not in In, so a later entry finds it already spent.
    /// </summary>
    private float _waitTimer = 1.5f;

    #region Construction
    public StateFlyThrough() { }
    #endregion Construction

    #region Overrides
    public override void Init() { }

    public override void In()
    {
        _flyThroughStarted = false;
        InGameSound.Instance.PlayIntroMusic();
        InGameSound.Instance.PlayWindAmbiance();
    }

    public override void Execute()
    {
        if (!_flyThroughStarted)
        {
            _waitTimer -= Time.deltaTime;
            if (_waitTimer < 0.0f)
            {
                _flyThroughStarted = true;
                // The HUD is hidden only if the camera actually entered the fly-through view.
                ManagerSingleton<CameraController>.Instance.FlyThroughView(OnFlyThroughDone);

                if (ManagerSingleton<CameraController>.Instance.IsFlyThroughView)
                {
                    ManagerSingleton<HUDController>.Instance.ActivateHudPanel(false);
                    ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
                }
            }
        }
        else
        {
            // Once started, FlyThroughView is called every frame with the same callback, and the
            // HUD is kept hidden while the view is active.
            ManagerSingleton<CameraController>.Instance.FlyThroughView(OnFlyThroughDone);
            if (ManagerSingleton<CameraController>.Instance.IsFlyThroughView)
            {
                ManagerSingleton<HUDController>.Instance.ActivateHudPanel(false);
                ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
            }
            // The state finishes as soon as the camera leaves the fly-through view, whether or not
            // the callback has fired.
            if (!ManagerSingleton<CameraController>.Instance.IsFlyThroughView)
            {
                OnFlyThroughDone();
            }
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
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
        ManagerSingleton<HUDController>.Instance.ActivateHudPanel(true);

        // Forces a ground lookup at the ball's raw position so the next shot's terrain checks
        // start from current data.
        TerrainManager.Instance.ForceUpdateCurrentGround(Ball.Instance, Ball.Instance.RawPosition);
        if (!ManagerSingleton<ReplayManager>.Instance.Replay)
        {
            ManagerSingleton<Golfer>.Instance.PlaySetupAnim();
        }
        InGameSound.Instance.StopIntroMusic();


        if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
        {
            ManagerSingleton<HUDController>.Instance.ShowYourTurnPopup();
        }

        SM.ChangeState(PreplayStateMachine.States.StateDone);
    }
    #endregion Overrides

    private void OnFlyThroughDone()
    {
        SM.ChangeState(PreplayStateMachine.States.StateDone);
    }
}
