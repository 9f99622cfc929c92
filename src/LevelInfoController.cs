/*
 * Shows the info panel for a golf hole: course name, par, tee-to-hole distance, time of day, wind,
 * cup size, level number, and up to three objective rows with their cash rewards and earned state.
 * Start takes the level from TransientDataManager, and Initialize can also be called directly.
 * Initialize fills the static labels and gives the profile a default club and ball if none are
 * equipped. It then calls UpdateLevelInfo, which rebuilds the objective rows and can be called
 * again on its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelInfoController : ManagerSingleton<LevelInfoController>
{
    /// <summary>
    /// Alpha applied to an objective label once that objective has been earned.
    /// </summary>
    private const float kGreyOutAlpha = 0.5f;
    public string LevelScene;
    public MapLevelController MapInfo;
    public UILabel CourseName;
    public UILabel Par;
    public UILabel Yards;
    public UILabel Time;
    public UILabel WindSpeed;
    public UILabel HoleSize;
    public Vector3 HolePosition;
    public UILabel LevelNumberLabel;
    public UILabel[] ObjectiveLabels;
    public UILabel[] CashLabels;
    public UISprite[] CurrencyIcons;
    public UILabel BackButtonLabel;
    public UILabel PlayButtonLabel;
    public UISprite[] FullStars;
    public UISprite[] Checkmarks;
    public UILabel CurrentClubName;
    public UILabel CurrentBallName;
    public UILabel RangeLabel;
    public UISlider SnapSlider;
    public UISlider SpinSlider;
    public UISlider SidespinSlider;
    public UISlider PuttingSlider;

    [HideInInspector]
    public List<ObjectiveAbstract> ObectivesForCurrentLevel;

    public enum Objective
    {
        firstObjective,
        secondObjective,
        thirdObjective
    }

    public enum Size
    {
        Small,
        Medium,
        Large
    }

    public enum Weather
    {
        Sunny,
        Cloudy,
        Foggy,
        Rainy
    }

    protected void Start()
    {
        // With no current level set, the panel keeps its inspector values until Initialize is
        // called.
        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
        {
            Initialize(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
        }
    }
    
    public void Initialize(LevelInfo levelInfo)
    {
        MapInfo.BasicUpdateLevelInfo(levelInfo);

        CourseName.text = Localization.instance.Get(levelInfo.CourseName);
        Par.text = Localization.instance.Get("id_common_par") + " " + levelInfo.Par;
        // The tee-to-hole distance is shown in the large distance unit with no decimals ("F0").
        Yards.text = UnitConvertor.ToBigUnitDistanceShortString(levelInfo.GetDistanceFromTeePosition(levelInfo.GetTeePosition()), "F0");
        Time.text = levelInfo.LevelTimeOfDay.ToDescription();
        WindSpeed.text = levelInfo.GetWindSpeedStr();
        HoleSize.text = levelInfo.CupSize.ToDescription();

        int levelIndex = levelInfo.GetDisplayIndexForCurrentHole();
        LevelNumberLabel.text = levelIndex.ToString();

        BackButtonLabel.text = Localization.instance.Get("id_common_back");
        PlayButtonLabel.text = Localization.instance.Get("id_common_play");

        // A profile with no equipped club gets the first entry of the club config's stat list; the
        // ball check below follows the same rule with the ball config.
        if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasEquippedClub())
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedClubName(ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList[0].Name);
        }
        
        if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasEquippedBall())
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetEquippedBallName(ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList[0].Name);
        }

        UpdateLevelInfo(levelInfo);
    }

    public void UpdateLevelInfo(LevelInfo levelInfo)
    {
        UpdateObjectivesList(levelInfo);
    }

    private void UpdateObjectivesList(LevelInfo levelInfo)
    {

        List<ObjectiveData> objectivesList = levelInfo.ObjectivesForCurrentHole();
        // Rows are filled only when the hole has at least three objectives; with fewer, the labels
        // stay as they were.
        if (objectivesList != null && objectivesList.Count > 2)
        {
            // The loop count comes from the earned-flags list for this level, not from the
            // objectives list. The objectives list and every label and sprite array must therefore
            // hold at least that many entries.
            for (int i = 0; i < UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(levelInfo.LevelNumber).Count; ++i)
            {
                ObjectiveLabels[i].text = objectivesList[i].Description;

                CashLabels[i].text = objectivesList[i].CurrencyAmount.ToString();

                // An earned objective hides its cash, currency icon and star, shows a checkmark
                // and greys its text. An unearned one shows them again. Example: flags [true,
                // false, false] give one greyed, checked row and two rows showing their cash
                // rewards.
                if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(levelInfo.LevelNumber)[i])
                {
                    CashLabels[i].gameObject.SetActive(false);
                    CurrencyIcons[i].gameObject.SetActive(false);
                    FullStars[i].gameObject.SetActive(false);
                    Checkmarks[i].gameObject.SetActive(true);
                    ObjectiveLabels[i].alpha = kGreyOutAlpha;
                }
                else
                {
                    CashLabels[i].gameObject.SetActive(true);
                    CurrencyIcons[i].gameObject.SetActive(true);
                    FullStars[i].gameObject.SetActive(true);
                    Checkmarks[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
