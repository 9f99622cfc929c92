using UnityEngine;
using GameFlowSystem;

/// <summary>
/// This is the base class for all sliding context
/// </summary>
public class BaseSlidingMenuContextComponent : ContextComponent
{
    #region Properties

    // the scene name
    protected string _sceneName;

    /// <summary>
    /// This stays null until InitializeVars finds the menu object. The InputAvailable getter reads
    /// it without a null check, so it must not be read before initialization.
    /// </summary>
    protected BaseMenu _baseMenu;

    protected GameObject _menuGameObject;

    // InputAvailable flag to determine if the user can interact with buttons
    private bool _inputAvailableDoNotReferToThisVariableDirectly = false;

    // the boolean to decide if we should fadeout during the transition
    protected bool _fadeNextOutTransition = false;
    
    // Next Context ID
    protected uint _nextContextID;

    // Next Transition ID
    protected uint _nextTransitionID;

    // Is the context componenet initialized
    protected bool _initialized;

    // Is the transition a back transition
    protected bool _backTransition;

    #endregion // Properties
    
    #region Getter

    /// <summary>
    /// The getter syncs from the menu, so the BaseMenu value wins over the local copy. The setter
    /// pushes the value to the menu when one exists.
    /// </summary>
    public bool     InputAvailable  // a flag to determine if the user can interact with buttons
    {
        get { 
            if (_baseMenu.InputAvailable != _inputAvailableDoNotReferToThisVariableDirectly)
            {
                _inputAvailableDoNotReferToThisVariableDirectly = _baseMenu.InputAvailable;
            }
            
            return _inputAvailableDoNotReferToThisVariableDirectly; 
        }

        set { 
            _inputAvailableDoNotReferToThisVariableDirectly = value;

            if (_baseMenu != null)
            {
                _baseMenu.InputAvailable = value;
            }
        }
    }

    public      bool    FadeNextOutTransition
    {
        get { return _fadeNextOutTransition; }
        set { _fadeNextOutTransition = value; }
    }
    #endregion // Getter

    #region Constructors
    public BaseSlidingMenuContextComponent(string sceneName)
    {
        _sceneName = sceneName;

        // enter and leave tasks are waited by the transition
        SetActionTaskCount(ContextAction.eEnter,    1);
        // One task for each action, so the transition waits on enter and on leave.
        SetActionTaskCount(ContextAction.eLeave,    1);

        // Run is called only while entered, and that is where the menu is looked up.
        this.RunScope = ContextRunScope.eRunWhenEntered;
    }
    #endregion

    #region Context
    protected override TaskHandle Enter(uint aActionTaskUid)
	{
        if (_baseMenu)
        {
            // Removing the handler before adding it keeps re-entry from subscribing it twice.
            _baseMenu.OnEvent -= MenuEventHandler;
            _baseMenu.OnEvent += MenuEventHandler;
        }

        // Forces Run to look the menu up again on every entry.
        _initialized = false;

        // disable input
        InputAvailable = false;

        // do not fade anything by default
        _fadeNextOutTransition = false;

        return Domain.DoneTaskHandle;
    }

    /// <summary>
	/// Run the specified aDeltaTime.
	/// </summary>
	/// <param name="aDeltaTime">A delta time.</param>
    protected override void Run(float aDeltaTime)
	{
        // The scene may load after Enter returns, so the lookup is retried every frame until it
        // succeeds.
        if (!_initialized)
        {
            InitializeVars();
        }
    }

    /// <summary>
    /// Initializes all the variables needed for the component
    /// </summary>
    protected virtual void InitializeVars()
    {
        // Find the to be activate scene name
        GameObject[] menuGameObjs = GameObject.FindGameObjectsWithTag(GameConst.kTagMenu);

        foreach (GameObject go in menuGameObjs)
        {
            // The menu object must be named as the scene name followed by "Menu" and carry the
            // Menu tag.
            if (go.name == _sceneName + "Menu")
            {
                _menuGameObject = go;
                break; // found our object
            }
        }
        
        if (_menuGameObject)
        {
            _baseMenu = _menuGameObject.GetComponent<BaseMenu>();
            // Unsubscribing first stops a double subscription when Enter has already hooked the
            // same menu.
            _baseMenu.OnEvent -= MenuEventHandler;
            _baseMenu.OnEvent += MenuEventHandler;
            _baseMenu.AssociatedContextComponent = this;

            _initialized = true;

            // Intitalize Input locked
            InputAvailable = false;

            // Intitalize Fading
            FadeNextOutTransition = false;
        }
        else
        {
            // While the object is missing, this counts the frames that failed to find it.
            _baseMenuFindErrorCounter++;
        }
    }

    /// <summary>
    /// Leave the menu task gracefully
    /// </summary>
    /// <param name="aActionTaskUid"></param>
    /// <returns></returns>
    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        // remove all event signed
        if (_baseMenu != null)
        {
            _baseMenu.OnEvent -= MenuEventHandler;
        }

        return base.Leave(aActionTaskUid);
    }
    #endregion // Context

    /// <summary>
    /// Handles input selection
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="arg"></param>
    /// <returns></returns>
    protected virtual bool InputSelectedHandler(MonoBehaviour sender, BaseMenu.MenuInputEventArgs arg)
    {
        // The guard blocks a second selection. Input stays off until the next tween-in ends.
        if (InputAvailable == false)
        {
            return false;
        }
        
        InputAvailable = false;
        _nextContextID = arg.ContextID;
        _nextTransitionID = arg.TransitionID;
        _backTransition = arg.BackTransition;
        
        return true;
    }

    /// <summary>
    /// Handler for all BackMenu events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="arg"></param>
    protected virtual void MenuEventHandler(MonoBehaviour sender, BaseMenu.MenuEventArgs arg)
    {
        switch (arg.EventString)
        {
            // Input is enabled only after the enter animation, and a faded-out screen is faded
            // back in.
            case "OnAnimTweenInFinished":
                InputAvailable = true;
                if (Fader.IsFadedOut())
                {
                    Fader.FadeIn(0.3f, null);
                }
                break;
            case "OnAnimTweenOutFinished":
                // Navigation starts only after the exit animation finishes, using the target saved
                // in InputSelectedHandler.
                if (_backTransition)
                {
                    UnityService<GameFlowService>.Instance.RequestBackTransition(0, _nextContextID, 0);
                }
                else
                {
                    UnityService<GameFlowService>.Instance.RequestTransition(0, _nextContextID, _nextTransitionID, true);
                }
                
                break;
        }
    }

    #region Private Data

    // counter of failed attempts to find the base menu
    private uint _baseMenuFindErrorCounter;
    #endregion // Private Data
}
