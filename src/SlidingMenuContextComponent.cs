/*
 * Sliding menu context that loads its scene on Enter, additively or replacing the current one per
 * the constructor flag. On initialization it looks for a MenuSlideCamera-tagged object named
 * MovingCamera, takes its enter and exit UITweeners by tween group, then plays the enter tween.
 * Selected input either fades out and requests the next transition or plays the exit tween. Leave
 * destroys the menu object.
 */
#region

using System;
using Holoville.HOTween;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

/// <summary>
///     Simple sliding context - used for menu type that should be loaded and unloaded with the context. Can be initially
///     loaded synchronously or additively depending on the "loadAdditive" parameter.
/// </summary>
public class SlidingMenuContextComponent : BaseSlidingMenuContextComponent
{
    /// <summary>
    /// Picked by tweenGroup on the MovingCamera; either can stay null, and each use checks for
    /// that.
    /// </summary>
    private UITweener _enterTweener;
    private UITweener _exitTweener;
    /// <summary>
    /// The initializer value is always replaced by the constructor argument.
    /// </summary>
    private readonly bool _loadAdditive = true;

    public SlidingMenuContextComponent(string sceneName, bool loadAdditive = true)
        : base(sceneName)
    {
        // One action task each for enter and leave, and the context runs only while entered.
        SetActionTaskCount(GameFlowSystem.ContextAction.eEnter, 1);
        SetActionTaskCount(GameFlowSystem.ContextAction.eLeave, 1);
        RunScope = GameFlowSystem.ContextRunScope.eRunWhenEntered;

        _loadAdditive = loadAdditive;
    }

    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        // LoadLevelAdditive keeps the objects already in the scene, while LoadLevel replaces them.
        if (_loadAdditive)
            Application.LoadLevelAdditive(_sceneName);
        else
            Application.LoadLevel(_sceneName);
        return base.Enter(aActionTaskUid);
    }

    protected override void Run(float aDeltaTime)
    {
        base.Run(aDeltaTime);
    }

    protected override void InitializeVars()
    {
        base.InitializeVars();

        // Everything below runs only when the base found the menu object; the input handler is
        // subscribed here, so input is not handled before that.
        if (_menuGameObject)
        {
            _baseMenu.InputSelected += InputSelectedHandler;

            GameObject[] allGameObjects = GameObject.FindGameObjectsWithTag("MenuSlideCamera");
            Camera movingCamera = null;
            // If several tagged objects are named MovingCamera, the last one found wins.
            for (int i = 0; i < allGameObjects.Length; ++i)
                if (allGameObjects[i].name == "MovingCamera")
                    movingCamera = allGameObjects[i].camera;

            // The warning does not stop execution; when no camera was found, no tweeners are
            // searched.
            if (movingCamera == null)
            {
                Error.AddWarning("Services",
                                 "SlidingMenuContextComponent.InitializeVars - Cannot find object called \"MovingCamera\" in scene ", this,
                                 Error.Severity.Warning);
            }

            // With no camera the array is empty, so both tweeners stay null and both warnings
            // below are raised.
            UITweener[] tweeners = movingCamera != null ? movingCamera.GetComponents<UITweener>() : new UITweener[0];
            foreach (UITweener curTweener in tweeners)
            {
                // If several tweeners share a group, the last one in the list wins.
                if (curTweener.tweenGroup == 1567)
                    _enterTweener = curTweener;
                else if (curTweener.tweenGroup == 1568)
                    _exitTweener = curTweener;
            }

            if (_enterTweener == null)
            {
                Error.AddWarning("Services",
                                 "SlidingMenuContextComponent.InitializeVars - Cannot find UITweener object with tween group : " + 1567, this,
                                 Error.Severity.NonBlocking);
            }

            if (_exitTweener == null)
            {
                Error.AddWarning("Services",
                                 "SlidingMenuContextComponent.InitializeVars - Cannot find UITweener object with tween group : " + 1568, this,
                                 Error.Severity.NonBlocking);
            }

            // Activate the tweener by enter the sliding menu.
            if (_enterTweener != null)
                _enterTweener.Play(true);
            MenuSoundHelper.PlaySlideSFX();
        }
    }

    /// <summary>
    /// Only the menu object is destroyed; other objects loaded with the scene are left.
    /// </summary>
    protected override GameFlowSystem.TaskHandle Leave(uint aActionTaskUid)
    {
        // destroy the loaded scene
        Object.Destroy(_menuGameObject);
        return base.Leave(aActionTaskUid);
    }

    /// <summary>
    /// Returns false when the base refused the input so it can bubble, and true once this context
    /// has acted on it.
    /// </summary>
    override protected bool InputSelectedHandler(MonoBehaviour sender, BaseMenu.MenuInputEventArgs arg)
    {
        // Input currently in transition - then ignore. Make sure we were able to consume the input otherwise let
        // it bubble.
        if (base.InputSelectedHandler(sender, arg) == false)
            return false;

        // request step out to back context
        if (_fadeNextOutTransition)
        {
            // Fades out over one second and requests the transition from the fade's completion
            // callback.
            Fader.FadeOut(1.0f,
                          () => UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, _nextContextID, _nextTransitionID));
        }
        else
        {
            if (_exitTweener != null)
            {
                _exitTweener.enabled = true;
                _exitTweener.Play(true);
                MenuSoundHelper.PlayCloseSFX();
            }
            else
            {
                Error.AddWarning("Services",
                                 "SlidingMenuContextComponent.InputSelectedHandler - _exitTweener is null, cneed UIPLayTween. We should not be in this case", this,
                                 Error.Severity.NonBlocking);
            }
        }
        return true;
    }

    override protected void MenuEventHandler(MonoBehaviour sender, BaseMenu.MenuEventArgs arg)
    {
        base.MenuEventHandler(sender, arg);
    }
}
