/*
 * A debug page that lets testers change daily challenge state, move the server date and switch
 * simulated network failures on or off, mostly by writing the static Cheats flags. OnOpen sets
 * both sliders from their Cheats flags and fills the date label, and each later handler changes
 * Cheats or the DailyManager. The date label is read back through UpdateServerTime after every
 * date change.
 */
using UnityEngine;

public class DebugMenuPage7 : DebugMenuPageBase
{
	public UILabel ServerTimeLabel;
	public UIInitSlider FastDailyNotifySlider;
	public UILabel FakeOfflineConnection;
	public UILabel FakeServerDownConnection;
	public UIInitSlider EmulateProviderDownSlider;

    /// <summary>
    /// InitSliderValue gets 1 for an enabled flag and 0 otherwise, so the sliders show the current
    /// Cheats state each time the page opens.
    /// </summary>
    public override void OnOpen()
	{
		UpdateServerTime();
		FastDailyNotifySlider.InitSliderValue(Cheats.EnableFastDailyNotify ? 1 : 0);
		EmulateProviderDownSlider.InitSliderValue(Cheats.EmulateProviderDown ? 1 : 0);
    }
	
	private void UpdateServerTime()
	{
		ServerTimeLabel.text = WWWCache.Instance.GetServerTime().ToShortDateString();
	}
	
	private void OnWeeklyDailyExpired()
	{
		Cheats.WeeklyDailyExpired = !Cheats.WeeklyDailyExpired;
		CloseDebugMenu();
	}

    /// <summary>
    /// Only the first daily whose state is not Completed is processed, and the loop then breaks, so
    /// each press moves forward by one daily.
    /// </summary>
    private void OnCompleteCurrentDaily()
    {
        for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
        {
            if (UnityService<DailyManager>.Instance.Dailies[i].CurrentState != WWWPlayer.Daily.State.Completed)
            {
                UnityService<DailyManager>.Instance.CurrentDaily = UnityService<DailyManager>.Instance.Dailies[i];
				UnityService<DailyManager>.Instance.CurrentDaily.SetAllHoleHasCompleted(-1, 500, 1);
                UnityService<DailyManager>.Instance.CurrentDaily.ProcessDailyRewards();
                UnityService<DailyManager>.Instance.PostToLeaderboard(UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerScore,
                    UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerPoint,
                    UnityService<DailyManager>.Instance.CurrentDaily.Leaderboard.Id);
				break;
            }
        }
    }

    /// <summary>
    /// Only dailies not yet reporting IsCompleted are completed and rewarded; finished ones
    /// are left untouched. Every match is posted to its own leaderboard.
    /// </summary>
    private void OnCompleteAllDaily()
    {
        for (int i = 0; i < UnityService<DailyManager>.Instance.Dailies.Count; i++)
        {
			if(!UnityService<DailyManager>.Instance.Dailies[i].IsCompleted())
			{
                // CurrentDaily is set first because the leaderboard post below reads its score,
                // point and leaderboard id; after the loop it holds the last daily processed.
                UnityService<DailyManager>.Instance.CurrentDaily = UnityService<DailyManager>.Instance.Dailies[i];
				UnityService<DailyManager>.Instance.Dailies[i].SetAllHoleHasCompleted(-1, 500, 1);
                UnityService<DailyManager>.Instance.Dailies[i].ProcessDailyRewards();
                UnityService<DailyManager>.Instance.PostToLeaderboard(UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerScore,
                    UnityService<DailyManager>.Instance.CurrentDaily.BestPlayerPoint,
                    UnityService<DailyManager>.Instance.CurrentDaily.Leaderboard.Id);
            }
        }
    }

    private void OnClearAllDaily()
    {
        UnityService<DailyManager>.Instance.ResetDailies();
    }

	private void OnIncreaseServerTime()
	{
		ChangeServerTime(1);
	}

	private void OnDecreaseServerTime()
	{
		ChangeServerTime(-1);
	}

	/// <summary>
	/// The first change seeds the override from the current server time and then adds days to it;
	/// for example, starting on the 10th, two increases give the 12th and one decrease then gives
	/// the 11th.
	/// </summary>
	private void ChangeServerTime(int nbDays)
	{
        if(!Cheats.ServerTimeOverride.HasValue)
        {
			Cheats.ServerTimeOverride = WWWCache.Instance.GetServerTime();
        }

        Cheats.ServerTimeOverride = Cheats.ServerTimeOverride.Value.AddDays(nbDays);

		UpdateServerTime();
	}

	/// <summary>
	/// With the override null, the next ChangeServerTime seeds it again from GetServerTime.
	/// </summary>
	private void ResetServerTimeOverride()
	{
		Cheats.ServerTimeOverride = null;
		UpdateServerTime ();
	}
	
	/// <summary>
	/// Any non-zero slider value counts as on; the notification is rescheduled only when the flag
	/// actually flips, so a repeated value does nothing.
	/// </summary>
	private void OnFastDailyNotifyChanged(float sliderValue)
	{
	   	bool oldValue = Cheats.EnableFastDailyNotify;
		Cheats.EnableFastDailyNotify = sliderValue == 0 ? false : true;

		if(Cheats.EnableFastDailyNotify != oldValue)
		{
			UnityService<DailyManager>.Instance.ScheduleDailyNotification();
		}
	}

    /// <summary>
    /// The Use flag marks the fake state as active, and the label shows the value after the toggle.
    /// </summary>
    private void OnFakeOfflineConnection()
    {
        Cheats.UseFakeOfflineConnection = true;
        Cheats.FakeOfflineConnection = !Cheats.FakeOfflineConnection;
        if (Cheats.FakeOfflineConnection)
        {
            FakeOfflineConnection.text = "Fake Offline(on)";
        }
        else
        {
            FakeOfflineConnection.text = "Fake Offline(off)";
        }
    }

    /// <summary>
    /// FakeOfflineConnection keeps its last value here, so the next press toggles from that value
    /// rather than from off.
    /// </summary>
    private void ResetFakeOfflineConnection()
    {
        Cheats.UseFakeOfflineConnection = false;
        FakeOfflineConnection.text = "Fake Offline(not activated)";
    }

    private void OnFakeServerDownConnection()
    {
        Cheats.UseFakeServerDownConnection = true;
        Cheats.FakeServerDownConnection = !Cheats.FakeServerDownConnection;
        if (Cheats.FakeServerDownConnection)
        {
            FakeServerDownConnection.text = "Fake server down(on)";
        }
        else
        {
            FakeServerDownConnection.text = "Fake server down(off)";
        }
    }

    /// <summary>
    /// As with the offline reset, FakeServerDownConnection keeps its last value for the next
    /// toggle.
    /// </summary>
    private void ResetFakeServerDownConnection()
    {
        Cheats.UseFakeServerDownConnection = false;
        FakeServerDownConnection.text = "Fake server down(not activated)";
    }

	/// <summary>
	/// A non-zero slider value turns the flag on, and nothing is rescheduled.
	/// </summary>
	private void OnEmulateProviderDownChanged(float sliderValue)
	{
		Cheats.EmulateProviderDown = sliderValue == 0 ? false : true;
	}

    private void OnResetDeepLinkRewards()
    {
        UnityService<PersistentManager>.Instance.ProfilePlayerStats.ResetDeepLinkRewardClaimed();
        CloseDebugMenu();
    }
}
