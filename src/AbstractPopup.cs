using System;
using UnityEngine;

/// <summary>
/// Base of the popups shown by MessagePopup and FeedbackPopup. A popup is initialised once, then
/// opened and closed with a transition that subclasses run in OnOpen/OnClose; the end of each
/// transition raises its complete event.
/// </summary>
public class AbstractPopup : MonoBehaviour
{
    /// <summary>
    /// Duration of the open and close transitions, in seconds.
    /// </summary>
    public float TransitionTime = 0.3f;

    private bool _isInit;
    private bool _isOpened;

    /// <summary>
    /// Raised when the open transition has finished.
    /// </summary>
    public event Action OnCompleteOpenEvent;

    /// <summary>
    /// Raised when the close transition has finished.
    /// </summary>
    public event Action OnCompleteCloseEvent;

    /// <summary>
    /// True once Init has run.
    /// </summary>
    public bool IsInit
    {
        get { return _isInit; }
    }

    /// <summary>
    /// True from Open until Close or QuickHide.
    /// </summary>
    public bool IsOpened
    {
        get { return _isOpened; }
    }

    /// <summary>
    /// Prepares the popup; subclasses look up their widgets, then call this.
    /// </summary>
    public virtual void Init()
    {
        _isInit = true;
    }

    /// <summary>
    /// Marks the popup opened and starts its open transition.
    /// </summary>
    public void Open()
    {
        _isOpened = true;
        OnOpen();
    }

    /// <summary>
    /// Marks the popup closed and starts its close transition.
    /// </summary>
    public void Close()
    {
        _isOpened = false;
        OnClose();
    }

    /// <summary>
    /// Marks the popup closed at once, with no transition and no event: another popup takes its
    /// place on screen.
    /// </summary>
    public void QuickHide()
    {
        _isOpened = false;
    }

    /// <summary>
    /// Starts the open transition; without one the popup is open at once.
    /// </summary>
    protected virtual void OnOpen()
    {
        OnCompleteOpen();
    }

    /// <summary>
    /// Starts the close transition; without one the popup is closed at once.
    /// </summary>
    protected virtual void OnClose()
    {
        OnCompleteClose();
    }

    /// <summary>
    /// Called when the open transition ends.
    /// </summary>
    protected void OnCompleteOpen()
    {
        if (OnCompleteOpenEvent != null)
        {
            OnCompleteOpenEvent();
        }
    }

    /// <summary>
    /// Called when the close transition ends.
    /// </summary>
    protected void OnCompleteClose()
    {
        if (OnCompleteCloseEvent != null)
        {
            OnCompleteCloseEvent();
        }
    }
}
