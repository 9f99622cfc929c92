/*
 * Sliding menu that moves by tweening its local position. Enter loads the scene additively unless
 * it is preloaded, and InitializeVars puts the menu at _closedPosition and, outside Versus and
 * Daily modes, tweens it to _openedPosition over 0.1 s, sending OnAnimTweenInFinished at the end.
 * On input it either fades out and requests the next transition or tweens back to closed and sends
 * OnAnimTweenOutFinished. Leave destroys the menu's root unless it is persistent, in which case
 * only input is turned off.
 */
#region

using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

/// <summary>
///     Simple sliding context - used for menu type that should be loaded and unloaded with the context. Can be initially
///     loaded synchronously or additively depending on the "loadAdditive" parameter.
/// </summary>
public class SlidingMenuContextComponent2 : BaseSlidingMenuContextComponent
{
    /// <summary>
    /// Both positions are applied to the menu transform's localPosition, so they are relative to
    /// its parent.
    /// </summary>
    protected Vector3 _closedPosition;
    protected bool _isPersistent;
    protected bool _isPreloaded;
    protected Vector3 _openedPosition;
    /// <summary>
    /// The tweens in this class use a fixed 0.1 s; subclasses such as TopContextComponent use this
    /// value.
    /// </summary>
    protected float _transitionTime;

    public SlidingMenuContextComponent2(string sceneName, float transitionTime, Vector3 openedPosition, Vector3 closedPosition,
        bool isPersistent = false, bool isPreloaded = false)
        : base(sceneName)
    {
        _transitionTime = transitionTime;
        _openedPosition = openedPosition;
        _closedPosition = closedPosition;
        _isPersistent = isPersistent;
        _isPreloaded = isPreloaded;
    }

    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        // A preloaded scene is already in place, so only the base Enter runs.
        if (!_isPreloaded)
        {
            Application.LoadLevelAdditive(_sceneName);
        }
        return base.Enter(aActionTaskUid);
    }

    protected override void Run(float aDeltaTime)
    {
        base.Run(aDeltaTime);
    }

    protected override void InitializeVars()
    {
        base.InitializeVars();

        if (_menuGameObject)
        {
            _baseMenu.InputSelected += InputSelectedHandler;
            _menuGameObject.transform.localPosition = _closedPosition;

            // In Versus or Daily mode the menu stays at the closed position, with no tween or
            // sound.
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Versus &&
                UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Daily)
            {
                HOTween.To(_menuGameObject.transform, 0.1f, new TweenParms().Prop("localPosition", _openedPosition).
                                                                             Ease(EaseType.EaseOutExpo).
                                                                             OnComplete(() => _menuGameObject.SendMessage("OnAnimTweenInFinished")));
                MenuSoundHelper.PlaySlideSFX();
            }
        }
        else
        {
            // When the base found no menu, the object tagged Menu and named scene name plus "Menu"
            // is used, for example "SettingsMenu" for scene "Settings"; the first match wins.
            GameObject[] tagRootObjects = GameObject.FindGameObjectsWithTag("Menu");
            foreach (Object g in tagRootObjects)
            {
                if (g.name == _sceneName + "Menu")
                {
                    _menuGameObject = (GameObject) g;
                    break;
                }
            }
            if (!_menuGameObject)
            {
                Debug.LogWarning("Root object for scene " + _sceneName + " not found. Should be called '" + _sceneName + "Menu'.");
            }
        }
    }

    protected override GameFlowSystem.TaskHandle Leave(uint aActionTaskUid)
    {
        // Destroying the root parent also removes other objects placed under the same root.
        if (!_isPersistent)
        {
            // destroy the root parent (context can have more than one scene like achieved medal etc)
            Object.Destroy(GameObjectExtension.GetRootParent(_menuGameObject));
        }
        else
        {
            // We should dézactivate input not handle by the context
            InputAvailable = false;
        }
        return base.Leave(aActionTaskUid);
    }

    override protected bool InputSelectedHandler(MonoBehaviour sender, BaseMenu.MenuInputEventArgs arg)
    {
        // Input currently in transition - then ignore. Make sure we were able to consume the input otherwise let
        // it bubble.
        if (base.InputSelectedHandler(sender, arg) == false)
            return false;

        // request step out to back context
        if (_fadeNextOutTransition)
        {
            // Fades out over 0.3 s and requests the transition once the fade completes.
            Fader.FadeOut(0.3f,
                          () =>
                          UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, _nextContextID, _nextTransitionID));
        }
        else
        {
            // Tweens closed over 0.1 s; the transition is requested by whatever handles
            // OnAnimTweenOutFinished, as MapContextComponent's handler does.
            HOTween.To(_menuGameObject.transform, 0.1f, new TweenParms().Prop("localPosition", _closedPosition).
                                                                         Ease(EaseType.EaseInCirc).
                                                                         OnComplete(() => _menuGameObject.SendMessage("OnAnimTweenOutFinished")));
            MenuSoundHelper.PlayCloseSFX();
        }
        return true;
    }

    override protected void MenuEventHandler(MonoBehaviour sender, BaseMenu.MenuEventArgs arg)
    {
        base.MenuEventHandler(sender, arg);
    }
}
