/*
 * Reads the player's saved profile through the PersistentManager service and passes each value to
 * the class's Send or SendAttribute helpers. Events from Send reach each analytics system, and
 * attributes from SendAttribute reach Swrve alone. Every value is read at the moment of the call,
 * so it matches what the profile holds then.
 */
using System.Collections.Generic;
using Analytics;

/// <summary>
/// The marketing logs that read the player's profile or score.
/// </summary>
public partial class MarketingServices
{
    #region Player
    public void LogGameSession()
    {
        // The retention event carries the days since the profile joined; LogDaysSinceJoined stores
        // the same number as a Swrve attribute instead.
        Send(EventId.Retention, EventParam.DaysSinceInstall, UnityService<PersistentManager>.Instance.ProfilePlayerStats.DaysSinceJoined());
    }

    public void LogDaysSinceJoined()
    {
        SendAttribute(EventParam.DaysSinceInstall, UnityService<PersistentManager>.Instance.ProfilePlayerStats.DaysSinceJoined());
    }

    public void LogNotificationsEnabled()
    {
        SendAttribute("notifications_enabled", UnityService<PersistentManager>.Instance.ProfileSetting.Notifications);
    }

    public void LogInFtue()
    {
        // The flag is negated, so the attribute reads True while the tutorial is still unfinished
        // and False once it is completed.
        SendAttribute("in_ftue", !UnityService<PersistentManager>.Instance.ProfileFtue.HasCompletedFtue);
    }

    public void LogGenderSelected()
    {
        Send(EventId.CustomizationGenderSelected, EventParam.Gender, UnityService<PersistentManager>.Instance.ProfileCustomization.Gender);
    }

    public void LogVipMemebership()
    {
        SendAttribute("vip_member", UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);
    }

    public void LogCustomizationItemPurchaseCompleted(string itemName)
    {
        // Two parameters are needed, so the map is built here rather than through the
        // single-parameter Send; the purchase count is turned into decimal text.
        Send(EventId.CustomizationPurchaseCompleted, new Dictionary<string, string>()
        {
            { EventParam.CustomizationItemId, itemName },
            { EventParam.CustomizationNumItemsBought, UnityService<PersistentManager>.Instance.ProfileCustomization.NumItemsBought.ToString() }
        });
    }

    public void LogScore(int levelNumber, ScoreManager.Score score)
    {
        string eventId;
        // Each named score has its own event id; any other value, such as a score worse than a
        // bogey, falls to the default and is sent as ScoreBogeyPlus.
        switch (score)
        {
            case ScoreManager.Score.HoleInOne: eventId = EventId.ScoreHoleInOne; break;
            case ScoreManager.Score.Albatross: eventId = EventId.ScoreAlbatross; break;
            case ScoreManager.Score.Eagle: eventId = EventId.ScoreEagle; break;
            case ScoreManager.Score.Birdie: eventId = EventId.ScoreBirdie; break;
            case ScoreManager.Score.Par: eventId = EventId.ScorePar; break;
            case ScoreManager.Score.Bogey: eventId = EventId.ScoreBogey; break;
            default: eventId = EventId.ScoreBogeyPlus; break;
        }
        Send(eventId, EventParam.LevelNumber, levelNumber);
    }
    #endregion
}
