using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "GameFlow" asset: the splash scenes shown at boot and the scenes of each menu context.
/// </summary>
public class SceneLoaderConfig : ScriptableObject
{
    /// <summary>
    /// Context ids of the main flow group (GameFlowContextGroup.ContextID), under their menu names.
    /// </summary>
    public enum Context
    {
        GenderSelectionMenu = 18,
        MainMenu = 20
    }

    /// <summary>
    /// The scene a context loads, and the scenes it adds to it.
    /// </summary>
    [Serializable]
    public class MenuInfo
    {
        public string MainSceneName;
        public List<string> AdditionalSceneNames;
    }

    /// <summary>
    /// One logo screen per scene, shown in this order.
    /// </summary>
    public List<string> SplashScreenNames;

    public MenuInfo MainMenuInfo;
    public MenuInfo MapMenuInfo;
    public MenuInfo LevelInfoMenuInfo;
    public MenuInfo GearUpMenuInfo;
    public MenuInfo LoadingMenuInfo;
    public MenuInfo TallyMenuInfo;
    public MenuInfo MyGolferMenuInfo;
    public MenuInfo SettingsMenuInfo;
    public MenuInfo ClubhouseMenuInfo;
    public MenuInfo StatsMenuInfo;
    public MenuInfo VersusBettingMenuInfo;
    public MenuInfo VersusMainMenuInfo;
    public MenuInfo VersusNewMenuInfo;
    public MenuInfo VersusRoundParametersMenuInfo;
    public MenuInfo IAPShopMenuInfo;
    public MenuInfo DailyMainMenuInfo;
    public MenuInfo DownloadCourseMenuInfo;
    public MenuInfo GenderSelectionMenuInfo;
    public MenuInfo SmartTipsMenuInfo;
}
