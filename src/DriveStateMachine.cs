/*
 * State machine for a full swing; each state is a single bit under the Flags attribute, and
 * starting the machine also initialises the controlled DriveManager.
 */
using UnityEngine;

public class DriveStateMachine : StateMachine<DriveManager, DriveStateMachine.States>
{
    [System.Flags]
    public enum States
    {
        StateWait = 0x0001,
        StateWaitForInput = 0x0002,
        StatePull = 0x0004,
        StateWaitForCancel = 0x0008,
        StateAim = 0x0010,
        StateShooting = 0x0020,
        StateDone = 0x0040,
    }

    // PUBLIC
    // ***************
    public override void StartStateMachine()
    {
        base.StartStateMachine();
        ControlledObject.Init();
    }

    public bool IsReady()
    {
        // Ready only while the machine is running and sitting in its start state.
        return _step == StateMachine.ProcessionStep.Running && _currentState == StartState;
    }
}
