/*
 * Runs the startup sequence behind a logo scene. Enter resets services, loads the logo scene,
 * starts a fade-in and returns a master task handle that stays open until startup finishes. Once
 * the fade-in callback switches to the Run state, each Run call performs one step: asset download,
 * revision check, device check, store setup, login or completion. It advances in enum order
 * through GoToNextRunState. A stay timer and a slow-loading timer tick only while no message popup
 * is shown, and loading steps are logged to marketing services and recorded in an encrypted
 * statistics file saved at completion.
 */
using GameFlowSystem;
using UnityEngine;

public class LogoScreenContextComponent : ContextComponent
{
    private enum LogoState
    {
        FadeIn,
        Run,
        FadeOut
    }

    enum RunState
    {
        DownloadAssets,
        CheckRevision,
        DetectDeviceGen,
        InitializeIAP,
        Login,
        Complete
    }

    /// <summary>
    /// The duration given to the slow-loading timer. When it runs out, a popup is shown once.
    /// </summary>
    private const float kSlowLoadingDuration = 30.0f;

    /// <summary>
    /// Returned by Enter and terminated in UpdateComplete, which completes the enter action.
    /// _leaveTask is declared alongside it.
    /// </summary>
    private MasterTaskHandle _enterTask;
    private MasterTaskHandle _leaveTask;
    string _logoScreenScene;
    LogoState _state;
    RunState _runState;
    float _fadeInDuration;
    float _stayDuration;
    float _fadeOutDuration;
    string _slowLoadPopupUid;
    string _notOptimizedPopupUid;
    private Timer _timer = new Timer();
    private Timer _slowLoadingTimer = new Timer();
    FileHandler<LoadingStatistics> _fileHandler = new FileHandler<LoadingStatistics>();

    #region Init

    public LogoScreenContextComponent(string sceneId, float fadeInDuration, float stayDuration, float fadeOutDuration)
    {
        SetActionTaskCount(ContextAction.eEnter, 1);
        // Lets Run be called while the enter action is still pending, which is where the whole
        // startup sequence runs.
        RunScope = ContextRunScope.eRunWhenEntering;

        _state = LogoState.FadeIn;
        _logoScreenScene = sceneId;
        _fadeInDuration = fadeInDuration;
        _stayDuration = stayDuration;
        _fadeOutDuration = fadeOutDuration;
        _slowLoadPopupUid = null;
        _notOptimizedPopupUid = null;
        // The version override and encryption are set before Load. If Data stays null,
        // LogLoadingStep does nothing.
        _fileHandler.OverridePersistentVersion("1.0.0");
        _fileHandler.OverrideEncryptPersistentData(true);
        _fileHandler.Load();

        if (_fileHandler.Data != null)
        {
            _fileHandler.Data.Init();
        }
    }

    #endregion

    #region Enter

    protected override TaskHandle Enter(uint aActionTaskUid)
    {
        UnityService<ScreenSleepManager>.Instance.DisableScreenSleep();

        UnityService<ContextProgression>.Instance.Reset();
        UnityService<ContextProgression>.Instance.Enable(true);

        UnityService<AssetDownloader>.Instance.Reset();
        UnityService<LevelDownloader>.Instance.Reset();
        LogInManager.Instance.Reset();
        ProductList.Instance.Reset();
        GamePlatformServicesManager.Instance.Reset();
        UnityService<PersistentManager>.Instance.Reset();
        UnityService<BonusJobsManager>.Instance.Reset();

        Application.LoadLevel(_logoScreenScene);
        _enterTask = new MasterTaskHandle(Domain);
        // Run does nothing until this callback sets the Run state. Both timers also start only
        // here, so the fade-in time is not counted.
        Fader.FadeIn(_fadeInDuration, () => {
            _state = LogoState.Run;
            _runState = RunState.DownloadAssets;
            _timer.Start(_stayDuration);
            _slowLoadingTimer.Start(kSlowLoadingDuration);
        });

        LogLoadingStep(LoadingStatistics.LoadingSteps.L10_DownloadAssets);

        return _enterTask;
    }

    #endregion

    protected override void Run(float aDeltaTime)
    {
        if (_state != LogoState.Run)
        {
            return;
        }

        // Timers pause while any message popup is shown, so time spent in popups does not count
        // toward the stay or the slow-loading limit.
        if (!MessagePopup.IsActivated)
        {
            UpdateTimers(aDeltaTime);            
        }

        switch (_runState)
        {
            case RunState.DownloadAssets:
                UpdateDownloadAssets();
                break;

            case RunState.CheckRevision:
                UpdateCheckRevision();
                break;

            case RunState.DetectDeviceGen:
                UpdateDetectDeviceGen();
                break;

            case RunState.InitializeIAP:
                UpdateInitializeIAP();
                break;
            
            case RunState.Login:
                UpdateLogin();
                break;
            
            case RunState.Complete:
                UpdateComplete();
                break;
        }
    }

    private void UpdateDownloadAssets()
    {
        if (UnityService<AssetDownloader>.Instance.IsDownloadCompleted())
        {
            GoToNextRunState(); 
        }  
    }

    void UpdateCheckRevision()
    {
        UnityService<ContextProgression>.Instance.SetTargetProgression(82, 0);
        // The revision check starts only while the manager's flag is unset. Setting the flag first
        // prevents a new check on later frames.
        if (!GamePlatformServicesManager.Instance.HasDetectVersionOnce)
        {
            LogLoadingStep(LoadingStatistics.LoadingSteps.L20_StartRevisionCheck);
            GamePlatformServicesManager.Instance.HasDetectVersionOnce = true;
            GamePlatformServicesManager.Instance.StartRevisionCheck();
        }

        // A completed check that did not pass, with no deprecated popup shown, calls
        // CheckCompatibleRevision. The state holds until RevisionCheckPass becomes true.
        if (!GamePlatformServicesManager.Instance.RevisionCheckPass &&
            GamePlatformServicesManager.Instance.RevisionCheckCompleted && !GamePlatformServicesManager.Instance.DeprecatedPopUpIsShown)
        {
            LogLoadingStep(LoadingStatistics.LoadingSteps.L30_CheckCompatibleAndAuthenticatePlayer);
            UnityService<TransientDataManager>.Instance.LoadingText = Localization.instance.Get("id_loading_revisionCheck");
            GamePlatformServicesManager.Instance.CheckCompatibleRevision();
            UnityService<ContextProgression>.Instance.SetTargetProgression(83, 0);
        }

        if (GamePlatformServicesManager.Instance.RevisionCheckPass)
        {
            GoToNextRunState();
        }
    }

    void UpdateDetectDeviceGen()
    {
        // While the popup is open this returns at once. Its callback clears the uid and moves the
        // state on.
        if(!string.IsNullOrEmpty(_notOptimizedPopupUid))
            return;
        LogLoadingStep(LoadingStatistics.LoadingSteps.L40_DetectDeviceGeneration);
        UnityService<TransientDataManager>.Instance.LoadingText = Localization.instance.Get("id_loading_detectDevice");
        if (DeviceConfig.Instance.IsNotOptimizedDevice())
        {
            _notOptimizedPopupUid = MessagePopup.Instance.Show(Localization.instance.Get("id_not_optimized_for_current_device"), Localization.instance.Get("id_common_ok"),new MessagePopup.OnButtonClickHandler(NotOptimizedDecivePopupCallback));
        }
        else
        {
            GoToNextRunState();
        }
    }

    void NotOptimizedDecivePopupCallback(int buttonIndex, string buttonText)
    {
        _notOptimizedPopupUid = null;
        GoToNextRunState(); 
    }

    void UpdateInitializeIAP()
    {
        // Always advances at the end of this frame, so this step runs once. Retrieving the product
        // list from the store is started here but not waited for.
        UnityService<MarketingServices>.Instance.ApplySwrveResources(true);

        if (!ProductList.Instance.InProgress)
        {
            PurchaseCatalog.Instance.InitProductCatalog();
            if (ProductList.Instance.NeedToUpdateProductList)
            {
                ProductList.Instance.RetrieveAllProductsFromStore();
            }
        }

        GoToNextRunState();
    }

    void UpdateLogin()
    {
        // Calls LogInUser on every frame in which the manager reports it is ready to log in.
        if (LogInManager.Instance.IsReadyToLogIn)
        {
            LogInManager.Instance.LogInUser();
        }

        // Completes only after the stay timer has run out, login is done, persistent data is
        // loaded and no popup is open.
        if (_timer.IsDone && LogInManager.Instance.IsDone && UnityService<PersistentManager>.Instance.IsLoaded() && !MessagePopup.IsActivated)
        {
            UnityService<ContextProgression>.Instance.SetTargetProgression(100, 0);
            SetRunState(RunState.Complete);
        }
    }

    void UpdateComplete()
    {
        // Waits for the displayed progress to reach exactly 100 and for no popup to be open.
        if (UnityService<ContextProgression>.Instance.CurrentProgress == 100 && !MessagePopup.IsActivated)
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.CheckFtueData();
            NFtueManager.Instance.Setup();
            if(NFtueManager.Instance.InFtue)
                NFtueManager.Instance.ExecuteTutorial("LogLoading");
            
            UnityService<CustomizeManager>.Instance.UpdateAllSaveItemsData();
            if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
            {
                LogLoadingStep(LoadingStatistics.LoadingSteps.L70_LoadMap);

                // When the gender selection menu has not been seen, the enter task ends without
                // the logo fade-out.
                if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGenderSelectionMenu)
                {
                    _enterTask.TerminateTask(true);
                    
                }
                else
                {
                    Fader.FadeOut(_fadeOutDuration, () => {
                        _enterTask.TerminateTask(true);
                    });
                    _state = LogoState.FadeOut;
                }
                
                UnityService<TransientDataManager>.Instance.LoadingText = Localization.instance.Get("id_loading_loadMap");
            }
            else
            {
                LogLoadingStep(LoadingStatistics.LoadingSteps.L60_LoadFTUE);

                _enterTask.TerminateTask(true);
                UnityService<TransientDataManager>.Instance.LoadingText = Localization.instance.Get("id_loading_loadFTUE");
            }

            // The statistics are saved here, so loading steps logged before this point persist
            // only once startup completes.
            _fileHandler.Save();
            GamePlatformServicesManager.Instance.EnableAuthenticateOnUnpause(true);
        } 
    }

    private void UpdateTimers(float deltaTime)
    {
        _timer.UpdateTimer(deltaTime);
        _slowLoadingTimer.UpdateTimer(deltaTime);

        // The popup uid is stored, so this check fails on later frames and the popup is shown only
        // once.
        if (_slowLoadingTimer.IsDone && string.IsNullOrEmpty(_slowLoadPopupUid))
        {
            LogLoadingStep(LoadingStatistics.LoadingSteps.ShowLoadingTooSlowPopup);
            _slowLoadPopupUid = MessagePopup.Instance.Show(BuildInLocalization.Instance.Get("id_slow_loading"), BuildInLocalization.Instance.Get("id_common_ok"));
        }
    }

    private void LogLoadingStep(LoadingStatistics.LoadingSteps step)
    {
        if (_fileHandler.Data == null)
        {
            return;
        }
        
        // The first time a step is seen, it is marked done and logged with the extra true
        // argument. Later occurrences log without it.
        if (_fileHandler.Data.IsLoadingStepCompletedOnce(step))
        {
            UnityService<MarketingServices>.Instance.LogLoadingStep(step);
        }
        else
        {
            _fileHandler.Data.SetLoadingStepCompletedOnce(step);
            UnityService<MarketingServices>.Instance.LogLoadingStep(step, true);
        }
    }

    private void GoToNextRunState()
    {
        // Stops at Complete. Otherwise the prefix ++ increments the field before passing it to
        // SetRunState.
        if (_runState >= RunState.Complete)
        {
            return;
        }

        SetRunState(++_runState);
    }

    private void SetRunState(RunState state)
    {
        _runState = state;
    }

}
