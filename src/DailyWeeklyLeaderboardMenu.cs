/// <summary>
/// Daily variant of the leaderboard menu. Init points both widgets at today's daily leaderboard ids
/// and requests both from the server. The friend board's items stay hidden until both fetch
/// callbacks have arrived, which _completedCount tracks. At that point the friend board's player
/// slots are fitted to the world board's slots and its items are shown. Opening the info popup
/// turns off entry highlights on the current board, and closing it turns them back on.
/// </summary>
public class DailyWeeklyLeaderboardMenu : BaseWeeklyLeaderboardMenu<LeaderboardWidgetDaily, DailyMainMenu>
{
    #region Members
    /// <summary>
    /// Counts the fetch callbacks received since the last Init. It reaches 2 once both boards have
    /// loaded.
    /// </summary>
    private int _completedCount;
    
    #endregion

    #region Methods

    public override void Init()
    {
        // The base call runs first so that the current board and its tab are shown before the
        // fetches begin.
        base.Init();

        _completedCount = 0;

        // When there is no daily for today, nothing is fetched and the callbacks never fire.
        if (UnityService<DailyManager>.Instance.TodayDaily != null)
        {
            string worldLeaderboardId = LeaderboardConvertor.GenerateCurrentDailyLeaderboardId(UnityService<DailyManager>.Instance.TodayDaily.CurrentDay, true);

            WorldLeaderboard.SetupDailyLeaderboard(gameObject, LeaderboardCollection.PUBLIC, UnityService<DailyManager>.Instance.TodayDaily.CurrentDay, worldLeaderboardId, true, true);
            WorldLeaderboard.RetrieveLeaderboardFromServer();
            WorldLeaderboard.LeaderboardFetchCompleted += OnWorldLeaderboardFetchCompleted;

            string friendLeaderboardId = LeaderboardConvertor.GenerateCurrentDailyLeaderboardId(UnityService<DailyManager>.Instance.TodayDaily.CurrentDay, false);

            FriendLeaderboard.SetupDailyLeaderboard(gameObject, LeaderboardCollection.SOCIAL, UnityService<DailyManager>.Instance.TodayDaily.CurrentDay, friendLeaderboardId, true, false);
            FriendLeaderboard.RetrieveLeaderboardFromServer();
            FriendLeaderboard.LeaderboardFetchCompleted += OnFriendLeaderboardFetchCompleted;
            // Hides the friend items until AdjustFriendLeaderboard has matched the friend board's
            // slots to the world board's slots.
            FriendLeaderboard.DontDisplayItems = true;
        }

		UnityService<MarketingServices>.Instance.LogVisitLeaderboard("daily");
    }

    void OnWorldLeaderboardFetchCompleted(RequestResult result)
    {
        // Each handler unsubscribes itself, so each fetch is counted at most once per
        // subscription.
        WorldLeaderboard.LeaderboardFetchCompleted -= OnWorldLeaderboardFetchCompleted;
        _completedCount++;

        AdjustFriendLeaderboard();
    }

    void OnFriendLeaderboardFetchCompleted(RequestResult result)
    {
        FriendLeaderboard.LeaderboardFetchCompleted -= OnFriendLeaderboardFetchCompleted;
        _completedCount++;

        AdjustFriendLeaderboard();
    }

    /// <summary>
    /// Proceeds only after both fetches have completed. For example, if the world fetch finishes
    /// first the count becomes 1 and the method returns; when the friend fetch then finishes the
    /// count becomes 2 and the adjustment runs.
    /// </summary>
    void AdjustFriendLeaderboard()
    {
        if (_completedCount < 2)
        {
            return;
        }

        // Copies the world board's slot layout onto the friend board before its items are
        // populated.
        FriendLeaderboard.AdjustPlayerSlotsIfMismatched(WorldLeaderboard.PlayerSlots);
        FriendLeaderboard.DontDisplayItems = false;
        FriendLeaderboard.PopulatePlayerDisplayItems();
    }

    /// <summary>
    /// Entry highlights stay off while the popup is open.
    /// </summary>
    public override void OnInfoPopupOpened()
	{
		base.OnInfoPopupOpened();
		ToggleLeaderboardEntryHighlights(false);
	}
	
	public override void OnInfoPopupClosed()
	{
		base.OnInfoPopupClosed();
		ToggleLeaderboardEntryHighlights(true);
	}
	
	/// <summary>
	/// Acts on whichever board is current, as held by the base class.
	/// </summary>
	private void ToggleLeaderboardEntryHighlights(bool on)
	{
        _currentLeaderboard.ToggleHightlight(on);
	}
    #endregion
}
