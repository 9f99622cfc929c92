/*
 * Defines the main navigation context group. The constructor registers every ContextID value as a
 * uid, and CreateContext builds the matching context on the shared Domain when the base asks for
 * one. The static helpers read the current context of group 0 through GameFlowService to decide
 * whether interruptions are allowed. They also restart the flow at Boot after resetting game mode
 * and menu flags, and quit the app only after the main menu has been seen this launch.
 */
#region

using UnityEngine;

#endregion

public class GameFlowContextGroup : GameFlowSystem.ContextGroup
{
    /// <summary>
    /// These values are the uints passed to RegisterContextUid, matched in CreateContext and
    /// compared with GetCurrentContextUid; numbering starts at 1.
    /// </summary>
    public enum ContextID
    {
        Boot = 1,
        Map = 2,
        LevelInfo = 3,
        GearUp = 4,
        Loading = 5,
        Tally = 6,
        MyGolfer = 7,
        Settings = 8,
        Clubhouse = 9,
        Stats = 10,
        VersusBettingMain = 11,
        VersusMain = 12,
        VersusNew = 13,
        VersusRoundParameters = 14,
        IAPShop = 15,
        DailyMain = 16,
        DownloadCourse = 17,
        GenderSelection = 18,
        SmartTips = 19,
        Main = 20
    }

    /// <summary>
    /// Equals GameFlowContextSystem.ContextGroupID.MainGameFlow (0) and is the key this group is
    /// added under, so every GameFlowService call here targets this group.
    /// </summary>
    public const uint kContextGroupID = 0;

    public GameFlowContextGroup(GameFlowSystem.Domain domain)
        : base(domain)
    {
        // Each uid registered here needs a matching case in CreateContext, since any uid without
        // one gets null from it.
        RegisterContextUid((uint) ContextID.Boot);
        RegisterContextUid((uint) ContextID.Map);
        RegisterContextUid((uint) ContextID.LevelInfo);
        RegisterContextUid((uint) ContextID.GearUp);
        RegisterContextUid((uint) ContextID.Loading);
        RegisterContextUid((uint) ContextID.Tally);
        RegisterContextUid((uint) ContextID.MyGolfer);
        RegisterContextUid((uint) ContextID.Settings);
        RegisterContextUid((uint) ContextID.Clubhouse);
        RegisterContextUid((uint) ContextID.Stats);
        RegisterContextUid((uint) ContextID.VersusBettingMain);
        RegisterContextUid((uint) ContextID.VersusMain);
        RegisterContextUid((uint) ContextID.VersusNew);
        RegisterContextUid((uint) ContextID.VersusRoundParameters);
        RegisterContextUid((uint) ContextID.IAPShop);
        RegisterContextUid((uint) ContextID.DailyMain);
        RegisterContextUid((uint) ContextID.DownloadCourse);
        RegisterContextUid((uint) ContextID.GenderSelection);
        RegisterContextUid((uint) ContextID.SmartTips);
        RegisterContextUid((uint) ContextID.Main);
    }

    public override string Name
    {
        get { return "GameFlowContextGroup"; }
    }

    /// <summary>
    /// Called by the base with a registered uid; each case passes the shared Domain to a new
    /// context, and an unmatched uid falls through to default and returns null.
    /// </summary>
    protected override GameFlowSystem.Context CreateContext(uint aContextUid)
    {
        switch (aContextUid)
        {
            case (uint) ContextID.Boot:
                return new BootContext(Domain);
            case (uint) ContextID.Map:
                return new MapContext(Domain);
            case (uint) ContextID.LevelInfo:
                return new LevelInfoContext(Domain);
            case (uint) ContextID.GearUp:
                return new GearUpContext(Domain);
            case (uint) ContextID.Loading:
                return new LoadingContext(Domain);
            case (uint) ContextID.Tally:
                return new TallyContext(Domain);
            case (uint) ContextID.MyGolfer:
                return new MyGolferContext(Domain);
            case (uint) ContextID.Settings:
                return new SettingsContext(Domain);
            case (uint) ContextID.Clubhouse:
                return new ClubhouseContext(Domain);
            case (uint) ContextID.Stats:
                return new StatsContext(Domain);
            case (uint) ContextID.VersusBettingMain:
                return new VersusBettingMainContext(Domain);
            case (uint) ContextID.VersusMain:
                return new VersusMainContext(Domain);
            case (uint) ContextID.VersusNew:
                return new VersusNewContext(Domain);
            case (uint) ContextID.VersusRoundParameters:
                return new VersusRoundParametersContext(Domain);
            case (uint) ContextID.IAPShop:
                return new IAPShopContext(Domain);
            case (uint) ContextID.DailyMain:
                return new DailyMainContext(Domain);
            case (uint) ContextID.DownloadCourse:
                return new DownloadCourseContext(Domain);
            case (uint) ContextID.GenderSelection:
                return new GenderSelectionContext(Domain);
            case (uint) ContextID.SmartTips:
                return new SmartTipsContext(Domain);
            case (uint) ContextID.Main:
                return new MainContext(Domain);
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// Returns false only while the current context is Tally, Boot, Loading or DownloadCourse; for
    /// example current uid 6 (Tally) gives false and uid 2 (Map) gives true. The current uid is
    /// fetched again for each comparison.
    /// </summary>
    public static bool IsDuringInterruptibleContext()
    {
        return UnityService<GameFlowService>.Instance.GetCurrentContextUid(kContextGroupID) != (uint) ContextID.Tally &&
               UnityService<GameFlowService>.Instance.GetCurrentContextUid(kContextGroupID) != (uint) ContextID.Boot &&
               UnityService<GameFlowService>.Instance.GetCurrentContextUid(kContextGroupID) != (uint) ContextID.Loading &&
               UnityService<GameFlowService>.Instance.GetCurrentContextUid(kContextGroupID) != (uint) ContextID.DownloadCourse;
    }

    /// <summary>
    /// Resets shared state before requesting the transition, so the Boot context starts with
    /// SinglePlayer mode, reboot flags set and the WWW manager reset.
    /// </summary>
    public static void Reboot()
    {
        UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;

        MainMenu.SetRebootFlag();
        MyGolferMenu.SetRebootFlag();
        MapMenu.ResetVerificationFlag();
        UnityService<WWWManager>.Instance.Reset();
        // Transition id 0 with pushToNavigationStack true puts Boot on the navigation stack like a
        // normal forward move.
        UnityService<GameFlowService>.Instance.RequestTransition(kContextGroupID, (uint) ContextID.Boot, 0, true);
    }

    public static void QuitApp()
    {
        // When the main menu has not been visited this launch, the back press is only logged and
        // the app keeps running.
        if (MainMenu.HasVisitedMainMenuThisLaunch)
        {
            Application.Quit();
        }
        else
        {
            Logger.Log("BackButtonPressed", Logger.EventType.ButtonInput);
        }
    }
}
