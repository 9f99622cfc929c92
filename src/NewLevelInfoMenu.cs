/*
 * A sliding menu that shows a hole's basic info. Par and time use fixed English formats rather
 * than localized text, and cup size is shown as the upper-cased enum name. Back sets the map menu
 * as the next menu and closes; Play only closes.
 */
using UnityEngine;

public class NewLevelInfoMenu : SlidingMenu<NewLevelInfoMenu>
{
    public MapLevelController LevelInfoController;
    public UILabel CourseName;
    public UILabel Par;
    public UILabel Yards;
    public UILabel Time;
    public UILabel WindSpeed;
    public UILabel HoleSize;

    /// <summary>
    /// Example: par 4 gives "PAR 4". Time shows the time-of-day enum name followed by "H".
    /// </summary>
    private const string kParFormat = "PAR {0}";
    private const string kTimeFormat = "{0}H";

    public void Initialize(LevelInfo levelInfo)
    {
        LevelInfoController.BasicUpdateLevelInfo(levelInfo);

        CourseName.text = Localization.instance.Get(levelInfo.CourseName);
        Par.text = string.Format(kParFormat, levelInfo.Par);
        Yards.text = UnitConvertor.ToBigUnitDistanceShortString(levelInfo.GetDistanceFromTeePosition(levelInfo.GetTeePosition()), "F0");
        Time.text = string.Format(kTimeFormat, levelInfo.LevelTimeOfDay);
        WindSpeed.text = levelInfo.GetWindSpeedStr();
        HoleSize.text = levelInfo.CupSize.ToString().ToUpper();
    }

    public void OnBackButtonClicked()
    {
        _nextMenu = ManagerSingleton<NewMapMenu>.Instance;
        Close();
    }

    public void OnPlaySelected()
    {
        Close();
    }
}
