/*
 * Last preplay state. It shows the pause button outside replay mode and hands control to the
 * putting or drive state machine. It then signals that the game has started.
 */
using UnityEngine;

public class StatePreplayDone : State<PreplayStateMachine, SimulationManager, PreplayStateMachine.States>
{
    #region Construction
    public StatePreplayDone() { }
    #endregion Construction

    #region Overrides
    public override void Init() { }

    public override void In()
    {
        if (UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Replay)
        {
            ManagerSingleton<HUDController>.Instance.ShowPauseButton(true);
        }

        // IsPutting selects the putting machine; every other case goes to the drive machine.
        if (SM.ControlledObject.IsPutting())
        {
            SM.ControlledObject.ChangeStateMachine(SimulationManager.StateMachineId.Putting);
        }
        else
        {
            SM.ControlledObject.ChangeStateMachine(SimulationManager.StateMachineId.Drive);
        }
        // GameStarted runs after the switch, so the new state machine is already in place.
        ManagerSingleton<SimulationManager>.Instance.GameStarted();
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
    }
    #endregion Overrides
}
