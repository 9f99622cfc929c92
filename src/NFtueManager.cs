/*
 * Runs a staged first-time-user tutorial built from a fixed list of action groups, one per
 * FtueProgress stage. Each group holds actions with screen and course requirements, an optional
 * popup, and immediate and delayed callbacks. Game flow calls ExecuteTutorial from its screens;
 * each call picks the earliest unfinished stage from the persisted profile and the first action in
 * it not yet executed, then runs that action only when the screen, course and optional id filter
 * all match. When a group's last action runs, a one-shot callback advances the stage to
 * PostActions or Completed and flags the profile for save. Setup must run first, since it loads
 * the profile and builds the groups. Persisted Allow flags gate the main menu buttons, whose lock
 * icons, fading and blinking the same class drives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Runtime.InteropServices;


public class NFtueManager : UnityService<NFtueManager>
{
    const string kTag = "FTUE";
    /// <summary>
    /// Course ids compared with TransientDataManager's CurrentCourseId() in ExecuteTutorial's level
    /// check and in PlayerIsPlayingFirstThreeHoles.
    /// </summary>
    const string kLevel_1 = "0_1";
    const string kLevel_3 = "0_3";

    #region Private Classes
    /// <summary>
    /// Indices shared by ProfileFtue.AllowMainMenuButtons and by MainMenu's FtueLockIcons,
    /// FtueDisabledButtons and FtueBlinkingButtons arrays; nMainMenuButtons counts the indices 0 to
    /// 4.
    /// </summary>
    const int _jobsBtn = 0;
    const int _versusBtn = 1;
    const int _dailyBtn = 2;
    const int _careerBtn = 3;
    const int _myGolferBtn = 4;
    public const int nMainMenuButtons = 5;

    /// <summary>
    /// Not a game-flow context, so a step requiring it can only match after a caller sets
    /// NonContextMenuName to this value, which GetCurrentScreen then reports instead of the
    /// context.
    /// </summary>
    public const string kJobsMenu = "JobsMenu";

    /// <summary>
    /// One tutorial stage; Id is the FtueProgress.FtueStage name, the same key used to read and
    /// store that stage's state in FtueStages.
    /// </summary>
    private class TutorialActionGroup
    {
        public string Id;
        public TutorialAction Setup;
        //Normal actions that should be executed from the first one to the last one, one per time
        public TutorialAction[] Actions;
        //Post actions are done automatically before a new TutorialActionGroup begins and after the last one of its actions is done. 
        public TutorialAction[] PostActions;

        public TutorialActionGroup(){}
    }

    /// <summary>
    /// One step of a group. Every step is rebuilt by MakeTutorials on each Setup, so its Executed
    /// flag lives only in memory and a stage still stored as Started replays from its first action
    /// after Setup.
    /// </summary>
    private class TutorialAction
    {
        #region Vars
        public string Id;
        /// <summary>
        /// Null or empty means no requirement; otherwise the value must equal the current course id
        /// or current screen string exactly.
        /// </summary>
        public string LevelRequirement;
        public string ScreenRequirement;
        /// <summary>
        /// Set only by ExecuteAction; GetTa selects the first action in the array whose flag is
        /// still false.
        /// </summary>
        public bool Executed;
        /// <summary>
        /// Action runs synchronously when the step executes, DelayAction runs DelayForAction
        /// seconds later in a coroutine, and PopupMessage is a localization key shown after
        /// PopupDelay seconds and hidden after PopupDuration seconds when that is above zero.
        /// </summary>
        public System.Action Action;
        public System.Action DelayAction;
        public System.Action PopupCallback;
        public string PopupMessage;
        public CaddyPopup.DisplayHeightPosition Height;
        public bool HideCaddyPopupOnScreenClick;
        public float PopupDelay;
        public float PopupDuration;
        public float DelayForAction;

        public TutorialAction(){}
        #endregion
    }
    #endregion

    #region Declarations
    /// <summary>
    /// Persisted FTUE progress assigned in Setup; every member that reads it assumes Setup has
    /// already run.
    /// </summary>
    private FtueProgress _profile;
    /// <summary>
    /// Groups in tutorial order, replaced on each Setup; lookups match a group's Id against stage
    /// names.
    /// </summary>
    private List <TutorialActionGroup> _actionGroups = null;
    /// <summary>
    /// Current group and action, selected again by GetTag and GetTa on every ExecuteTutorial call.
    /// </summary>
    private TutorialActionGroup _tag = null;
    private TutorialAction _ta = null;

    /// <summary>
    /// One-shot completion callback that GetTa arms only when the selected action is the last of
    /// its array; ExecuteTutorial invokes it after that action runs.
    /// </summary>
    System.Action OnPostTaExecuted;

    /// <summary>
    /// When non-empty, GetCurrentScreen reports this name instead of the game-flow context.
    /// </summary>
    private string _nonContextMenu = null;
    /// <summary>
    /// Starts true; Setup's progress dump, including the promotion of PostActions stages done
    /// inside it, runs only while this is true.
    /// </summary>
    private bool ShowLog = true;
    #endregion

    #region Singleton Instance
    private static NFtueManager _instance = null;
    /// <summary>
    /// Caches the UnityService instance on first access; later reads return the cached reference.
    /// </summary>
    public static NFtueManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = UnityService<NFtueManager>.Instance;
            }
            return _instance;
        }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Each main-menu Allow flag reads and writes one slot of ProfileFtue.AllowMainMenuButtons; the
    /// private setter flags a save and plays the unlock sound whenever the new value is true, so
    /// setting true twice plays it twice.
    /// </summary>
    public bool AllowJobsBtn
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_jobsBtn];
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_jobsBtn] = value;
            SaveFtue();

            if (value)
            {
                MenuSoundHelper.PlayUnlockSFX();
            }
        }
    }

    public bool AllowVersus
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_versusBtn];
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_versusBtn] = value;
            SaveFtue();

            if(value)
            {
                MenuSoundHelper.PlayUnlockSFX();
            }
        }
    }

    public bool AllowDaily
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_dailyBtn];
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_dailyBtn] = value;
            SaveFtue();
            if(value)
            {
                MenuSoundHelper.PlayUnlockSFX();
            }
        }
    }

    public bool AllowMyGolfer
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_myGolferBtn];
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_myGolferBtn] = value;
            SaveFtue();
            if(value)
            {
                MenuSoundHelper.PlayUnlockSFX();
            }
        }
    }

    public bool AllowCareer
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_careerBtn];
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowMainMenuButtons[_careerBtn] = value;
            SaveFtue();
            if(value)
            {
                MenuSoundHelper.PlayUnlockSFX();
            }
        }
    }

    /// <summary>
    /// The level, store and ranked flags persist like the menu-button flags, but their setters play
    /// no sound.
    /// </summary>
    public bool AllowLevelBtn
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowLevelBtn;
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowLevelBtn = value;
            SaveFtue();
        }
    }

    public bool AllowStore
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowStore;
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowStore = value;
            SaveFtue();
        }
    }

    public bool AllowRanked
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.AllowRanked;
        }
        private set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.AllowRanked = value;
            SaveFtue();
        }
    }

    public bool AllowCourseSelection { get; set; }

    /// <summary>
    /// Public and persisted; AskIfUserWantsNotifications reads it to decide whether to complete the
    /// WaitForVersusComplete stage early.
    /// </summary>
    public bool IsVsPlayer1
    {
        get
        {
            return UnityService<PersistentManager>.Instance.ProfileFtue.IsVsPlayer1;
        }
        set
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.IsVsPlayer1 = value;
            SaveFtue();
        }
    }

    /// <summary>
    /// Held in memory only, not in the profile; FirstTimeTapOnJob resets it to an empty string.
    /// </summary>
    public string OnlyAllowedLevel { get; set; }

    /// <summary>
    /// True once the SelectGender stage, the first group, is stored as Completed.
    /// </summary>
    public bool ShowMyGolferDescription
    {
        get
        {
            return _profile.FtueStages.GetStageStateValue(FtueProgress.FtueStage.SelectGender.ToString())
                == FtueProgress.FtueStageState.Completed;
        }
    }

    /// <summary>
    /// When ProfileFtue.HasCompletedFtue is true this is false, and ExecuteTutorial,
    /// ForceCompletingTutorialActionGroup and ResetTutorialActionGroup then return without doing
    /// anything.
    /// </summary>
    public bool InFtue
    {
        get
        {
            return !UnityService<PersistentManager>.Instance.ProfileFtue.HasCompletedFtue;
        }
    }

    public bool InNonContextMenu { get { return !string.IsNullOrEmpty(_nonContextMenu); } }

    public bool HasFinishedVersusTutorial
    {
        get
        {
            // Compares the stored int directly with the Completed value, so PostActions or any
            // earlier state reads as false.
            return _profile.FtueStages[FtueProgress.FtueStage.PlayVersus.ToString()] == (int)FtueProgress.FtueStageState.Completed;
        }
    }

    //Used to assure the versus round is complete
    public bool HasFinishedVersusGame
    {
        get;
        set;
    }

    public string NonContextMenuName { get {return _nonContextMenu;} set{_nonContextMenu = value;} }

    /// <summary>
    /// Valid only after ExecuteTutorial has selected a group; before that _tag is null and reading
    /// this dereferences it.
    /// </summary>
    public string GetTagId
    {
        get
        {
            return _tag.Id;
        }
    }

    /// <summary>
    /// Valid only after GetTa has selected an action during ExecuteTutorial; before that _ta is
    /// null.
    /// </summary>
    public string GetTaId
    {
        get
        {
            return _ta.Id;
        }
    }

    #endregion

    #region Make Tutorial
    /// <summary>
    /// Builds the fixed stage list; each TAG id must be an FtueStage name so lookups by stage find
    /// it. GetTag picks stages in FtueStage enum order, not in the order of this list.
    /// </summary>
    private void MakeTutorials()
    {
        FtueManager.Instance.Reset();

        // TA arguments are positional: name, action, delayed action, popup callback, screen,
        // course, popup key, popup height, hide-on-click, popup delay, popup duration, action
        // delay. For BreakCareerLock on Main: BreakCareerLock runs at once, BreakCareerLockDelay
        // 0.3 s later, and the popup appears at 0.8 s and stays up because its duration is 0.
        // FinishHole1 and FinishHole3 are the two groups with post actions, which run on the Map
        // screen after their Tally step.
        AddGroups(
            TAG(FtueProgress.FtueStage.SelectGender, null,
                new[]
                {
                    TA("LogLoading", LogLoading, null, null, GameFlowContextGroup.ContextID.Boot.ToString()),
                    TA("GolferGender", SelectGender, null, null, GameFlowContextGroup.ContextID.GenderSelection.ToString(), null, "id_ftue_selectgender", CaddyPopup.DisplayHeightPosition.Top, true, .6f),
                    TA("PlayerPressedOk", PlayerChoseGender, null, null, GameFlowContextGroup.ContextID.GenderSelection.ToString()),
                }
            ),
            TAG(FtueProgress.FtueStage.CompleteTutorialHole, null,
                new[]
                {
                    TA("Viv-Hello", null, null, null, GameFlowContextGroup.ContextID.Loading.ToString(), kLevel_1, "id_ftue_welcome_tutoriallevel", CaddyPopup.DisplayHeightPosition.MiddleBottom, true, .6f, 5),
                    TA("CompletedHoleTutorial", null, null, null, GameFlowContextGroup.ContextID.Loading.ToString(), kLevel_1)
                }
            ),
            TAG(FtueProgress.FtueStage.BreakCareerLock, null,
                new[]
                {
                    TA("BreakCareerLock", BreakCareerLock, BreakCareerLockDelay, null, GameFlowContextGroup.ContextID.Main.ToString(), null, "id_ftue_breakcareerlock", CaddyPopup.DisplayHeightPosition.MiddleTop, false, .8f, 0, .3f),
                    TA("TapOnCareer", FirstTimeTapOnCareer, null, null, GameFlowContextGroup.ContextID.Main.ToString(), null, null, CaddyPopup.DisplayHeightPosition.Top)
                }
            ),
            TAG(FtueProgress.FtueStage.BuyClubHouse, null,
                new[]
                {
                    TA("BuyClubhouse", null, BuyClubhouseButtonHighlight, null, GameFlowContextGroup.ContextID.Main.ToString(), null, "id_ftue_buyfirstcourse", CaddyPopup.DisplayHeightPosition.Top, true, .3f, 0, .3f),
                    TA("WelcomeToCareer", BuyCourse, null, null, GameFlowContextGroup.ContextID.Map.ToString(), null, "id_ftue_enteringmap_menu", CaddyPopup.DisplayHeightPosition.Top, true, .3f),
                }
            ),
			TAG(FtueProgress.FtueStage.FinishHole1, null,
                new[]
                {
                    TA("PlayerPressedHole1", PlayerPressedHole1, null, null, GameFlowContextGroup.ContextID.Map.ToString()),
                    TA("PregameHole1", null, null, null, GameFlowContextGroup.ContextID.GearUp.ToString(), kLevel_1, "id_ftue_enteringgearup_menu", CaddyPopup.DisplayHeightPosition.MiddleTop, true, .75f),
                    TA("AfterGearUp", GearUp, null, null, GameFlowContextGroup.ContextID.Loading.ToString()),
                    TA("CompletedHole1", Hole1Complete, null, null, GameFlowContextGroup.ContextID.Tally.ToString(), kLevel_1, null, CaddyPopup.DisplayHeightPosition.Center, true)
                },
                new[]
                {
                    TA("BackToMainMenu", OnlyBackToMainMenuButtons, null, null, GameFlowContextGroup.ContextID.Map.ToString(), null, "id_ftue_finishhole1", CaddyPopup.DisplayHeightPosition.MiddleTop, true, .3f)
                }
            ),
            TAG(FtueProgress.FtueStage.BreakJobsLock, null,
                new[]
                {
                    TA("BreakJobsLock", BreakBonusJobsLock, BreakBonusJobsLockDelay, null, GameFlowContextGroup.ContextID.Main.ToString(), null, "id_ftue_breakjoblock", CaddyPopup.DisplayHeightPosition.Center, false, .8f, 0, .3f),
                    TA("FirstTimeInJobMenu", FirstTimeTapOnJob, null, null, kJobsMenu, null, "id_ftue_enteringjobs_menu", CaddyPopup.DisplayHeightPosition.MiddleTop, true, .3f)
                }
            ),
            TAG(FtueProgress.FtueStage.FinishHole3, null,
                new[]
                {
                    TA("PowerupsExplanation", LogPowerupsShown, null, null, GameFlowContextGroup.ContextID.Loading.ToString(), kLevel_3, "id_ftue_usePowerUps", CaddyPopup.DisplayHeightPosition.MiddleTop, true, .3f),
                    TA("FinishHole3", Hole3Complete, null, null, GameFlowContextGroup.ContextID.Tally.ToString(), kLevel_3, null, CaddyPopup.DisplayHeightPosition.Center, true)
                }, 
                new[]
				{
                    TA("GoBackToMainMenu", OnlyBackToMainMenuButtons, null, null, GameFlowContextGroup.ContextID.Map.ToString(), null, "id_ftue_newjob", CaddyPopup.DisplayHeightPosition.MiddleTop, true, .3f)
                }
            ),
            TAG(FtueProgress.FtueStage.BreakMyGolferCustomizationLock, null,
                new[]
                {
                    TA("NotifyUserAboutMyGolferJob", null, null, null, GameFlowContextGroup.ContextID.Main.ToString()),
                    TA("EnteringNewJobBuyClothing", null, null, null, kJobsMenu, null, null, CaddyPopup.DisplayHeightPosition.MiddleTop),
                    TA("BreakMyGolferLock", BreakMyGolferLock, BreakMyGolferLockDelay, null, GameFlowContextGroup.ContextID.Main.ToString(), null, null, CaddyPopup.DisplayHeightPosition.MiddleTop, true, .8f, 0, .3f),
                }
            ),
            TAG(FtueProgress.FtueStage.VisitMyGolfer, null,
                new[]
                {
                    TA("VisitMyGolfer", null, null, null, GameFlowContextGroup.ContextID.MyGolfer.ToString(), null, "id_ftue_enteringmygolfer_menu", CaddyPopup.DisplayHeightPosition.MiddleTop, true, .3f)
                }
            ),
            TAG(FtueProgress.FtueStage.BuyItem, null,
                new[]
                {
                    TA("BuyItem", BoughtCustomization, null, null, GameFlowContextGroup.ContextID.MyGolfer.ToString(), null, null, CaddyPopup.DisplayHeightPosition.MiddleTop, true, .3f)
                }
            ),
            TAG(FtueProgress.FtueStage.BreakVersusLock, null,
                new[]
                {
                    TA("EnteringNewJobPlayVersus", null, null, null, kJobsMenu, null, null, CaddyPopup.DisplayHeightPosition.MiddleTop),
                    TA("BreakVersusLock", BreakVersusLock, BreakVersusLockDelay, null, GameFlowContextGroup.ContextID.Main.ToString(), null, null, CaddyPopup.DisplayHeightPosition.MiddleTop, true, .8f, 0, .3f),
                }
            ),
            TAG(FtueProgress.FtueStage.PlayVersus, null,
                new[]
                {
                    TA("EnteringVersus", null, null, null, GameFlowContextGroup.ContextID.VersusBettingMain.ToString(), null, "id_ftue_entering_versusgame", CaddyPopup.DisplayHeightPosition.MiddleTop, true, .3f),
                    TA("block PlayVersus from ending", null, null, null, GameFlowContextGroup.ContextID.VersusMain.ToDescription())
                }
            ),
            TAG(FtueProgress.FtueStage.VersusNotifications, null,
                new[]
                {
                    TA("CompleteVersus", AskIfUserWantsNotifications, PopNotificationsWindow, null, GameFlowContextGroup.ContextID.VersusBettingMain.ToString(), null, null, CaddyPopup.DisplayHeightPosition.Center, true, 0, 0, 1.5f)
                }
            ),
            TAG(FtueProgress.FtueStage.WaitForVersusComplete, null,
                new[]
                {
                    TA("WaitForVsComplete", null, null, null, GameFlowContextGroup.ContextID.VersusMain.ToString()),
                    TA("workaround", null, null, null, GameFlowContextGroup.ContextID.VersusMain.ToString())
                }
            ),
            TAG(FtueProgress.FtueStage.BreakDailyLock, null,
                new[]
                {
                    TA("EnteringNewJobPlayDaily", null, null, null, kJobsMenu, null, null, CaddyPopup.DisplayHeightPosition.MiddleTop),
                    TA("BreakDailyLock", BreakDailyLock, BreakDailyLockDelay, null, GameFlowContextGroup.ContextID.Main.ToString(), null, null, CaddyPopup.DisplayHeightPosition.MiddleTop, true, .8f, 0, .3f),
                }
            ),
            TAG(FtueProgress.FtueStage.VisitDaily, null,
                new[]
                {
                    TA("EnteringDaily", null, null, null, GameFlowContextGroup.ContextID.DailyMain.ToString(), null, "id_ftue_entering_daily", CaddyPopup.DisplayHeightPosition.MiddleBottom, true, .3f)
                }
            ),
            TAG(FtueProgress.FtueStage.CompleteDaily, null,
				new[]
				{
					TA("CompleteDaily", DailyComplete, null, null, GameFlowContextGroup.ContextID.Tally.ToString(), null, null, CaddyPopup.DisplayHeightPosition.MiddleTop, true)
				}
            )
        );
    }

    /// <summary>
    /// Replaces any previous list, so rebuilding discards the old actions together with their
    /// Executed flags.
    /// </summary>
    private void AddGroups(params TutorialActionGroup[] TAGS)
    {
        _actionGroups = new List<TutorialActionGroup>();

        for(int i = 0; i < TAGS.Length; i++)
        {
            _actionGroups.Add(TAGS[i]);
        }
    }

    /// <summary>
    /// post defaults to null, which GetTa reads as no post actions and so moves the stage from
    /// Started straight to Completed.
    /// </summary>
    private TutorialActionGroup TAG(FtueProgress.FtueStage id, TutorialAction setup, TutorialAction[] actions, TutorialAction[] post = null)
    {
        return new TutorialActionGroup
        {
            Id = id.ToString(),
            Setup = setup,
            Actions = actions,
            PostActions = post
        };
    }

    /// <summary>
    /// The Optional and DefaultParameterValue attributes give levelRequirement and popup a null
    /// default and height Center; the later parameters use ordinary C# defaults.
    /// </summary>
    private TutorialAction TA(string name, System.Action anAction, System.Action anDelayAction, System.Action aCallback, string screen, [Optional, DefaultParameterValue(null)]string levelRequirement, [Optional, DefaultParameterValue(null)]string popup, [Optional, DefaultParameterValue(CaddyPopup.DisplayHeightPosition.Center)]CaddyPopup.DisplayHeightPosition height, bool hideCaddyPopupOnScreenclick = true, float popupDelay = 0f, float popupDuration = 0f, float delayForAction = 0f)
    {
        return new TutorialAction
        {
            Id = name,
            LevelRequirement = levelRequirement,
            Action = anAction,
            DelayAction = anDelayAction,
            PopupCallback = aCallback,
            PopupMessage = popup,
            Height = height,
            ScreenRequirement = screen,
            HideCaddyPopupOnScreenClick = hideCaddyPopupOnScreenclick,
            PopupDelay = popupDelay,
            PopupDuration = popupDuration,
            DelayForAction = delayForAction
        };
    }
    #endregion

    #region Execute Tutorial
    /// <summary>
    /// Must run before any other entry point uses _profile or _actionGroups; the profile's
    /// CompleteAnyPostActionTutorials runs after the groups are built and before the dump.
    /// </summary>
    public void Setup()
    {
        _profile = UnityService<PersistentManager>.Instance.ProfileFtue;
        MakeTutorials();

        _profile.CompleteAnyPostActionTutorials();

        //Printing FTUE Progress
        if (ShowLog)
        {
            string cogem = string.Empty;

            // ToList copies the keys so the assignment into FtueStages below does not alter the
            // collection being enumerated.
            foreach (string ftue in _profile.FtueStages.Keys.ToList())
            {
                string color = "red";
                switch ((FtueProgress.FtueStageState)_profile.FtueStages[ftue])
                {
                    case FtueProgress.FtueStageState.Started:
                        {
                            color = "orange";
                            break;
                        }
                    case FtueProgress.FtueStageState.PostActions:
                        {
                            color = "green";
                            // Besides coloring the log, this stores Completed for a stage left in
                            // PostActions; that write happens only inside this ShowLog branch.
                            _profile.FtueStages[ftue] = (int)FtueProgress.FtueStageState.Completed;
                            break;
                        }
                    case FtueProgress.FtueStageState.Completed:
                        {
                            color = "green";
                            break;
                        }
                }

                // Stays -1 when no group has this stage's Id, which the log then shows as -1 core
                // steps.
                int tas = -1;

                for (int i = 0; i < _actionGroups.Count; i++)
                {
                    if (_actionGroups[i].Id == ftue)
                    {
                        tas = _actionGroups[i].Actions.Length;
                        break;
                    }
                }

                // A line reads like SelectGender=<color=green>Completed</color> (3 core steps);
                // red marks any state other than Started, PostActions or Completed.
                cogem += string.Format("{0}=<color={2}>{1}</color> ({3} core steps)\n", ftue,
                    (FtueProgress.FtueStageState)_profile.FtueStages[ftue], color, tas);
            }

            LogWarning(cogem);
        }
    }

    /*
     *  Execute Tutorial is called from the flow of the game, at some point of a menu, game screen, service done, etc.
     *  The requirements are the Screen it is on, server service done and/or current course.
     */
    public void ExecuteTutorial(params string[] tutorialRequirements)
    {
        //Return to normal mode when not in ftue
        if (InFtue == false)
        {
            return;
        }

        // GetTag must run before GetTa: it sets _profile.StageState, which GetTa switches on to
        // choose Actions or PostActions, and it may move a NotStarted stage to Started.
        GetTag();
        GetTa();

        string courseId = UnityService<TransientDataManager>.Instance.CurrentCourseId();

        string screen = GetCurrentScreen();

        // An action with no screen requirement matches any screen; on a mismatch the action stays
        // unexecuted so a later call from the right screen can run it.
        if (_ta.ScreenRequirement == screen || string.IsNullOrEmpty(_ta.ScreenRequirement))
        {
            bool levelRequirementMet = string.IsNullOrEmpty(_ta.LevelRequirement) || _ta.LevelRequirement == courseId;
            // With no arguments every call qualifies; with arguments the current action runs only
            // if its Id is among them, so ExecuteTutorial("TapOnCareer") is skipped while
            // BreakCareerLock is still pending.
            bool allowActionExecution = tutorialRequirements.Length == 0 || tutorialRequirements.Contains(_ta.Id);

            if (levelRequirementMet && allowActionExecution)
            {
                LogWarning(string.Format("********************Executing Action Group '{0}'", _tag.Id, _ta.Id), "blue");

                // The action runs and is flagged Executed before the popup and delayed action are
                // scheduled, and the completion callback runs last, so the stage state advances at
                // once while the popup and delayed action still wait in their coroutines.
                ExecuteAction();

                if (!string.IsNullOrEmpty(_ta.PopupMessage))
                {
                    ShowPopup(_ta.PopupMessage, _ta.PopupDelay, _ta.PopupDuration, _ta.PopupCallback, _ta.Height, _ta.HideCaddyPopupOnScreenClick);
                }

                if (_ta.DelayAction != null)
                {
                    ExecuteDelayAction(_ta.DelayForAction, _ta.DelayAction);
                }

                //This step should be executed when asked
                if (OnPostTaExecuted != null)
                {
                    OnPostTaExecuted();
                }
            }
            else
            {
                LogWarning(string.Format("***********************Skipping '{0}': LevelRequirements {1} or Method.Name {2} not met!", _ta.Id, levelRequirementMet, allowActionExecution), "magenta");
            }
        }
        else
        {
            LogWarning(string.Format("***********************Skipping '{0}': Screen requirements not met! Want {1}, got {2}", _ta.Id, _ta.ScreenRequirement.ToString(), screen.ToString()), "magenta");
        }
    }

    public void ForceCompletingTutorialActionGroup(string tutorialId, bool showPopup = true)
    {
        if (InFtue == false)
        {
            return;
        }

        // Only the group's first action is replayed: its popup shows with no delay and no
        // auto-hide, its DelayAction runs at once rather than after DelayForAction, then its
        // Action, and the stage is stored as Completed. An unknown id does nothing.
        var actionGroup = _actionGroups.Where(t => t.Id == tutorialId).FirstOrDefault();

        if(actionGroup != null)
        {
            var actions = actionGroup.Actions;

            if(showPopup && !string.IsNullOrEmpty(actions[0].PopupMessage))
            {             
                ShowPopup(actions[0].PopupMessage, 0f, 0f, null, actions[0].Height, actions[0].HideCaddyPopupOnScreenClick);
            }

            if(actions[0].DelayAction != null)
            {
                actions[0].DelayAction();
            }

            if(actions[0].Action != null)
            {
                actions[0].Action();
            }

            ForceEndCurrentTutorialStage(tutorialId);
            LogWarning(string.Format("<b>Ftue stage '<i>{0}</i>' is completed</b>", actionGroup.Id), "orange");
        }
    }

    public void ResetTutorialActionGroup(string tutorialId)
    {
        if (InFtue == false)
        {
            return;
        }

        // Stores NotStarted for the stage; the in-memory Executed flags of its actions are left as
        // they are, so within the same session GetTa resumes after the actions already run.
        var actionGroup = _actionGroups.Where(t => t.Id == tutorialId).FirstOrDefault();

        if(actionGroup != null)
        {
            ForceResetCurrentTutorialStage(tutorialId);
            LogWarning(string.Format("<b>Ftue stage '<i>{0}</i>' is reset</b>", actionGroup.Id), "orange");
        }
    }

    /// <summary>
    /// Checks the current Tutorial Action group. 
    /// If it is the daily's last one, returns true.
    /// </summary>
    /// <returns>Returns true if _tag.Id == FtueProgress.FtueStage.CompleteDaily.ToString(). </returns>
    public bool IsCurrentTutorialActionGroupIsDailyCompleted()
    {
        string tagId = string.Empty;

        // Same earliest-unfinished-stage scan as GetTag, but it neither writes StageState nor
        // starts the stage; when every stage is past PostActions, tagId stays empty and the result
        // is false.
        for (int taIt = (int)FtueProgress.FtueStage.CompleteDaily; taIt >= 0; --taIt)
        {
            FtueProgress.FtueStage itStage = (FtueProgress.FtueStage)taIt;
            string itStageId = itStage.ToString();
            FtueProgress.FtueStageState itStageState = _profile.FtueStages.GetStageStateValue(itStageId);

            if (itStageState <= FtueProgress.FtueStageState.PostActions)
            {
                //Player hasnt finished this stage yet, pick this one
                tagId = itStage.ToString();
            }
        }
        TutorialActionGroup tag = _actionGroups.Where(t => t.Id == tagId).FirstOrDefault();
        if(tag != null && tag.Id == FtueProgress.FtueStage.CompleteDaily.ToString())
        {
            return true;
        }
        return false;
    }
#endregion

    #region Ftue Utilities
    private void GetTag()
    {
        string tagId = string.Empty;

        // The loop walks from CompleteDaily down to the first enum value and overwrites tagId at
        // each unfinished stage, so the survivor is the lowest-numbered stage at or below
        // PostActions. Example: SelectGender Completed, CompleteTutorialHole Started and
        // BreakCareerLock NotStarted leaves CompleteTutorialHole.
        for (int h = (int)FtueProgress.FtueStage.CompleteDaily; h >= 0; --h)
        {
            FtueProgress.FtueStage itStage = (FtueProgress.FtueStage)h;
            string itStageId = itStage.ToString();
            FtueProgress.FtueStageState itStageState = _profile.FtueStages.GetStageStateValue(itStageId);

            if (itStageState <= FtueProgress.FtueStageState.PostActions)
            {
                //Player hasnt finished this stage yet, pick this one
                tagId = itStage.ToString();
                // Records the chosen stage's state for GetTa; TryToStartFtueStage refreshes it
                // again from storage.
                _profile.StageState = itStageState;
            }
        }

        // When nothing is unfinished tagId is empty and no group matches.
        _tag = _actionGroups.Where(t => t.Id == tagId).FirstOrDefault();

        if (_tag != null)
        {
            // Moves a NotStarted stage to Started in memory only; it reaches storage through a
            // later SaveFtue, such as the one in the completion callback.
            bool correctlyStarted = TryToStartFtueStage();

            if (correctlyStarted)
            {
                LogWarning(string.Format("<b>Ftue stage '<i>{0}</i>' is starting</b>", _tag.Id), "orange");
            }
        }
        else
        {
            LogWarning("Tag is null", "red");
        }
    }

    private void GetTa()
    {
        // A callback armed by an earlier call whose action was skipped must not advance whatever
        // stage is current now; the loop below arms it again when the last action is reached.
        OnPostTaExecuted = null;
        TutorialAction[] actions = null;
        FtueProgress.FtueStageState nextStage = FtueProgress.FtueStageState.None;

        //Check where is this action on the Tag...
        switch (_profile.StageState)
        {
            case FtueProgress.FtueStageState.Started:
                {
                    actions = _tag.Actions;   //Use Actions from current TAG

                    //At the end of these actions, if there are PostActions, do them
                    if (_tag.PostActions != null)
                    {
                        nextStage = FtueProgress.FtueStageState.PostActions;
                    }
                    else
                    {
                        //If no post actions, next TAG, otherwise call post actions
                        nextStage = FtueProgress.FtueStageState.Completed;
                    }
                }
                break;

            case FtueProgress.FtueStageState.PostActions:
                {
                    actions = _tag.PostActions;    //Use PostActions from current TAG
                    nextStage = FtueProgress.FtueStageState.Completed;
                }
                break;
        }

        // The callback is armed when the loop reaches the last index, which happens only if every
        // earlier action is already Executed, so it fires right after the last action runs. With
        // two actions and the first executed, i=0 is passed over and i=1 arms the callback and
        // becomes _ta.
        for (int i = 0; i < actions.Length; i++)
        {
            if (i == actions.Length - 1)
            {
                //This step should be executed when asked
                LogWarning("Setting Post action!");

                PostTaAction(() =>
                {
                    //If this Tag reaches its last Ta it will complete or start Post Actions
                    //If Tag finished its Post actions Ta, that means it has been completed
                    IncrementFtueStageState(nextStage);

                    LogWarning(string.Format("<b>Ftue stage <i>'{0}'</i> marked as {1}</b> with {2} steps", _tag.Id, nextStage.ToString(), actions.Length), "orange");
                });
            }

            if (!actions[i].Executed)
            {
                _ta = actions[i];
                break;
            }
        }
    }

    /// <summary>
    /// Marks the action Executed even without an Action delegate, so screen-only steps such as
    /// Viv-Hello count as done once their requirements are met.
    /// </summary>
    private void ExecuteAction()
    {
        LogWarning(string.Format("********************Executing Action: '{0}'", _ta.Id), "blue");

        if (_ta.Action != null)
        {
            LogWarning(string.Format("********************Executing method: '{0}'", _ta.Action.Method.Name), "blue");
            _ta.Action();
        }
        else
        {
            LogWarning("Action not needed here");
        }

        _ta.Executed = true;
    }

    #region Ftue Visuals
    /// <summary>
    /// Translates the key through Localization before the delay starts, then hands off to a
    /// coroutine, so the caller returns at once.
    /// </summary>
    private void ShowPopup(string msg, float delay, float popupDuration, System.Action callback, CaddyPopup.DisplayHeightPosition height, bool hideOnClick)
    {
        StartCoroutine(ShowPopupEnum(Localization.instance.Get(msg), delay, popupDuration, callback, height, hideOnClick));
    }

    private void ExecuteDelayAction(float delayForAction, System.Action delayAction)
    {
        StartCoroutine(ExecutePostActionEnum(delayForAction, delayAction));
    }

    /// <summary>
    /// A zero delay still defers display to a later frame; with popupDuration 0 the message stays
    /// until something else hides it, as FirstTimeTapOnCareer does with CaddyPopup.Instance.Hide().
    /// </summary>
    private IEnumerator ShowPopupEnum(string msg, float delay, float popupDuration, System.Action callback, CaddyPopup.DisplayHeightPosition height, bool hideOnClick)
    {
        yield return new WaitForSeconds(delay);

        CaddyPopup.Instance.ShowMessage(msg, height, hideOnClick);

        if (popupDuration > 0)
        {
            yield return new WaitForSeconds(popupDuration);
            CaddyPopup.Instance.Hide();
        }

    }

    /// <summary>
    /// Waits delayForAction seconds, then runs the delegate if one was given.
    /// </summary>
    private IEnumerator ExecutePostActionEnum(float delayForAction, System.Action delayAction)
    {
        yield return new WaitForSeconds(delayForAction);

        if (delayAction != null)
        {
            delayAction();
        }
    }
    #endregion

    #region Ftue Management
    /// <summary>
    /// Writes Completed for any stage id without checking that it is the current one, and does not
    /// call SaveFtue itself.
    /// </summary>
    public void ForceEndCurrentTutorialStage(string tutorialId)
    {
        _profile.UpdateFtueStageState(tutorialId, FtueProgress.FtueStageState.Completed);
        LogWarning(string.Format("<b>Ftue stage '<i>{0}</i>' is being set to completed</b>", tutorialId), "orange");
    }

    public void ForceResetCurrentTutorialStage(string tutorialId)
    {
        _profile.UpdateFtueStageState(tutorialId, FtueProgress.FtueStageState.NotStarted);
    }

    private void OnVsCompleted()
    {
        HasFinishedVersusGame = true;
    }

    /// <summary>
    /// Writes the state only for values up to Completed and flags a save; it returns true only when
    /// the profile reports a change and the new state is Started, so for the PostActions or
    /// Completed values GetTa passes it returns false.
    /// </summary>
    private bool IncrementFtueStageState(FtueProgress.FtueStageState nextStage)
    {
        if (nextStage <= FtueProgress.FtueStageState.Completed)
        {
            bool stateChanged = _profile.UpdateFtueStageState(_tag.Id, nextStage);

            bool ftueResumed = stateChanged && nextStage == FtueProgress.FtueStageState.Started;
            SaveFtue();
            return ftueResumed;
        }

        return false;
    }

    /// <summary>
    /// StageState is always refreshed from storage; only a NotStarted stage is moved to Started, in
    /// both FtueStages and StageState, and only then does this return true, which GetTag uses to
    /// log the start once.
    /// </summary>
    private bool TryToStartFtueStage()
    {
        var stages = _profile.FtueStages;
        var stage = _profile.FtueStages.GetStageStateValue(_tag.Id);

        _profile.StageState = stage;

        if (stage == FtueProgress.FtueStageState.NotStarted)
        {
            stages[_tag.Id] = (int)FtueProgress.FtueStageState.Started;
            _profile.StageState = FtueProgress.FtueStageState.Started;

            return true;
        }

        return false;
    }

    private void PostTaAction(System.Action action)
    {
        // Wraps the callback so it runs once, clears itself and flags a save. A skipped
        // ExecuteTutorial leaves it armed only until the next call's GetTa clears it.
        OnPostTaExecuted = () =>
        {
            action();
            OnPostTaExecuted = null;

            LogWarning("Clearing Post Ta Action!");

            SaveFtue();
        };
    }
    #endregion

    #region HUD Interaction
    /// <summary>
    /// Checks the current course against the three tutorial hole ids, the middle one written
    /// inline.
    /// </summary>
    public bool PlayerIsPlayingFirstThreeHoles()
    {
        var level = UnityService<TransientDataManager>.Instance.CurrentCourseId();

           bool is1 = level == kLevel_1,
             is2 = level == "0_2",
             is3 = level == kLevel_3;

        return is1 || is2 || is3;
    }

    /// <summary>
    /// A missed ring shows the tap reminder only during the FTUE and only on those three holes.
    /// </summary>
    public void PlayerMissedSnapRing()
    {
        if (InFtue && PlayerIsPlayingFirstThreeHoles())
        {
            CaddyPopup.Instance.ShowMessage("id_ftue_remember_tap", CaddyPopup.DisplayHeightPosition.MiddleTop, true);
        }
    }
    #endregion Hud Interaction

    #region Menu Button Manipulation
    /// <summary>
    /// Dims the and lock buttons if disabled for backing out of menus.
    /// Should only be used while the tutorial is playing.
    /// </summary>
    public void DimAndLockButtonsIfDisabled()
    {
        // For jobs, versus, daily and my-golfer, a disallowed button shows its lock icon and its
        // widgets fade to MainMenu.FadeAlpha, while an allowed one hides the icon and restores
        // alpha 1; career only toggles its lock icon. With only AllowCareer true, four buttons end
        // up faded and locked and career's icon is hidden.
        float fadingAlpha = MainMenu.Instance.FadeAlpha;

        bool enableJobs = true;
        bool enableVersus = true;
        bool enableDaily = true;
        bool enableCareer = true;
        bool enableMyGolfer = true;

        float jobAlpha = 1f;
        float vsAlpha = 1f;
        float dailyAlpha = 1f;
        float myGolferAlpha = 1f;

        if (AllowJobsBtn == false)
        {
            enableJobs = false;
            jobAlpha = fadingAlpha;
        }

        MainMenu.Instance.FtueLockIcons[_jobsBtn].gameObject.SetActive(!enableJobs);
        foreach (var widget in MainMenu.Instance.FtueDisabledButtons[_jobsBtn].Widgets)
            widget.alpha = jobAlpha;

        if (AllowVersus == false)
        {
            enableVersus = false;
            vsAlpha = fadingAlpha;
        }

        MainMenu.Instance.FtueLockIcons[_versusBtn].gameObject.SetActive(!enableVersus);
        foreach (var widget in MainMenu.Instance.FtueDisabledButtons[_versusBtn].Widgets)
            widget.alpha = vsAlpha;

        if (AllowDaily == false)
        {
            enableDaily = false;
            dailyAlpha = fadingAlpha;
        }

        MainMenu.Instance.FtueLockIcons[_dailyBtn].gameObject.SetActive(!enableDaily);
        foreach (var widget in MainMenu.Instance.FtueDisabledButtons[_dailyBtn].Widgets)
            widget.alpha = dailyAlpha;

        if (AllowMyGolfer == false)
        {
            enableMyGolfer = false;
            myGolferAlpha = fadingAlpha;
        }

        MainMenu.Instance.FtueLockIcons[_myGolferBtn].gameObject.SetActive(!enableMyGolfer);
        foreach (var widget in MainMenu.Instance.FtueDisabledButtons[_myGolferBtn].Widgets)
            widget.alpha = myGolferAlpha;

        if (AllowCareer == false)
        {
            enableCareer = false;
        }

        MainMenu.Instance.FtueLockIcons[_careerBtn].gameObject.SetActive(!enableCareer);
    }

    /// <summary>
    /// Shows and plays the lock icon animation, re-enables the collider, restarts the blinking
    /// highlight from alpha 0, restores faded widgets to alpha 1 and passes -1 to
    /// DisableFtueFocusOnButton. It leaves the Allow flags alone; callers set those separately, as
    /// BreakBonusJobsLockDelay does with AllowJobsBtn.
    /// </summary>
    public void UnlockMainMenuButton(int buttonIndex, bool forceFtueFocusOnButton = false)
    {
        MainMenu.Instance.FtueLockIcons[buttonIndex].gameObject.SetActive(true);
        MainMenu.Instance.FtueLockIcons[buttonIndex].Play();

        MainMenu.Instance.EnableButtonCollider(buttonIndex);

        MainMenu.Instance.FtueBlinkingButtons[buttonIndex].GetComponent<UITexture>().alpha = 0;
        MainMenu.Instance.FtueBlinkingButtons[buttonIndex].Play();

        foreach (var widget in MainMenu.Instance.FtueDisabledButtons[buttonIndex].Widgets)
            widget.alpha = 1;

        MainMenu.Instance.DisableFtueFocusOnButton(-1);
    }

    //Sometimes the alpha remains with low value
    public void StopAllBlinkingAnim()
    {
        // Only a blink that is playing is stopped and zeroed; one that is idle keeps its current
        // alpha.
        if (MainMenu.Instance.FtueBlinkingButtons[_jobsBtn].isPlaying)
        {
            MainMenu.Instance.FtueBlinkingButtons[_jobsBtn].Stop();
            MainMenu.Instance.FtueBlinkingButtons[_jobsBtn].GetComponent<UITexture>().alpha = 0;
        }
        if (MainMenu.Instance.FtueBlinkingButtons[_versusBtn].isPlaying)
        {
            MainMenu.Instance.FtueBlinkingButtons[_versusBtn].Stop();
            MainMenu.Instance.FtueBlinkingButtons[_versusBtn].GetComponent<UITexture>().alpha = 0;
        }
        if (MainMenu.Instance.FtueBlinkingButtons[_dailyBtn].isPlaying)
        {
            MainMenu.Instance.FtueBlinkingButtons[_dailyBtn].Stop();
            MainMenu.Instance.FtueBlinkingButtons[_dailyBtn].GetComponent<UITexture>().alpha = 0;
        }
        if (MainMenu.Instance.FtueBlinkingButtons[_careerBtn].isPlaying)
        {
            MainMenu.Instance.FtueBlinkingButtons[_careerBtn].Stop();
            MainMenu.Instance.FtueBlinkingButtons[_careerBtn].GetComponent<UITexture>().alpha = 0;
        }
        if (MainMenu.Instance.FtueBlinkingButtons[_myGolferBtn].isPlaying)
        {
            MainMenu.Instance.FtueBlinkingButtons[_myGolferBtn].Stop();
            MainMenu.Instance.FtueBlinkingButtons[_myGolferBtn].GetComponent<UITexture>().alpha = 0;
        }
    }
    #endregion Menu Button Manipulation
    #endregion Ftue Utilities

    #region Flow of the Game Ftue Calls
    /// <summary>
    /// The non-context menu name takes priority over the game-flow context, and the result is
    /// compared as a string with each action's ScreenRequirement.
    /// </summary>
    string GetCurrentScreen()
    {
        if (InNonContextMenu)
        {
            if (NonContextMenuName == null)
            { NonContextMenuName = string.Empty; }

            return NonContextMenuName;
        }

        return UnityService<GameFlowService>.Instance.GetCurrentContext(GameFlowContextGroup.kContextGroupID).ToString();
    }
    /// <summary>
    /// Post action of FinishHole1 and FinishHole3, run on the Map screen once the hole's Tally step
    /// has advanced the stage to PostActions.
    /// </summary>
    private void OnlyBackToMainMenuButtons()
    {
        //Make sure only the main menu button can be pressed
        MapMenu.Instance.OnlyAllowBackToMainMenu();
    }
    #endregion

    #region Log Utilities
    void Log(string msg, string color = null)
    {
        if (ShowLog && color != null)
        {
        }
    }

    void LogWarning(string msg, string color = null)
    {
        if (ShowLog && color != null)
        {
        }
    }

    void LogError(string msg, string color = null)
    {
        if (ShowLog && color != null)
        {
        }
    }
    #endregion Log Utilities

    #region Airwall Ftue Actions
    /// <summary>
    /// The methods below are the delegates wired into MakeTutorials; most only report a funnel
    /// event through MarketingServices.LogFtueIfNotCompleted.
    /// </summary>
    private void LogLoading()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUELoading);
    }

    private void SelectGender()
    {
        GenderSelectionMenu.Instance.TurnCaddyOnOff();
    }

    private void PlayerChoseGender()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEGender);
    }

    private void PlayerSunkTutorialBall()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUESunk);
    }

    /// <summary>
    /// Delayed half of the career unlock, run 0.3 s after BreakCareerLock, so the collider
    /// restriction and the saved flag are in place before the button animates open.
    /// </summary>
    public void BreakCareerLockDelay()
    {
        UnlockMainMenuButton(_careerBtn, true);
    }

    public void BreakCareerLock()
    {
        // Leaves only the career collider active, so the player's next tap can only be Career,
        // which the TapOnCareer step then handles.
        MainMenu.Instance.DisableAllButtonColliderExcept(_careerBtn);

        // The AllowCareer setter already flags a save and plays the unlock sound; the SaveFtue
        // below repeats the flag.
        AllowCareer = true;

        SaveFtue();

        // once the tutorial is complete mark the ftue as complete
        if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
        {
            // Guarded by the player-stats flag, so the achievement is forced only once; this flag
            // belongs to ProfilePlayerStats, while InFtue reads ProfileFtue.HasCompletedFtue.
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
            UnityService<FeedbackManager>.Instance.ForceHandleAchievementEarned(AchievementIdentifier.FTUE.ToString());
        }
    }

    private void PlayerPressedHole1()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEHole1Start);
    }

    private void GearUp()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEGearUp);
    }

    private void Hole1Complete()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEHole1Complete);
    }

    /// <summary>
    /// Immediate half of the my-golfer unlock; BreakMyGolferLockDelay animates the button 0.3 s
    /// later.
    /// </summary>
    public void BreakMyGolferLock()
    {
        AllowMyGolfer = true;
        SaveFtue();
    }

    public void BreakMyGolferLockDelay()
    {
        UnlockMainMenuButton(_myGolferBtn, false);
    }

    /// <summary>
    /// First step on Career after the unlock: hides the caddy popup left open by BreakCareerLock
    /// and stops any blinking highlight.
    /// </summary>
    private void FirstTimeTapOnCareer()
    {
        CaddyPopup.Instance.Hide();
        StopAllBlinkingAnim();

        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUETapCareer);
    }

    /// <summary>
    /// Delayed action of the BuyClubhouse step, run 0.3 s after that step executes on the Main
    /// screen.
    /// </summary>
    private void BuyClubhouseButtonHighlight()
    {
        //Player will only be able click the buy clubhouse button
        MainMenu.Instance.GetCurrentSelectedItem().EnableUnlockFtueAnim(true);
        MainMenu.Instance.CourseSelectPopup.DisableBackgroundCollider();
    }

    private void BuyCourse()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUETapTravel);
    }

    private void TapOnHole1()
    {
        MapMenu.Instance.DisableCourseSelection();
    }

    private void LogPowerupsShown()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEPowerups);
    }

    private void EnterMyGolfer()
    {
        UnlockMainMenuButton(_myGolferBtn, false);
    }

    /// <summary>
    /// Jobs splits differently from career: the immediate action only restricts colliders, and
    /// AllowJobsBtn turns true in the delayed half 0.3 s later.
    /// </summary>
    public void BreakBonusJobsLock()
    {
        MainMenu.Instance.DisableAllButtonColliderExcept(_jobsBtn);
        SaveFtue();
    }

    public void BreakBonusJobsLockDelay()
    {
        AllowJobsBtn = true;
        UnlockMainMenuButton(_jobsBtn, true);
    }

    private void BoughtCustomization()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEMyGolferCustomization);
    }

    /// <summary>
    /// Versus likewise sets AllowVersus only in its delayed half; the immediate action just flags a
    /// save.
    /// </summary>
    public void BreakVersusLock()
    {
        SaveFtue();
    }

    public void BreakVersusLockDelay()
    {
        AllowVersus = true;
        UnlockMainMenuButton(_versusBtn, false);
    }

    /// <summary>
    /// Runs as the CompleteVersus action; when the player is not IsVsPlayer1, the
    /// WaitForVersusComplete stage is stored as Completed ahead of time, so GetTag's scan passes
    /// over it.
    /// </summary>
    public void AskIfUserWantsNotifications()
    {
        if(!IsVsPlayer1)
        {
            ForceEndCurrentTutorialStage(FtueProgress.FtueStage.WaitForVersusComplete.ToString());
        }
    }

    private void PopNotificationsWindow()
    {
    }

    /// <summary>
    /// Daily sets its flag immediately, as my-golfer does, and animates the button in the delayed
    /// half.
    /// </summary>
    public void BreakDailyLock()
    {
        AllowDaily = true;
        SaveFtue();
    }

    public void BreakDailyLockDelay()
    {
        UnlockMainMenuButton(_dailyBtn, false);
    }

    private void DailyComplete()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEDailyComplete);
    }
    #endregion Airwall Ftue Actions

    #region Ftue Functions
    private void FirstTimeTapOnJob()
    {
        //Hide hand and arrow from bonus jobs, unlock main menu
        CaddyPopup.Instance.Hide();
        // Together with EnableAllButtonCollider below, this undoes the single-button restriction
        // set up by BreakBonusJobsLock.
        MainMenu.Instance.DisableFtueFocusOnButton(_jobsBtn);
        MainMenu.Instance.EnableAllButtonCollider();

        OnlyAllowedLevel = string.Empty;

        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEViewJobs);
    }

    private void Hole3Complete()
    {
        UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEHole3Complete);
    }

    private void SaveFtue()
    {
        // Every persisted change in this class goes through this flag on the FtueProgress profile;
        // writes into FtueStages made without it, such as TryToStartFtueStage's, wait for a later
        // call.
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.FtueProgress);
    }
    #endregion

    #region Other
    /// <summary>
    /// Unlocks all buttons.
    /// Should not be used while in Tutorial
    /// </summary>
    public void UnlockAllButtons()
    {
        // Each setter flags its own save and plays the unlock sound, so this call can play it up
        // to four times.
        AllowJobsBtn = true;
        AllowVersus = true;
        AllowCareer = true;
        AllowMyGolfer = true;
    }
    #endregion
}
