/*
 * A debug page for server selection, leaderboard override values and test push notifications.
 * OnOpen seeds the Cheats overrides from the current server and the profile stats and refreshes
 * every label. The Prev and Next handlers step one override with GetPrevIndex or GetNextIndex and
 * redraw its label. Switching the mirror dev server or connecting to a different server clears the
 * login info, resets the web cache and reboots the game flow. Scheduling sends direct
 * notifications to the logged-in user under a fixed replace token, which the delete handler builds
 * the same way.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMenuPage10 : DebugMenuPageBase
{
  public UIInitSlider UseMirrorsDevSlider;

  public UILabel TimeToFireNotif;
  public UILabel NumberOfEvents;

  public UIValue             ServerNameValue;
  public UIButton            ConnectServerButton;
  public UIValue             WeekNumberOverrideValue;
  public UIValue             CurrentLeagueOverrideValue;
  public UIValue             LastWeekYearOverrideValue;
  public UIValue             DailyDayOverrideValue;

  /// <summary>
  /// Delay in minutes between scheduled notifications. The decrease handler keeps it at 1 or more.
  /// </summary>
  private int                _timeToLaunch = 1;
  /// <summary>
  /// How many notifications one schedule request creates, kept at 1 or more.
  /// </summary>
  private int                _numberOfEvents = 1;

  public override void OnOpen()
  {
    UseMirrorsDevSlider.InitSliderValue(Cheats.UseMirrorsDevDebuggingServer ? 1.0f : 0.0f);

    UpdateScheduleTime();
    UpdateNumberOfEvents();

    // The server override is rebuilt on every open, which discards any selection made with Prev or
    // Next that was never connected.
    if (Cheats.UseMirrorsDevDebuggingServer)
    {
      Cheats.ConnectedServerOverride = ServerName.COUNT;
    }
    else
    {
      Cheats.ConnectedServerOverride = WWWCache.Instance.ServerEnv.ToEnum<ServerName>();
    }
    UpdateServerDebugUI();

    // -1 means no override yet. The first open copies the profile's week number, so later opens
    // keep the value that was chosen.
    if (Cheats.WeekNumberOverride == -1)
    {
      Cheats.WeekNumberOverride = UnityService<PersistentManager>.Instance.ProfilePlayerStats.WeekNumber;
    }
    UpdateCurrentWeekNumber();

    if (Cheats.CurrentLeagueOverride == -1)
    {
      Cheats.CurrentLeagueOverride = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague;
    }
    UpdateCurrentLeague();

    UpdateLastWeekYear();
    UpdateDailyDay();
  }

  private void UpdateScheduleTime()
  {
    TimeToFireNotif.text = _timeToLaunch.ToString();
  }

  private void UpdateNumberOfEvents()
  {
    NumberOfEvents.text = _numberOfEvents.ToString();
  }

  private void UpdateServerDebugUI()
  {
    // With the mirror dev server on, the server picker and connect button are hidden and the name
    // label is left unchanged.
    bool useSliders = !Cheats.UseMirrorsDevDebuggingServer;
    if (useSliders)
    {
      ServerNameValue.SetValue(Cheats.ConnectedServerOverride.ToString());
    }

    ServerNameValue.gameObject.SetActive(useSliders);
    ConnectServerButton.gameObject.SetActive(useSliders);
  }

  private void UpdateCurrentWeekNumber()
  {
    WeekNumberOverrideValue.SetValue(Cheats.WeekNumberOverride.ToString());
  }

  private void UpdateCurrentLeague()
  {
    // The stored integer is cast to LeagueType for display. ToString gives the member name, or the
    // raw number when no member matches.
    LeagueType leagueType = (LeagueType)Cheats.CurrentLeagueOverride;
    CurrentLeagueOverrideValue.SetValue(leagueType.ToString());
  }

  private void UpdateLastWeekYear()
  {
    System.DateTime curDate = UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastWeekDate;
    // LastWeekYearOverride is an offset in years from the profile's LastWeekDate, not a year. For
    // example, an offset of -1 shows the year before the stored date's year.
    curDate = curDate.AddYears(Cheats.LastWeekYearOverride);
    LastWeekYearOverrideValue.SetValue(curDate.ToString("yyyy"));
  }

  private void UpdateDailyDay()
  {
    DailyDayOverrideValue.gameObject.SetActive(true);
    DailyDayOverrideValue.SetValue(Cheats.DailyDayOverride.ToString());
  }

  private void OnUseMirrorsDevChanged(float sliderValue)
  {
    bool wasUseMirrorsEnabled = Cheats.UseMirrorsDevDebuggingServer;
    // Any nonzero slider value turns the mirror server on.
    Cheats.UseMirrorsDevDebuggingServer = sliderValue == 0 ? false : true;

    // This indicates a value change, so we should reboot the app to force the connection to remake.
    if (Cheats.UseMirrorsDevDebuggingServer != wasUseMirrorsEnabled)
    {
      LoginCache.ResetActiveAccountInfo();
      LoginCache.ResetGuestAccountInfo();

      WWWCache.Instance.Reset();
      WWWCache.Instance.InitServerURL();
      GameFlowContextGroup.Reboot();
    }

    // This runs after a reboot request as well, updating picker visibility for the new flag.
    UpdateServerDebugUI();
  }

  private void OnPrevServer()
  {
    // Steps the selected server with ServerName.COUNT as the range bound and 0 as the lowest
    // value. Nothing reconnects until OnConnectServer.
    int index = GetPrevIndex((int)Cheats.ConnectedServerOverride, (int)ServerName.COUNT, 0);
    Cheats.ConnectedServerOverride = (ServerName)(index);
    UpdateServerDebugUI();
  }

  private void OnNextServer()
  {
    int index = GetNextIndex((int)Cheats.ConnectedServerOverride, (int)ServerName.COUNT, 0);
    Cheats.ConnectedServerOverride = (ServerName)(index);
    UpdateServerDebugUI();
  }

  private void OnConnectServer()
  {
    // Compares the enum name with the current environment string, so choosing the server already
    // in use does nothing.
    if (Cheats.ConnectedServerOverride.ToString() != WWWCache.Instance.ServerEnv)
    {
      LoginCache.ResetActiveAccountInfo();
      LoginCache.ResetGuestAccountInfo();

      WWWCache.Instance.Reset();
      WWWCache.Instance.InitServerURL();
      GameFlowContextGroup.Reboot();
    }
  }

  private void OnPrevWeekNumber()
  {
    int curVal = Cheats.WeekNumberOverride;
    // Week numbers step with 52 as the bound and 1 as the lowest value.
    int newVal = GetPrevIndex(curVal, 52, 1);
    Cheats.WeekNumberOverride = newVal;
    UpdateCurrentWeekNumber();
  }

  private void OnNextWeekNumber()
  {
    int curVal = Cheats.WeekNumberOverride;
    int newVal = GetNextIndex(curVal, 52, 1);
    Cheats.WeekNumberOverride = newVal;
    UpdateCurrentWeekNumber();
  }

  private void OnPrevLeague()
  {
    int curVal = Cheats.CurrentLeagueOverride;
    // The member count of LeagueType bounds the league step, with 1 as the lowest value.
    int newVal = GetPrevIndex(curVal, System.Enum.GetNames(typeof(LeagueType)).Length, 1);
    Cheats.CurrentLeagueOverride = newVal;
    UpdateCurrentLeague();
  }

  private void OnNextLeague()
  {
    int curVal = Cheats.CurrentLeagueOverride;
    int newVal = GetNextIndex(curVal, System.Enum.GetNames(typeof(LeagueType)).Length, 1);
    Cheats.CurrentLeagueOverride = newVal;
    UpdateCurrentLeague();
  }

  private void OnPrevYear()
  {
    // The year offset has no bound in either direction.
    Cheats.LastWeekYearOverride--;
    UpdateLastWeekYear();
  }

  private void OnNextYear()
  {
    Cheats.LastWeekYearOverride++;
    UpdateLastWeekYear();
  }

  private void OnPrevDailyDay()
  {
    // Days step over every DailyWeekTable.Day member, starting from 0.
    int index = GetPrevIndex((int)Cheats.DailyDayOverride, System.Enum.GetNames(typeof(DailyWeekTable.Day)).Length, 0);
    Cheats.DailyDayOverride = (DailyWeekTable.Day)(index);
    UpdateDailyDay();
  }

  private void OnNextDailyDay()
  {
    int index = GetNextIndex((int)Cheats.DailyDayOverride, System.Enum.GetNames(typeof(DailyWeekTable.Day)).Length, 0);
    Cheats.DailyDayOverride = (DailyWeekTable.Day)(index);
    UpdateDailyDay();
  }

  private void OnResetOverrideValues()
  {
    Cheats.ResetLeaderboardOverrideValues();
    // Relabels all four override displays after the reset so the page matches Cheats.
    UpdateLastWeekYear();
    UpdateCurrentWeekNumber();
    UpdateCurrentLeague();
    UpdateDailyDay();
  }

  private void OnIncreaseTime()
  {
    _timeToLaunch++;
    UpdateScheduleTime();
  }

  private void OnDecreaseTime()
  {
    _timeToLaunch--;
    // Clamped to at least one minute, so no notification is scheduled for the current server time
    // itself.
    if (_timeToLaunch < 1)
    {
      _timeToLaunch = 1;
    }
    UpdateScheduleTime();
  }

  private void OnIncreaseNumberOfEvents()
  {
    _numberOfEvents++;
    UpdateNumberOfEvents();
  }

  private void OnDecreaseNumberOfEvents()
  {
    _numberOfEvents--;
    if (_numberOfEvents < 1)
    {
      _numberOfEvents = 1;
    }
    UpdateNumberOfEvents();
  }

  private void OnSchedule()
  {
    OVOCreateDirectNotificationRequest request = new OVOCreateDirectNotificationRequest();

    string playerName = UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name;
    string message = string.Format(Localization.instance.Get("id_versus_turn_notify_reminder_1"), playerName);

    List<string> userIds = new List<string>();
    List<long> timestamps = new List<long>();

    userIds.Add(WWWCache.Instance.LoginUserId);
    // Event i fires i times the delay after the current server time. For example, a delay of 5
    // with 3 events gives 5, 10 and 15 minutes.
    for (int i = 1; i <= _numberOfEvents; i++)
    {
      timestamps.Add(Utilities.DateTimeUtcToUnixTimestamp(WWWCache.Instance.GetServerTime() + System.TimeSpan.FromMinutes(_timeToLaunch * i)));
    }

    // The token is the user id plus a fixed suffix. It matches the token OnDeleteScheduledEvents
    // builds, so the delete request refers to these same notifications.
    string replaceToken = WWWCache.Instance.LoginUserId + "::00001";

    request.SetupRequest(message, userIds, timestamps, replaceToken, false);

    UnityService<WWWManager>.Instance.Commit(request);
  }

  private void OnDeleteScheduledEvents()
  {
    OVODeleteDirectNotificationRequest request = new OVODeleteDirectNotificationRequest();
    string replaceToken = WWWCache.Instance.LoginUserId + "::00001";
    request.SetupRequest(replaceToken);
    UnityService<WWWManager>.Instance.Commit(request);
  }
}
