/*
 * Builds the seven day slots of the weekly daily menu from DailyManager.Dailies, which is read by
 * index in Monday-to-Sunday order and has its CurrentDay set here. Init first locks days, then
 * marks the day to play next, then unlocks days that come before a completed day; each later step
 * reads the lock state the earlier ones set. Each slot's OnDaySelected is wired to ParentMenu and
 * unwired when slots are cleared on re-init or destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyWeekTable : MonoBehaviour
{
    public DailyDaySlot DaySlot;
    public DailyWeeklyMenu ParentMenu;

    private List<DailyDaySlot> _daySlots = new List<DailyDaySlot>();
	/// <summary>
	/// The value order matches both the index into DailyManager.Dailies and the top-to-bottom slot
	/// order.
	/// </summary>
	public enum Day{ Monday, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday }

    void OnDestroy()
    {
        ClearDailyRewardsSlot();
    }

    public void Init()
    {
        ClearDailyRewardsSlot();

        int nbRewardSlot = 0;
        bool firstDayNotCompletedFound = false;

        for (int i = 0; i < System.Enum.GetNames(typeof(Day)).Length; i++)
        {
            WWWPlayer.Daily daily = UnityService<DailyManager>.Instance.Dailies[i];
            daily.CurrentDay = (Day)i;

            DailyDaySlot daySlot = Instantiate(DaySlot) as DailyDaySlot;
            Transform slotTransform = daySlot.transform;
            slotTransform.parent = transform;
            slotTransform.localScale = Vector3.one;
            // Slots are stacked 100 units apart, Monday at the top.
            slotTransform.localPosition = new Vector3(0, nbRewardSlot * (-100.0f), 0);

            WWWPlayer.Daily.TimeState timeState = daily.GetTimeState();

            // by default
            bool isLocked = (daySlot.LockedIcon.gameObject.activeInHierarchy) || (firstDayNotCompletedFound) || (timeState== WWWPlayer.Daily.TimeState.Future);

            // The flag is set after this day's isLocked has been computed, so the first unfinished
            // past day stays open and only later days lock. Example: Monday done, Tuesday past and
            // in progress gives Tuesday open and Wednesday onward locked.
            if (!daily.IsAlreadyCompleted)
            {
                switch (daily.CurrentState)
                {
                    case WWWPlayer.Daily.State.New:
                    case WWWPlayer.Daily.State.InProgress:
                        if (timeState == WWWPlayer.Daily.TimeState.Past)
                        {
                            firstDayNotCompletedFound = true;
                        }
                        break;
                }
            }

            daySlot.OnDaySelected += ParentMenu.OnDaySelected;
            daySlot.InitInfo(daily, isLocked);

            _daySlots.Add(daySlot);

            nbRewardSlot++;
        }


        // find the first locked slot
        int firstLockDayIndex = 0;
        // If no slot is locked, or the first slot is, the index stays 0 and the marker goes to the
        // last slot instead, but only while its daily is New or InProgress.
        for(int i = 0; i < _daySlots.Count; ++i)
        {
            if (_daySlots[i].IsLocked)
            {
                firstLockDayIndex = i;
                break;
            }
        }


        if (firstLockDayIndex - 1 >= 0)
        {
            // The day just before the first locked one is marked as the day to play next.
            _daySlots[firstLockDayIndex-1].EnableCurrentIcon(true);
        }
        else
        {
            DailyDaySlot lastSlot = _daySlots[_daySlots.Count - 1];

            if (lastSlot.Daily.CurrentState == WWWPlayer.Daily.State.New || lastSlot.Daily.CurrentState == WWWPlayer.Daily.State.InProgress)
            {
                lastSlot.EnableCurrentIcon(true);
            }
        }

        // Each completed day unlocks every earlier slot still showing its lock icon; for example,
        // a completed Thursday unlocks Monday to Wednesday.
        for (int i = 0; i < System.Enum.GetNames(typeof(Day)).Length; i++ ) 
        {
            WWWPlayer.Daily dailyTemp = UnityService<DailyManager>.Instance.Dailies[i];
            if (dailyTemp!=null && dailyTemp.IsCompleted()) //Unlock any locked day BEFORE a completed day
            { 
                if (i > 0)
                {
                    IsAnyLockDayToUnlock((i - 1));
                }
            }
        }
    }
    

    /// <summary>
    /// Walks from dayIndex down to 0 and tests the lock icon rather than IsLocked, so the result
    /// also depends on the slot being active in the hierarchy.
    /// </summary>
    private void IsAnyLockDayToUnlock(int dayIndex)
    {
        for (int i = dayIndex; i >= 0; i--)
        {
            if (_daySlots[i].LockedIcon.gameObject.activeInHierarchy )
            {
                _daySlots[i].ForceUnlockDay();
            }
        }
    }

    private void ClearDailyRewardsSlot()
    {
        foreach (var rewardSlot in _daySlots)
        {
            rewardSlot.OnDaySelected -= ParentMenu.OnDaySelected;
            Destroy(rewardSlot.gameObject);
        }

        _daySlots.Clear();
    }
}
