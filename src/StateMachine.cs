using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Non-generic base of the state machines: the procession step tells how far the machine is.
/// </summary>
public class StateMachine : MonoBehaviour
{
    /// <summary>
    /// None before the states are registered, Initialized once they are, Running once
    /// StartStateMachine has entered the start state.
    /// </summary>
    public enum ProcessionStep
    {
        None,
        Initialized,
        Running
    }

    /// <summary>
    /// What a machine asks of each of its states; State&lt;,,&gt; implements it.
    /// </summary>
    public interface IState
    {
        void Init();
        void In();
        void Execute();
        void FixedExecute();
        void LateExecute();
        void Out();
        int GetId();
    }

    protected ProcessionStep _step = ProcessionStep.None;
}

/// <summary>
/// A state machine component that drives the object of type T1 on the same GameObject. Its states
/// are the components named after the values of the flags enum T2 (one bit each); the lowest value
/// is the start state. Once a state is entered, by StartStateMachine or ChangeState, it gets the
/// frame updates. A machine with an idle state (named ...Idle, as the replay machine's) rests in it
/// from its first frame when nothing has entered a state by then.
/// </summary>
public class StateMachine<T1, T2> : StateMachine where T1 : Component where T2 : struct, Enum
{
    #region Attributes
    private T1 _controlledObject;
    private Dictionary<T2, IState> _states;
    private T2 _startId;
    private T2? _idleId;
    protected IState _currentState;
    #endregion Attributes

    #region Properties
    /// <summary>
    /// The object the states drive, found on this GameObject.
    /// </summary>
    public T1 ControlledObject
    {
        get
        {
            if (_controlledObject == null)
            {
                _controlledObject = GetComponent<T1>();
            }
            return _controlledObject;
        }
    }

    /// <summary>
    /// The state the machine is in, null before it starts.
    /// </summary>
    public IState CurrentState
    {
        get { return _currentState; }
    }

    /// <summary>
    /// The state of the lowest enum value, entered by StartStateMachine.
    /// </summary>
    public IState StartState
    {
        get
        {
            RegisterStates();
            return _states[_startId];
        }
    }
    #endregion Properties

    #region MonoBehaviour
    protected virtual void Awake()
    {
        RegisterStates();
    }

    protected virtual void Start()
    {
        if (_currentState == null && _idleId.HasValue)
        {
            ChangeState(_idleId.Value);
        }
    }

    protected virtual void Update()
    {
        if (_currentState != null)
        {
            _currentState.Execute();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (_currentState != null)
        {
            _currentState.FixedExecute();
        }
    }

    protected virtual void LateUpdate()
    {
        if (_currentState != null)
        {
            _currentState.LateExecute();
        }
    }
    #endregion MonoBehaviour

    #region Methods
    /// <summary>
    /// Enters the start state and lets the states run each frame.
    /// </summary>
    public virtual void StartStateMachine()
    {
        RegisterStates();
        _currentState = null;
        ChangeState(_startId);
        _step = ProcessionStep.Running;
    }

    /// <summary>
    /// Leaves the current state and enters the one of this id. The new state is current before the
    /// old one's Out runs, so a change asked from Out to the same state is not run twice; a change
    /// to the current state does nothing.
    /// </summary>
    public void ChangeState(T2 id)
    {
        RegisterStates();
        IState next = _states[id];
        if (next == _currentState)
        {
            return;
        }

        IState previous = _currentState;
        _currentState = next;
        if (previous != null)
        {
            previous.Out();
        }
        // Out may itself have moved the machine on, and then that state is already entered.
        if (_currentState == next)
        {
            next.In();
        }
    }

    /// <summary>
    /// The enum value the state is registered under.
    /// </summary>
    internal T2 IdOf(IState state)
    {
        RegisterStates();
        foreach (KeyValuePair<T2, IState> pair in _states)
        {
            if (pair.Value == state)
            {
                return pair.Key;
            }
        }
        return default(T2);
    }

    /// <summary>
    /// Finds or adds the state component of each enum value: its class is named after the value
    /// (StateWait), or starts with "State" and ends with the value's own part (StatePreplayWait for
    /// StateWait), and is a state of this machine.
    /// </summary>
    private void RegisterStates()
    {
        if (_states != null)
        {
            return;
        }

        _states = new Dictionary<T2, IState>();
        List<Type> stateTypes = new List<Type>();
        foreach (Type type in GetType().Assembly.GetTypes())
        {
            if (!type.IsAbstract && typeof(IState).IsAssignableFrom(type) && typeof(MonoBehaviour).IsAssignableFrom(type) && IsStateOfThisMachine(type))
            {
                stateTypes.Add(type);
            }
        }

        T2[] ids = (T2[])Enum.GetValues(typeof(T2));
        _startId = ids[0];
        foreach (T2 id in ids)
        {
            string name = id.ToString();
            Type stateType = stateTypes.Find(t => t.Name == name);
            if (stateType == null && name.StartsWith("State"))
            {
                string part = name.Substring("State".Length);
                stateType = stateTypes.Find(t => t.Name.StartsWith("State") && t.Name.EndsWith(part));
            }

            Component state = GetComponent(stateType);
            if (state == null)
            {
                state = gameObject.AddComponent(stateType);
            }
            _states[id] = (IState)state;
            _states[id].Init();
            if (name.EndsWith("Idle"))
            {
                _idleId = id;
            }
        }
        _step = ProcessionStep.Initialized;
    }

    private bool IsStateOfThisMachine(Type type)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(State<,,>))
            {
                return t.GetGenericArguments()[0].IsAssignableFrom(GetType());
            }
        }
        return false;
    }
    #endregion Methods
}
