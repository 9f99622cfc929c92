/*
 * State machine for the lead-in before play, from waiting through the fly-through to done; IsReady
 * holds while it runs in its start state.
 */
using UnityEngine;

public class PreplayStateMachine : StateMachine<SimulationManager, PreplayStateMachine.States>
{
    [System.Flags]
    public enum States
    {
        StateWait = 0x0001,
        StateFlyThrough = 0x0002,
        StateDone = 0x0004,
    }

    public bool IsReady()
    {
        return _step == StateMachine.ProcessionStep.Running && _currentState == StartState;
    }
}
