/*
 * Writes the time left in the weekly event into the UILabel on the same object, both on awake and
 * on each enable. With more than one day left it shows days. On the last day it shows hours or
 * minutes taken from the last daily. Otherwise the label is blank.
 */
using System;
using UnityEngine;

public class WeeklyLeaderboardTimer : MonoBehaviour
{
   private UILabel _weeklyTimer;
   /// <summary>
   /// The label is looked up on first use and cached.
   /// </summary>
   private UILabel WeeklyTimer { get { if (_weeklyTimer == null) _weeklyTimer = GetComponent<UILabel>(); return _weeklyTimer; } }

   void Awake()
   {
      SetWeeklyTimer();
   }

   void OnDestroy()
   {
      _weeklyTimer = null;
   }

   private void OnEnable()
   {
      SetWeeklyTimer();
   }

   private void SetWeeklyTimer()
   {
      int days = UnityService<DailyManager>.Instance.GetRemainingDays();

      if (days > 1)
      {
         WeeklyTimer.text = string.Format(Localization.instance.Get("id_weekly_ends_in"), days, Localization.instance.Get("id_time_days"));
      }
      else if (days == 1)
      {
         WWWPlayer.Daily daily = UnityService<DailyManager>.Instance.LastDaily;
         if (daily != null)
         {
            TimeSpan remainingTime = daily.GetRemainingTime();
            // Hours are shown while more than one hour remains. Below that, minutes are rounded
            // up, so 0.4 minutes shows 1 and 59.2 shows 60.
            if (remainingTime.TotalHours > 1)
            {
               WeeklyTimer.text = string.Format(Localization.instance.Get("id_weekly_ends_in"), remainingTime.Hours, Localization.instance.Get("id_time_hours"));
            }
            else
            {
               WeeklyTimer.text = string.Format(Localization.instance.Get("id_weekly_ends_in"), Mathf.CeilToInt((float)remainingTime.TotalMinutes), Localization.instance.Get("id_time_minutes"));
            }
         }
         else
         {
            // With no last daily, the count 1 is shown with the id_time_day key instead of
            // id_time_days.
            WeeklyTimer.text = string.Format(Localization.instance.Get("id_weekly_ends_in"), days, Localization.instance.Get("id_time_day"));
         }
      }
      else
      {
         // Zero or negative days clear the text.
         WeeklyTimer.text = string.Empty;
      }
   }
}
