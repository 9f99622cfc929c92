using UnityEngine;
using GameFlowSystem;

/// <summary>
/// This is the context component that shows the gender selection menu
/// </summary>
public class GenderSelectionContextComponent : BaseSlidingMenuContextComponent
{
    #region Private Data

    ///
    /// Object designed to handle our tweener
    ///
    private UITweener               _enterTweener;
    private UITweener               _exitTweener;
    /// <summary>
    /// Defaults to an additive load, which keeps the scenes already loaded.
    /// </summary>
    private bool                    _loadAdditive = true;
    
    #endregion // Private Data

    #region Constructors

    /// <see cref="GenderSelectionContextComponent"/> class constructor
    public GenderSelectionContextComponent(string sceneName, bool loadAdditive = true)
	: base(sceneName)
    {
        // we want the entry to be waited by the transition system.
        SetActionTaskCount(ContextAction.eEnter, 1);
        SetActionTaskCount(ContextAction.eLeave, 1);

        // The base constructor already sets this, so repeating it here does nothing new.
        this.RunScope = ContextRunScope.eRunWhenEntered;
        _loadAdditive = loadAdditive;
    }
    #endregion // Constructors

    #region Context

    /// <summary>
    /// Enter our context
    /// </summary>
    /// <param name="aActionTaskUid"></param>
    /// <returns></returns>
    protected override TaskHandle Enter(uint aActionTaskUid)
    {
		if (_loadAdditive)
		{
	        // The load completes on a later frame, which is why the base Run keeps retrying the
	        // menu lookup.
	        Application.LoadLevelAdditive(_sceneName);
		}
		else
		{
			Application.LoadLevel(_sceneName);
		}

        return base.Enter(aActionTaskUid);
    }

    /// <summary>
    /// Run thru our context
    /// </summary>
    /// <param name="aDeltaTime">A delta time.</param>
	protected override void Run(float aDeltaTime)
	{
        base.Run(aDeltaTime);
    }

    /// <summary>
    /// Initializes all the variables needed for the component
    /// </summary>
    protected override void InitializeVars()
    {
        base.InitializeVars();

        if (_menuGameObject)
        {
            // Added without removing first, so a repeated InitializeVars on the same menu
            // subscribes twice.
            _baseMenu.InputSelected += InputSelectedHandler;

            // Find the to be activate scene name
            GameObject[] menuGameObjs = GameObject.FindGameObjectsWithTag(GameConst.kTagMenuSlideCamera);
            Camera followCamera = null;
            
            foreach (GameObject go in menuGameObjs)
            {
                // The camera must be named "MovingCamera" and tagged MenuSlideCamera. Otherwise
                // followCamera stays null, and no tweeners are searched.
                if (go.name == "MovingCamera")
                {
                    followCamera = go.camera;
                }
            }

            UITweener[] tweeners = followCamera != null ? followCamera.GetComponents<UITweener>() : new UITweener[0];
            
            foreach (UITweener tween in tweeners)
            {
                // This finds the enter and exit tweens by their group IDs from GameConst.
                if (tween.tweenGroup == GameConst.kSlidingMenuContextComponentEnterTweenGroup)
                {
                    _enterTweener = tween;
                }
                else if (tween.tweenGroup == GameConst.kSlidingMenuContextComponentExitTweenGroup)
                {
                    _exitTweener = tween;
                }
            }

            // Playing the enter tween eventually sends OnAnimTweenInFinished, which enables input.
            if (_enterTweener != null)
            {
                _enterTweener.Play(true);
            }
        }
    }

    /// <summary>
    /// Leave the menu task gracefully
    /// </summary>
    /// <param name="aActionTaskUid"></param>
    /// <returns></returns>
    protected override TaskHandle Leave(uint aActionTaskUid)
    {
        // The additively loaded menu object is removed here, because loading the next scene
        // additively would not unload it.
        Object.Destroy(_menuGameObject);
        
        return base.Leave(aActionTaskUid);
    }

    #endregion // Context

    /// <summary>
    /// Handles input selection
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="arg"></param>
    /// <returns></returns>
    protected override bool InputSelectedHandler(MonoBehaviour sender, BaseMenu.MenuInputEventArgs arg)
    {
        if (base.InputSelectedHandler(sender, arg) == false)
        {
            return false;
        }
        
        if (_fadeNextOutTransition)
        {
            // On the fade path, the transition is requested directly inside the fade callback,
            // with no exit tween. The golfer is built from the saved customization only when the
            // target is the main menu.
            Fader.FadeOut(1.0f, delegate()
            {
                if(arg.ContextID == (uint)GameFlowContextGroup.ContextID.Main)
                {
					ManagerSingleton<LevelManager>.Instance.CreateGolferFromCustomization(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts());
					
					if(ManagerSingleton<AmbianceManager>.Instance != null)
					{
						ManagerSingleton<AmbianceManager>.Instance.EnableCurrentMainLight(true);
					}
                }
				
	            UnityService<GameFlowService>.Instance.RequestTransition(0, _nextContextID, _nextTransitionID, true);
            });
        }
        else
        {
            // Without a fade, the exit tween runs. Its OnAnimTweenOutFinished event in the base
            // handler then requests the transition.
            _exitTweener.enabled = true;
            _exitTweener.Play(true);
        }
        
        return true;
    }

    /// <summary>
    /// Handler for all BackMenu events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="arg"></param>
    protected override void MenuEventHandler(MonoBehaviour sender, BaseMenu.MenuEventArgs arg)
    {

        // handle animation tween in or out
        base.MenuEventHandler(sender, arg);
    }
}
