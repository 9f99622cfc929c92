using System;
using UnityEngine;

/// <summary>
/// Base of the in-game menus that open and close with a transition. Each menu type has one live
/// instance; subclasses animate in OnOpen/OnClose and report the end through OnCompleteOpen and
/// OnCompleteClose, which raise the complete events and open the chained next menu.
/// </summary>
public abstract class AbstractMenu<T> : MonoBehaviour, IMenu where T : AbstractMenu<T>
{
    #region Inspector
    /// <summary>
    /// Duration of the open and close transitions, in seconds.
    /// </summary>
    public float TransitionTime = 0.3f;

    /// <summary>
    /// True for a menu that the scene shows opened from the start.
    /// </summary>
    public bool InitiallyOpened;
    #endregion

    private static T _instance;
    private bool _isOpened;

    /// <summary>
    /// Menu opened once this one has finished closing, then forgotten.
    /// </summary>
    protected IMenu _nextMenu;

    /// <summary>
    /// Raised when the open transition has finished.
    /// </summary>
    public event Action OnCompleteOpenEvent;

    /// <summary>
    /// Raised when the close transition has finished.
    /// </summary>
    public event Action OnCompleteCloseEvent;

    /// <summary>
    /// The live menu of this type; null before its Awake and after its destruction.
    /// </summary>
    public static T Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// True from Open until Close.
    /// </summary>
    public bool IsOpened
    {
        get { return _isOpened; }
    }

    /// <summary>
    /// Set by the menus while a choice or a popup must not be answered twice.
    /// </summary>
    public bool IgnoreInputs { get; set; }

    /// <summary>
    /// Menu to open once this one has finished closing.
    /// </summary>
    public IMenu NextMenu
    {
        get { return _nextMenu; }
        set { _nextMenu = value; }
    }

    #region MonoBehaviour
    protected virtual void Awake()
    {
        _instance = (T)this;
        // The game also reaches its menus as managers, and a menu that hides itself on waking is
        // not found in the scene.
        ManagerSingleton<T>.Instance = (T)this;
        _isOpened = InitiallyOpened;
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
            ManagerSingleton<T>.Instance = null;
        }
    }
    #endregion

    /// <summary>
    /// Marks the menu opened and starts its open transition.
    /// </summary>
    public void Open()
    {
        _isOpened = true;
        OnOpen();
    }

    /// <summary>
    /// Marks the menu closed and starts its close transition.
    /// </summary>
    public void Close()
    {
        _isOpened = false;
        OnClose();
    }

    /// <summary>
    /// Starts the open transition; without one the menu is open at once.
    /// </summary>
    protected virtual void OnOpen()
    {
        OnCompleteOpen();
    }

    /// <summary>
    /// Starts the close transition; without one the menu is closed at once.
    /// </summary>
    protected virtual void OnClose()
    {
        OnCompleteClose();
    }

    /// <summary>
    /// Called when the open transition ends.
    /// </summary>
    protected virtual void OnCompleteOpen()
    {
        if (OnCompleteOpenEvent != null)
        {
            OnCompleteOpenEvent();
        }
    }

    /// <summary>
    /// Called when the close transition ends; opens the chained next menu, if any.
    /// </summary>
    protected virtual void OnCompleteClose()
    {
        if (OnCompleteCloseEvent != null)
        {
            OnCompleteCloseEvent();
        }

        if (_nextMenu != null)
        {
            IMenu next = _nextMenu;
            _nextMenu = null;
            next.Open();
        }
    }
}
