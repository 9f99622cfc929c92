/*
 * Base for top-level menu contexts that stay loaded between visits. Enter re-subscribes menu
 * events, resets replay and restart state and forces _isPersistent to true, so Leave only disables
 * input. Subclasses call ProcessMenuLoadedOnEnter to tween an existing menu open, or
 * ProcessMenuNotLoadedOnEnter to load the main scene and any extra scenes not yet present. Run
 * only initializes, and initialization also shows or hides the settings button by game mode.
 */
#region

using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

#endregion

public class TopContextComponent : SlidingMenuContextComponent2
{
    protected List<string> _additionalSceneNames;
    protected bool _fadeOnce = true;
    protected TopMenu _topMenu;

    public TopContextComponent(string sceneName, List<string> additionalSceneNames, float transitionTime,
        Vector3 openedPosition, Vector3 closedPosition, bool isPersistent = false)
        : base(sceneName, transitionTime, openedPosition, closedPosition, isPersistent)
    {
        _additionalSceneNames = additionalSceneNames;
    }

    protected bool IsMenuLoaded()
    {
        if (_menuGameObject != null)
            return true;
        return false;
    }

    /// <summary>
    /// Does not call base.Enter, so the additive load in SlidingMenuContextComponent2 is skipped
    /// and loading is left to ProcessMenuNotLoadedOnEnter.
    /// </summary>
    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        if (_baseMenu)
        {
            // Removing before adding keeps a single subscription across repeated entries.
            _baseMenu.OnEvent -= MenuEventHandler;
            _baseMenu.OnEvent += MenuEventHandler;
        }

        UnityService<TransientDataManager>.Instance.ReplayedLevelNumber = -1;
        UnityService<TransientDataManager>.Instance.CurrentRestartMode = TransientDataManager.RestartMode.None;

        // Overrides the constructor value, so Leave never destroys a top menu.
        _isPersistent = true;
        return Domain.DoneTaskHandle;
    }

    protected void ProcessMenuLoadedOnEnter()
    {
        if (_topMenu != null)
            _topMenu.EnableSettingsButton(true, _transitionTime);

        // Unlike the base class, the open tween here lasts _transitionTime.
        HOTween.To(_menuGameObject.transform, _transitionTime, new TweenParms().Prop("localPosition", _openedPosition).
                                                                                Ease(EaseType.EaseOutExpo).
                                                                                OnComplete(() => _menuGameObject.SendMessage("OnAnimTweenInFinished")));
    }

    protected void ProcessMenuNotLoadedOnEnter()
    {
        // Clearing _initialized makes Run call InitializeVars again to find the menu in the newly
        // loaded scene.
        _initialized = false;
        InputAvailable = false;
        _fadeOnce = true;

        // Non-additive load replaces the current scene; extra scenes are then added on top of it.
        Application.LoadLevel(_sceneName);

        // Handling additional scenes
        foreach (string additionnalSceneName in _additionalSceneNames)
        {
            // An extra scene is loaded only if no Menu-tagged object is named after it plus
            // "Menu", for example "ShopMenu" for scene "Shop".
            bool alreadyLoaded = false;
            GameObject[] tagRootObjects = GameObject.FindGameObjectsWithTag("Menu");
            foreach (UnityEngine.Object g in tagRootObjects)
            {
                if (g.name == additionnalSceneName + "Menu")
                {
                    alreadyLoaded = true;
                    break;
                }
            }

            if (!alreadyLoaded)
                Application.LoadLevelAdditive(additionnalSceneName);
        }
    }

    protected override void Run(float aDeltaTime)
    {
        // Does not call base.Run; each frame only retries initialization until _initialized is
        // set.
        if (!_initialized)
            InitializeVars();
    }

    protected override void InitializeVars()
    {
        base.InitializeVars();

        if (_menuGameObject)
        {
            _topMenu = _menuGameObject.GetComponent<TopMenu>();
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Versus &&
                UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Daily)
            {
                if (_topMenu != null)
                    _topMenu.EnableSettingsButton(true, _transitionTime);
            }
            else
            {
                if (_topMenu != null)
                    _topMenu.EnableSettingsButton(false, 0.01f);
            }
        }
    }

    override protected bool InputSelectedHandler(MonoBehaviour sender, BaseMenu.MenuInputEventArgs arg)
    {
        if (base.InputSelectedHandler(sender, arg) == false)
            return false;

        // The settings button is hidden over _transitionTime only when sliding out, not when
        // fading out.
        if (!_fadeNextOutTransition && _topMenu != null)
            _topMenu.EnableSettingsButton(false, _transitionTime);

        return true;
    }
}
