/*
 * Preplay idle state that hides the pause and power-up buttons on entry and resumes the theme
 * ambience when it is left.
 */
using UnityEngine;

public class StatePreplayWait : State<PreplayStateMachine, SimulationManager, PreplayStateMachine.States>
{
    #region Construction
    public StatePreplayWait() { }
    #endregion Construction

    #region Overrides
    public override void Init() { }

    public override void In()
    {
        ManagerSingleton<HUDController>.Instance.ShowPauseButton(false);
        ManagerSingleton<HUDController>.Instance.ShowPowerUpButton(false);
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
        InGameSound.Instance.ResumeThemeAmbiance();
    }
    #endregion Overrides
}
