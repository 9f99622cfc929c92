/*
 * Fills three scrolling news tickers (versus, daily, career) with text built from the current
 * player state. InitTickerComponent stores the three components and must run before RefreshTicker,
 * which rebuilds all three in turn. Each ticker is hidden with Activate(false) when NFtueManager
 * does not allow its mode; otherwise it gets a message, possibly empty, through InitData.
 */
using UnityEngine;

public class TickerManager : UnityService<TickerManager>
{
    ScrollingTextRightToLeft _oneOnOne;
    ScrollingTextRightToLeft _daily;
    ScrollingTextRightToLeft _career;

    public void InitTickerComponent(ScrollingTextRightToLeft oneOnOne, ScrollingTextRightToLeft daily, ScrollingTextRightToLeft career)
    {
        _oneOnOne = oneOnOne;
        _daily = daily;
        _career = career;

        // Runs an immediate refresh so the tickers show data as soon as they are wired.
        RefreshTicker();
    }

    public void RefreshTicker()
    {
        SetOneOnOneData();
        SetDailyData();
        SetCareerData();
    }

    private void SetOneOnOneData()
    {
        if (NFtueManager.Instance.AllowVersus)
        {
			_oneOnOne.InitData("One on One News... One on One News...");
        }
        else
        {
            _oneOnOne.Activate(false);
        }
    }

    private void SetDailyData()
    {
        if (NFtueManager.Instance.AllowDaily)
        {
            string msg = string.Empty;

            // With no dailies loaded the message stays empty and the ticker is still initialised
            // with it.
            if (UnityService<DailyManager>.Instance.Dailies != null && UnityService<DailyManager>.Instance.Dailies.Count > 0)
            {
                if (UnityService<DailyManager>.Instance.LastCompletedDaily == null)
                {
                    msg = "The Monday daily can now be played.";
                }
                else
                {
                    WWWPlayer.Daily dailyCompleted = UnityService<DailyManager>.Instance.LastCompletedDaily;
                    // Stamps each daily with its index as its day; Dailies needs at least as many
                    // entries as DailyWeekTable.Day has names, otherwise the indexing throws.
                    for (int i = 0; i < System.Enum.GetNames(typeof(DailyWeekTable.Day)).Length; i++)
                    {
                        WWWPlayer.Daily daily = UnityService<DailyManager>.Instance.Dailies[i];
                        daily.CurrentDay = (DailyWeekTable.Day)i;
                    }
               
                    bool anyCourseShown = false;

                    for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
                    {
                        WWWPlayer.Daily dailyAll = UnityService<DailyManager>.Instance.Dailies[i];
                        
                        // Picks the daily one day after the last completed one: if the completed
                        // day has value 2, the daily whose day is 3 is named. When several match,
                        // the last one wins.
                        if((int)dailyCompleted.CurrentDay + 1 == (int)dailyAll.CurrentDay)
                        {
                            anyCourseShown = true;
                            msg = "You can now play the " + dailyAll.CurrentDay.ToString() + " daily.";
                        }
                    }

                    // Reached when no daily follows the completed one, for example when the
                    // completed day is the last value of the enum.
                    if (!anyCourseShown) // Special case if the weeklyDaily will finish
                        msg = "There is less then 1 day to complete the weekly daily";	

                }
            }
            _daily.InitData(msg);
        }
        else
        {
            _daily.Activate(false);
        }
    }

    private void SetCareerData()
    {
        if (NFtueManager.Instance.AllowCareer)
        {
            string msg = string.Empty;

            PlayerScore playerScore = UnityService<PersistentManager>.Instance.ProfilePlayerScore;
            int countCarrierCourses = playerScore.LastUnlockedLevelList.Count;

            // Course index i is used for both the player score and the GameProgressionMapSettings
            // courses, so both lists need the same order.
            for (int i = 0; i < countCarrierCourses; ++i)
            {
                if (playerScore.IsCourseUnlocked(i))
                {
                    int currentHoleInCareer = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(i);
                    string courseName = GameProgressionMapSettings.Instance.Courses[i].CourseName;

                    if (!string.IsNullOrEmpty(msg))
                    {
                        // Five spaces separate entries, e.g. two unlocked courses give "You are at
                        // hole 3 in X     You are at hole 1 in Y".
                        msg += "     ";
                    }

                    msg += "You are at hole " + currentHoleInCareer + " in " + Localization.Get(courseName);
                }
            }
            _career.InitData(msg);
        }
        else
        {
            _career.Activate(false);
        }
    }
}
