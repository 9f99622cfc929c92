using System;
using UnityEngine;

/// <summary>
/// One state of the machine T1, which drives T2; T3 is the machine's enum of states. The machine
/// calls Init once, In on entry, Execute, FixedExecute and LateExecute each frame, Out on exit.
/// </summary>
public class State<T1, T2, T3> : MonoBehaviour, StateMachine.IState where T1 : StateMachine<T2, T3> where T2 : Component where T3 : struct, Enum
{
    private T1 _sm;

    /// <summary>
    /// The machine this state belongs to, on the same GameObject.
    /// </summary>
    public T1 SM
    {
        get
        {
            if (_sm == null)
            {
                _sm = GetComponent<T1>();
            }
            return _sm;
        }
    }

    public virtual void Init() { }
    public virtual void In() { }
    public virtual void Execute() { }
    public virtual void FixedExecute() { }
    public virtual void LateExecute() { }
    public virtual void Out() { }

    /// <summary>
    /// The enum value of this state in its machine, as an int.
    /// </summary>
    public int GetId()
    {
        return Convert.ToInt32(SM.IdOf(this));
    }
}
