/*
 * Runs a level-loading context as a per-frame state machine. Enter picks a starting state from the
 * previous context uid and the transient restart mode, and Run advances that state on each frame.
 * On the full path it fades in, loads the level's scenes additively, then loads "LevelCommons",
 * waits for the level and simulation managers, fades out and moves to Playing or Replay. Fader
 * callbacks set _state later, so the Waiting state parks the machine until a fade finishes.
 * _asyncOperations holds the current batch of scene loads, which the completion check and the
 * progress helpers both read.
 */
using System.Collections.Generic;
using GameFlowSystem;
using UnityEngine;

public class LoadingContextComponent : ContextComponent
{
    private enum InternalState
    {
        WaitingToFade,
        Waiting,
        FadeIn,
        LoadingLevel,
        LoadingCommons,
        LoadingFadeOutDone,
        Restart,
        ReloadCustomizedGolfer, 
        RestartFromReplay,
        Playing,
        Replay,
        QuitFadeOutDone
    }

    /// <summary>
    /// Splits the loading bar into 95 points for the level scenes and 5 for the commons scene, as
    /// read by the progression helpers below.
    /// </summary>
    private const float _levelTotalProgression = 95.0f;
    private const float _levelCommonTotalProgression = 5f;

    private string _sceneName;
    private float _fadeTimer;
    /// <summary>
    /// Replaced by each LoadScenesAsync call, with the "LevelCommons" load appended afterwards, so
    /// IsAsyncLoadDone covers both.
    /// </summary>
    private List<AsyncOperation> _asyncOperations = new List<AsyncOperation>();
    private UIFilledSprite _progressBar;
    private InternalState _state;
    /// <summary>
    /// While false, the first Run call looks up the menu root, loading menu and progress bar before
    /// using them. Enter sets it to true on the restart, replay and resume-to-Playing paths, which
    /// skips that lookup.
    /// </summary>
    private bool _ready;
    private GameObject _menuRoot;
    private LoadingMenu _loadingMenu;
    private bool _isUsingLevelLauncher;
    private bool _isFadeInToGenderSelection;

    public LoadingContextComponent(string sceneName)
    {
        _sceneName = sceneName;

        // Each of the enter and leave actions counts one task.
        SetActionTaskCount(ContextAction.eEnter, 1);
        SetActionTaskCount(ContextAction.eLeave, 1);

        RunScope = ContextRunScope.eRunWhenEntered;
    }

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        _ready = false;
        _isFadeInToGenderSelection = false;

        // Destroys the whole root hierarchy of any MyGolferMenu still in the scene before loading
        // starts.
        var mygolferMenu = Object.FindObjectOfType<MyGolferMenu>();
        if (mygolferMenu != null)
            Object.Destroy(mygolferMenu.gameObject.GetRootParent());

        UnityService<ScreenSleepManager>.Instance.DisableScreenSleep();
        // Frees unreferenced assets and managed memory before the level is loaded.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        UnityService<ContextProgression>.Instance.Reset();
        UnityService<ContextProgression>.Instance.Enable(true);
        UnityService<TimeScaleManager>.Instance.ResetTimeScale();

        // A previous context uid other than 15 or 18 means a restart or a full load. Uid 18
        // resumes at LoadingCommons, and uid 15 goes straight to Playing without reloading scenes.
        if (UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) != 15 &&
            UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) != 18)
        {
            // A Tally restart skips loading entirely. The Restart state restarts the golfer and
            // the simulation behind a fade.
            if (UnityService<TransientDataManager>.Instance.CurrentRestartMode == TransientDataManager.RestartMode.Tally)
            {
                _ready = true;
                _state = InternalState.Restart;
            }
            else if (UnityService<TransientDataManager>.Instance.CurrentRestartMode ==
                TransientDataManager.RestartMode.Replay)
            {
                // A Replay restart reloads the golfer first. The ReloadCustomizedGolfer state then
                // waits for LevelManager before restarting.
                _ready = true;
                ManagerSingleton<LevelManager>.Instance.ReloadCustomizedGolfer();
                _state = InternalState.ReloadCustomizedGolfer;
            }
            else
            {
                UnityService<TransientDataManager>.Instance.DuringLevelLoading = true;
                _state = InternalState.FadeIn;

                // With the FTUE completed, the scene is loaded at once and WaitingToFade waits for
                // the loading menu. Otherwise FadeIn starts with a zero timer, so scene loading
                // begins on the first Run call.
                if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
                {   
                    _state = InternalState.WaitingToFade;
                    Application.LoadLevel(_sceneName);
                    // This large value is replaced with 1 when WaitingToFade moves on to FadeIn.
                    _fadeTimer = 100f;
                    Fader.FadeIn(100f);
                }
                else
                {
                    _fadeTimer = 0.0f;
                }
            }
        }
        else 
        {
            if (UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) == 18)
            {
                _state = InternalState.LoadingCommons;
            }
            else
            {
                _ready = true;
                _state = InternalState.Playing;
            }
            
        }

        UnityService<TransientDataManager>.Instance.LoadFromContext = true;
        // The restart mode is cleared after it has been read, so the next entry takes the
        // full-load path unless the mode is set again.
        UnityService<TransientDataManager>.Instance.CurrentRestartMode = TransientDataManager.RestartMode.None;

        return Domain.DoneTaskHandle;
    }

    protected override void Run(float aDeltaTime)
    {
        if (!_ready)
        {
            // Expects an object tagged "Menu" carrying a LoadingMenu. A missing one would make
            // _menuRoot null, and GetComponent would then throw.
            _menuRoot = GameObject.FindGameObjectWithTag("Menu");
            _loadingMenu = _menuRoot.GetComponent<LoadingMenu>();

            _progressBar = Object.FindObjectOfType<UIFilledSprite>();
            if (_progressBar != null)
            {
                _progressBar.fillAmount = 0.0f;
            }

            _ready = true;
        }

        switch (_state)
        {
            case InternalState.WaitingToFade:
                // Stays here on every frame until the loading menu reports it is ready to fade.
                if (_loadingMenu.ReadyToFade)
                {
                    _state = InternalState.FadeIn;
                    _fadeTimer = 1f;
                    Fader.FadeIn(1f);
                }
                break;
            case InternalState.FadeIn:
                // Counts the fade time down. Scene loading starts on the first frame the timer
                // drops below zero.
                _fadeTimer -= aDeltaTime;
                if (_fadeTimer < 0)
                {
                    List<string> levelScenes;
                    // A built-in level loads only its required scenes. Any other level also loads
                    // "LevelLauncher", plus its required scenes only when it is the initial level.
                    // The target progression calls differ for each of these cases.
                    if (UnityService<LevelDownloader>.Instance.IsBuiltInLevel(UnityService<TransientDataManager>.Instance.CurrentLevelInfo))
                    {
                        _isUsingLevelLauncher = false;
                        levelScenes = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetRequiredScenes();

                        UnityService<ContextProgression>.Instance.SetTargetProgression(90, 0, 9);
                    }
                    else
                    {
                        levelScenes = new List<string>();
                        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.InitialLevel)
                        {
                            levelScenes = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetRequiredScenes();
                            UnityService<ContextProgression>.Instance.SetTargetProgression(90, 3, 1);
                        }

                        _isUsingLevelLauncher = true;
                        levelScenes.Add("LevelLauncher");
                        UnityService<ContextProgression>.Instance.SetTargetProgression(10, 0, 1);
                    }

                    // Starts every scene load additively and replaces any previous batch of
                    // operations.
                    LoadScenesAsync(levelScenes);

                    _state = InternalState.LoadingLevel;

                    UnityService<TransientDataManager>.Instance.SelectedCourseName = string.Empty;
                }
                break;
            case InternalState.LoadingLevel:

                // On the built-in path, moves on only once no LevelLauncher instance exists and
                // every scene load has finished.
                if (!_isUsingLevelLauncher && ManagerSingleton<LevelLauncher>.Instance == null)
                {
                    if (IsAsyncLoadDone())
                    {
                        AsyncOperation asyncOperation = Application.LoadLevelAdditiveAsync("LevelCommons");
                        _asyncOperations.Add(asyncOperation);

                        _state = InternalState.LoadingCommons;

                        UnityService<ContextProgression>.Instance.SetTargetProgression(99, 0, 3);
                    }
                }
                else if (_isUsingLevelLauncher && ManagerSingleton<LevelLauncher>.Instance != null)
                {
                    // Runs on every frame the launcher path waits. An initial level also needs its
                    // own scene loads finished, while any other level needs only the launcher to
                    // be ready.
                    UnityService<ContextProgression>.Instance.SetTargetProgression(90, 4, 1);

                    if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.InitialLevel)
                    {
                        if (IsAsyncLoadDone() && ManagerSingleton<LevelLauncher>.Instance.IsReady())
                        {
                            _isUsingLevelLauncher = false;
                            AsyncOperation asyncOperation = Application.LoadLevelAdditiveAsync("LevelCommons");
                            _asyncOperations.Add(asyncOperation);

                            _state = InternalState.LoadingCommons;

                            UnityService<ContextProgression>.Instance.SetTargetProgression(99, 0, 1);
                        }
                    }
                    else if (ManagerSingleton<LevelLauncher>.Instance.IsReady())
                    {
                        _isUsingLevelLauncher = false;
                        AsyncOperation asyncOperation = Application.LoadLevelAdditiveAsync("LevelCommons");
                        _asyncOperations.Add(asyncOperation);

                        _state = InternalState.LoadingCommons;
                        UnityService<ContextProgression>.Instance.SetTargetProgression(99, 0, 1);
                    }
                }
                break;

            case InternalState.LoadingCommons:
            {
                // All five conditions must hold on the same frame. SimulationManager.Instance is
                // tested with Unity's implicit object-to-bool check.
                if (IsAsyncLoadDone() && ManagerSingleton<LevelManager>.Instance != null && ManagerSingleton<LevelManager>.Instance.IsLevelReady() && SimulationManager.Instance && SimulationManager.Instance.IsReady())
                {
                    UnityService<ContextProgression>.Instance.SetTargetProgression(100, 0, 1);
                    // When the gender selection menu has not been seen yet, fades out and requests
                    // a transition to context 18. The flag ensures this is started only once,
                    // because the state stays LoadingCommons on later frames.
                    if(!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGenderSelectionMenu)
                    {
                        if(!_isFadeInToGenderSelection) 
                        {
                            Fader.FadeOut(0.5f,()=>{
                                if(AmbianceManager.Instance != null)
                                {
                                    AmbianceManager.Instance.EnableCurrentMainLight(false);
                                }
                                UnityService<GameFlowService>.Instance.RequestTransition(0, 18, 0);
                            });
                        }
                        _isFadeInToGenderSelection = true;
                    }
                    else if (ManagerSingleton<LevelManager>.Instance.IsReady())
                    {
                        ManagerSingleton<SimulationManager>.Instance.StartFlyThrough();
                        FtueManager.Instance.OnEnterPlay();
                        if(NFtueManager.Instance.InFtue)
                            NFtueManager.Instance.ExecuteTutorial("AfterGearUp");

                        // Coming from context 18 uses StayFadeOut instead of FadeOut. In both
                        // cases the state stays Waiting until the fade callback sets
                        // LoadingFadeOutDone.
                        if (UnityService<GameFlowService>.Instance.GetPreviousContextUid(GameFlowContextGroup.kContextGroupID) != 18)
                        {
                            Fader.FadeOut(2, () => {
                                _state = InternalState.LoadingFadeOutDone;
                                if(NFtueManager.Instance.InFtue)
                                    NFtueManager.Instance.ExecuteTutorial("Viv-Hello");
                            });
                            _state = InternalState.Waiting;
                        }
                        else
                        {
                            Fader.StayFadeOut(2, () => {
                                _state = InternalState.LoadingFadeOutDone;
                                if(NFtueManager.Instance.InFtue)
                                    NFtueManager.Instance.ExecuteTutorial("Viv-Hello");
                            });
                            _state = InternalState.Waiting;
                        }
                    }
                }

                break;
            }

            case InternalState.Waiting:
                break;
            case InternalState.LoadingFadeOutDone:
                // Runs for one frame only. It fades in, ends the level-loading flag, picks Replay
                // or Playing from the game mode, and records any pending versus match id.
                Fader.FadeIn(2f);

                UnityService<TransientDataManager>.Instance.DuringLevelLoading = false;
                if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
                {
                    _state = InternalState.Replay;
                }
                else
                {
                    _state = InternalState.Playing;
                }
                
                if ( !string.IsNullOrEmpty(UnityService<TransientDataManager>.Instance.MatchIdToSetInProgress) )
                {
                    UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(UnityService<TransientDataManager>.Instance.MatchIdToSetInProgress);
                }
                // Destroys the menu root found by the first Run lookup.
                Object.Destroy(_menuRoot);
                break;

            case InternalState.ReloadCustomizedGolfer:
                // Waits for the reloaded golfer's LevelManager. RestartFromReplay then shows the
                // turn popup once and hands off to Restart.
                if (ManagerSingleton<LevelManager>.Instance.IsReady())
                {
                    _state = InternalState.RestartFromReplay;
                }
                break;
            case InternalState.RestartFromReplay:
                if (ManagerSingleton<HUDController>.Instance != null)
                {
                    ManagerSingleton<HUDController>.Instance.ShowYourTurnPopup();
                }
                _state = InternalState.Restart;
                break;

            case InternalState.Restart:
                // The golfer restarts at once, while the simulation restarts only inside the fade
                // callback, which also sets Playing and fades back in.
                if (ManagerSingleton<Golfer>.Instance != null)
                {
                    ManagerSingleton<Golfer>.Instance.Restart();
                }
                Fader.StayFadeOut(1, () => {
                    ManagerSingleton<SimulationManager>.Instance.Restart();
                    _state = InternalState.Playing;
                    Fader.FadeIn(2, null);
                });
                _state = InternalState.Waiting;
                break;

            case InternalState.Playing:
                // Checks game over, then user quit, then reload, and acts on the first one that is
                // true in a frame.
                if (ManagerSingleton<SimulationStats>.Instance.GameOver)
                {
                    if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
                    {
                        ManagerSingleton<HUDController>.Instance.ActivateHudPanel(false);
                        UnityService<GameFlowService>.Instance.RequestTransition(
                            0, 6);
                    }
                    else
                    {
                        // Before the FTUE is completed, game over fades out and leaves through
                        // QuitFadeOutDone instead of requesting context 6.
                        _state = InternalState.Waiting;
                        Fader.FadeOut(1, () => {
                            _state = InternalState.QuitFadeOutDone;
                        });
                    }

                }
                else if (ManagerSingleton<SimulationStats>.Instance.UserQuit)
                {
                    // Frees memory before the quit fade, as Enter does before loading.
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                    _state = InternalState.Waiting;
                    Fader.FadeOut(0.3f, () => {
                        _state = InternalState.QuitFadeOutDone;
                    });
                }
                else if (ManagerSingleton<SimulationStats>.Instance.Reload)
                {
                    UnityService<GameFlowService>.Instance.RequestTransition(0, 5);
                }
                break;

            case InternalState.Replay:
                // The replay-done and user-quit checks are separate ifs, so both can act in the
                // same frame.
                if (ManagerSingleton<ReplayManager>.Instance.ReplayDone)
                {
                    ManagerSingleton<HUDController>.Instance.ActivateHudPanel(false);
                    UnityService<GameFlowService>.Instance.RequestTransition(0, 6);
                }

                if (ManagerSingleton<SimulationStats>.Instance.UserQuit)
                {
                    _state = InternalState.Waiting;
                    Fader.FadeOut(1, () =>
                    {
                        _state = InternalState.QuitFadeOutDone;
                    });

                    // Setting Versus here makes QuitFadeOutDone request context 2 when the FTUE is
                    // completed.
                    UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
                }
                
                break;

            case InternalState.QuitFadeOutDone:
                // Resets in-game sounds and frees memory, then clears the navigation stack before
                // requesting the next context.
                InGameSound.Instance.ResetInGameSounds();
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
                
                UnityService<GameFlowService>.Instance.ClearNavigationStack(GameFlowContextGroup.kContextGroupID);

                // Versus mode with the FTUE completed requests context 2. Every other case
                // requests context 20.
                if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus &&
                    UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
                {
                    UnityService<GameFlowService>.Instance.RequestTransition(0, 2);
                }
                else
                {
                    UnityService<GameFlowService>.Instance.RequestTransition(0, 20);
                }
                
                break;
        }
    }

    private void LoadScenesAsync(List<string> levelScenes)
    {
        // With a null list the batch stays empty, so IsAsyncLoadDone returns true at once.
        _asyncOperations.Clear();

        if (levelScenes != null)
        {
            foreach (var levelScene in levelScenes)
            {
                AsyncOperation asyncOperation = Application.LoadLevelAdditiveAsync(levelScene);
                _asyncOperations.Add(asyncOperation);
            }
        }
    }

    private bool IsAsyncLoadDone()
    {
        // Combines every operation's isDone with a logical AND, so an empty list counts as done.
        bool done = true;
        foreach (AsyncOperation asyncOperation in _asyncOperations)
        {
            done &= asyncOperation.isDone;
        }
        return done;
    }

    private void UpdateLevelLoadingProgression(float levelTotalProgression = _levelTotalProgression)
    {
        // Turns the batch progress into the level share and passes it to SetProgression.
        float asyncOpProgression = GetAsyncOperationProgression(_levelTotalProgression);
        SetProgression(asyncOpProgression);
    }

    private float GetAsyncOperationProgression(float levelTotalProgression = _levelTotalProgression)
    {
        int asyncOperationCount = _asyncOperations.Count;
        // Each operation gets an equal share. For example, two operations with 95 get 47.5 each,
        // and progress of 0.5 on both gives 0.5/100*47.5 twice, or 0.475. With an empty list the
        // loop never runs and the method returns 0.
        float progressionPerAsyncOp = levelTotalProgression / asyncOperationCount;

        float asyncOperationProgress = 0f;
        foreach (AsyncOperation asyncOperation in _asyncOperations)
        {
            asyncOperationProgress += asyncOperation.progress / 100.0f * progressionPerAsyncOp;
        }
        return asyncOperationProgress;
    }

    private void UpdateLastStepLoadingProgression()
    {
        // Starts from 95/100 = 0.95 and adds the last operation's share of 5. A last progress of
        // 0.5 gives 0.95 + 0.025 = 0.975. The list must not be empty, or the index lookup throws
        // ArgumentOutOfRangeException.
        float progression = _levelTotalProgression / 100.0f;

        progression += _asyncOperations[_asyncOperations.Count - 1].progress / 100 * _levelCommonTotalProgression;
        SetProgression(progression);
    }

    private void SetProgression(float progression)
    {
    }
}
