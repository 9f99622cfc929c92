/*
 * Map menu context. Enter forces SinglePlayer mode and reuses or loads the menu like other top
 * contexts. Run fades in only after the map scroller has placed itself and loaded every image,
 * then tells the map once per entry that it may start network requests. MenuEventHandler replaces
 * the base handler without calling it, turning tween-end events into the pending forward or back
 * transition.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class MapContextComponent : TopContextComponent
{
    /// <summary>
    /// Reset in Enter and set the first frame the menu is loaded whether or not requests were
    /// enabled, so a login that finishes later in the same visit does not enable them.
    /// </summary>
    private bool _startedNetworkRequests;

    public MapContextComponent(string sceneName, List<string> additionalSceneNames, float transitionTime,
        Vector3 openedPosition, Vector3 closedPosition, bool isPersistent = false)
        : base(sceneName, additionalSceneNames, transitionTime, openedPosition, closedPosition, isPersistent)
    {
    }

    protected override GameFlowSystem.TaskHandle Enter(uint aActionTaskUid)
    {
        base.Enter(aActionTaskUid);

        _startedNetworkRequests = false;
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;

        if (IsMenuLoaded() && !InputAvailable)
        {
            _menuGameObject.transform.localPosition = _closedPosition;

            // The open course-select popup is restored only when not coming back from a finished
            // or quit single-player hole.
            if (_topMenu != null && !UnityService<TransientDataManager>.Instance.FinishedSinglePlayerHole &&
                !UnityService<TransientDataManager>.Instance.OnQuitSinglePlayerHole)
                //State before entering : Course Select Popup is opened
                if (((MapMenu) _topMenu).IsCourseSelectMenuPopupOpen)
                    ((MapMenu) _topMenu).EnableCourseSelectPopupMenu(true);

            if (_topMenu != null && ((MapMenu) _topMenu).CourseSelectPopup != null &&
                (UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) ==
                 (uint) GameFlowContextGroup.ContextID.DownloadCourse))
                ((MapMenu) _topMenu).CourseSelectPopup.EnableAllButtonsInMenu(true);


            ProcessMenuLoadedOnEnter();
            InputAvailable = true;
        }
        else
        {
            ProcessMenuNotLoadedOnEnter();
        }
        return Domain.DoneTaskHandle;
    }

    protected override void Run(float aDeltaTime)
    {
        base.Run(aDeltaTime);

        if (IsMenuLoaded())
        {
            // Until both map checks pass the screen stays faded out; MapIsReady is called once,
            // together with the fade.
            if (_fadeOnce && ManagerSingleton<MapScrollingManager>.Instance.UpdatePositionDone &&
                ManagerSingleton<MapScrollingManager>.Instance.AllImagesLoaded)
            {
                Fader.FadeIn(0.3f);
                _fadeOnce = false;
                MapMenu.Instance.MapIsReady();
            }

            if (!_startedNetworkRequests)
            {
                _startedNetworkRequests = true;

                if (_topMenu != null && LogInManager.Instance.IsDone)
                    ((MapMenu) _topMenu).SetReadyForNetworkRequests();
            }
        }
    }

    /// <summary>
    /// Does not call the base handler; only the two tween-end events are handled and any other
    /// event is ignored.
    /// </summary>
    override protected void MenuEventHandler(MonoBehaviour sender, BaseMenu.MenuEventArgs arg)
    {
        switch (arg.EventString)
        {
            case "OnAnimTweenInFinished":
            {
                InputAvailable = true;

                // Fades in here only if still faded out and all images are loaded; otherwise the
                // check in Run does it later.
                if (Fader.IsFadedOut() && ManagerSingleton<MapScrollingManager>.Instance.AllImagesLoaded)
                    Fader.FadeIn(0.3f);
                break;
            }
            case "OnAnimTweenOutFinished":
            {
                // A back transition passes _nextContextID with transition id 0, while a forward
                // one uses _nextTransitionID.
                if (_backTransition)
                    UnityService<GameFlowService>.Instance.RequestBackTransition(GameFlowContextGroup.kContextGroupID, _nextContextID, 0);
                else
                    UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, _nextContextID,
                                                                             _nextTransitionID);
                break;
            }
        }
    }
}
