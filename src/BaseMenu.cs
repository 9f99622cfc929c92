/*
 * Base behaviour for menus. Subclasses call RequestContextTransition or RequestBackTransition,
 * which can fade out while input is disabled and then report the target context to the
 * InputSelected handler. Update runs two countdowns. One marks the IAP shop button available 0.25
 * s after the tween-in finishes. The other re-enables input 0.25 s after the app resumes with a
 * Facebook login pending. The tween finish hooks also forward named events to OnEvent.
 */
using System;
using UnityEngine;
using GameFlowSystem;

public class BaseMenu : MonoBehaviour
{
    public class MenuInputEventArgs : EventArgs
    {
        public uint ContextID
        {
            get;
            set;
        }

        public uint TransitionID
        {
            get;
            set;
        }

        public bool BackTransition
        {
            get;
            set;
        }
    }

    public class MenuEventArgs : EventArgs
    {
        public string EventString
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The bool result of the handler is not read by this class.
    /// </summary>
    public delegate bool MenuInputHandler(MonoBehaviour sender, MenuInputEventArgs arg);
    public MenuInputHandler InputSelected;

    public delegate void MenuEventHandler(MonoBehaviour sender, MenuEventArgs arg);
    public MenuEventHandler OnEvent;

    /// <summary>
    /// Backs InputAvailable; a faded transition request is ignored while this is false.
    /// </summary>
    bool _inputAvailable = false;
    public bool InputAvailable
    {
        get
        {
            return _inputAvailable;
        }

        set
        {
            _inputAvailable = value;
        }
    }

    ContextComponent _contextComponent;
    public ContextComponent AssociatedContextComponent
    {
        get { return _contextComponent; }
        set { _contextComponent = value; }
    }

    /// <summary>
    /// Set to InputTimerEnableDelay when the tween-in finishes; while it is positive, Update
    /// decrements it, and once it drops below zero the IAP shop button is marked available.
    /// </summary>
    float _IAPAvailabilityTimer = 0f;

    const float InputTimerEnableDelay = 0.25f;

    bool _facebookLoginPending = false;
    public bool FacebookLoginPending
    {
        get
        {
            return _facebookLoginPending;
        }

        set
        {
            _facebookLoginPending = value;
        }
    }

    /// <summary>
    /// Armed by OnApplicationPause on resume when a Facebook login is pending; input comes back
    /// once it drops below zero.
    /// </summary>
    float _reenableInputTimer = 0f;

    protected virtual void Update()
    {
        if (_IAPAvailabilityTimer > 0f)
        {
            _IAPAvailabilityTimer -= Time.deltaTime;
            // Example: 0.25 with frames of 0.1 s gives 0.15, 0.05, then -0.05, so the button
            // becomes available on the third frame and the timer stops counting.
            if (_IAPAvailabilityTimer < 0f)
            {
                UnityService<TransientDataManager>.Instance.IAPShopMenuButtonAvailable = true;
            }
        }

        if(_reenableInputTimer > 0f )
        {
            _reenableInputTimer -= Time.deltaTime;
            if ( _reenableInputTimer < 0f )
            {
                SetInputEnabled(true);
            }
        }
    }

    protected virtual void LateUpdate()
    {
     
    }

    protected virtual void OnApplicationPause(bool pause)
    {
        if(!pause && _facebookLoginPending)
        {
            _reenableInputTimer = InputTimerEnableDelay;
        }
    }

    /// <summary>
    /// Subclasses may override this; the base version only stores the flag.
    /// </summary>
    public virtual void SetInputEnabled(bool enabled)
    {      
        InputAvailable = enabled;
    }

    protected void RequestContextTransition(GameFlowContextGroup.ContextID newContextID, bool doFadeTransition = true)
    {
        // With a fade, the request is dropped when input is already disabled, so a second press
        // cannot start another fade. Input stays off for the 0.3 s fade and is turned back on just
        // before the handler runs.
        if (doFadeTransition)
        {
            if (InputAvailable)
            {
                SetInputEnabled(false);
                Fader.FadeOut(0.3f, () =>
                {
                    SetInputEnabled(true);
                    SendMenuInputSelectedOnContextTransition(newContextID);
                });
            }
        }
        else
        {
            SendMenuInputSelectedOnContextTransition(newContextID);
        }
    }

    private void SendMenuInputSelectedOnContextTransition(GameFlowContextGroup.ContextID newContextID)
    {
        // Hides the IAP shop button; the next tween-in starts its timer again.
        UnityService<TransientDataManager>.Instance.IAPShopMenuButtonAvailable = false;

        MenuInputEventArgs args = new MenuInputEventArgs();
        args.ContextID = (uint)newContextID;
        // InputSelected is invoked without a null check, so it must be assigned before a
        // transition is requested.
        InputSelected(this, args);
    }

    /// <summary>
    /// The default of 0 (no context) leaves the choice of destination to the flow handler.
    /// </summary>
    protected void RequestBackTransition(GameFlowContextGroup.ContextID previousContextID = 0, bool doFadeTransition = true)
    {
        // Same gating and 0.3 s fade as RequestContextTransition, but the args carry
        // BackTransition = true.
        if (doFadeTransition)
        {
            if (InputAvailable)
            {
                SetInputEnabled(false);
                Fader.FadeOut(0.3f, () =>
                {
                    SetInputEnabled(true);
                    SendMenuInputSelectedOnBackTransition(previousContextID);
                });
            }
        }
        else
        {
            SendMenuInputSelectedOnBackTransition(previousContextID);
        }
    }       
    
    private void SendMenuInputSelectedOnBackTransition(GameFlowContextGroup.ContextID previousContextID)
    {
        UnityService<TransientDataManager>.Instance.IAPShopMenuButtonAvailable = false;

        MenuInputEventArgs args = new MenuInputEventArgs();
        // The enum value, 0 by default, is passed through as a uint.
        args.ContextID = (uint)previousContextID;
        args.BackTransition = true;
        InputSelected(this, args);
    }

    protected virtual void OnAnimTweenInFinished()
    {
        // Restarts the IAP countdown so the shop button appears 0.25 s after the menu has tweened
        // in.
        _IAPAvailabilityTimer = InputTimerEnableDelay;

        if (OnEvent != null)
        {
            MenuEventArgs args = new MenuEventArgs();
            // The event string is the name of the hook, so listeners can tell the in and out
            // events apart.
            args.EventString = "OnAnimTweenInFinished";
            OnEvent(this, args);
        }
    }

    protected virtual void OnAnimTweenOutFinished()
    {
        if (OnEvent != null)
        {
            MenuEventArgs args = new MenuEventArgs();
            args.EventString = "OnAnimTweenOutFinished";
            OnEvent(this, args);
        }
    }
}
