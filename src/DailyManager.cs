using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Daily Manager
/// </summary>
public class DailyManager : UnityService<DailyManager>
{
    
    #region Fields
    /// <summary>
    /// Flag to ensure that we are not spamming server for the daily
    /// </summary>
    private bool _currentlyFetchingDailies;
    /// <summary>
    /// Flag to check if we are forcing the DailyManager GetNewDaily instead of getting it from cache
    /// Use To check if we are forcing or not
    /// </summary>
    private bool _forceGetNewDailies;

    public enum TimeLimit
    {
        /// <summary>
        /// No activaded limit, dailycards available forever 
        /// </summary>
        None = 0,
        /// <summary>
        /// Day Limit, it exists one each 24h
        /// </summary>
        Hours24 = 1,
        /// <summary>
        /// Count, use it to switch the current mode
        /// </summary>
        Count = 2,
    }

    private readonly TimeSpan kDailyCycle = new TimeSpan(1, 0, 0, 0);
    private readonly TimeSpan kDailyReminderNotCompleted = new TimeSpan(0, 3, 0, 0);
    private readonly TimeSpan kDailyReminderInDays = new TimeSpan(7, 0, 0, 0);

    /// <summary>
    /// Parameter pass to the DailyDataChangedHandler
    /// </summary>
    public class DailiesReceivedArgs : EventArgs
    {
        public DailiesReceivedArgs()
        {
        }

        public List<WWWPlayer.Daily> ReceivedDailies { get; set; }
        public bool Offline { get; set;}
    }

    public delegate void DailyDataChangedHandler(object sender, DailiesReceivedArgs args);

    /// <summary>
    /// Daily Event, send information about the receive daily
    /// </summary>
    public event DailyDataChangedHandler DailyDataChanged;
    #endregion

    #region New Dailies Data Implementation

    /// <summary>
    /// The current daily.
    /// </summary>
    public WWWPlayer.Daily CurrentDaily { get; set; }

    public WWWPlayer.Daily TodayDaily
    {
        get
        {
            for (int i = 0; i < PersistentManager.Instance.ProfilePlayerStats.CurrentDailies.Count; i++)
            {
                if (PersistentManager.Instance.ProfilePlayerStats.CurrentDailies[i].GetTimeState() == WWWPlayer.Daily.TimeState.Current)
                    return PersistentManager.Instance.ProfilePlayerStats.CurrentDailies[i];
            }
            return null;
        }
    }

    /// <summary>
    /// The last daily.
    /// </summary>
    public WWWPlayer.Daily LastDaily
    {
        get
        {
            int lastIndex = (PersistentManager.Instance.ProfilePlayerStats.CurrentDailies.Count - 1);
            if (lastIndex >= 0)
                return PersistentManager.Instance.ProfilePlayerStats.CurrentDailies[lastIndex];

            return null;
        }
    }

    /// <summary>
    /// Player Last Completed Daily.
    /// </summary>
    public WWWPlayer.Daily LastCompletedDaily
    {
        get
        {
            // Scans from the end, so the latest completed daily is returned, assuming the list is
            // in day order.
            for (int i = Dailies.Count - 1; i >= 0; i--)
            {
                if (Dailies[i] != null && Dailies[i].IsCompleted())
                {
                    return Dailies[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The dailies.
    /// </summary>
    public List<WWWPlayer.Daily> Dailies
    {
        get { return PersistentManager.Instance.ProfilePlayerStats.CurrentDailies; }
    }

    public bool IsWeekDataValid()
    {
        if (PersistentManager.Instance.ProfilePlayerStats.CurrentDailies.Count > 0)
            return true;

        return false;
    }

    public bool IsWeekOver()
    {
        var lastDaily = LastDaily;
        // The week counts as over only when all 7 dailies are cached and the last one has expired.
        // A partial list never counts as over.
        if (Dailies.Count == 7 &&
            lastDaily != null &&
            lastDaily.IsExpired())
            return true;

        return false;
    }

    public int GetRemainingDays()
    {
        var todayDaily = TodayDaily;
        var lastDaily = LastDaily;
        if (Dailies.Count == 7 &&
            todayDaily != null &&
            lastDaily != null)
            return (int)lastDaily.CurrentDay - (int)todayDaily.CurrentDay + 1;

        return 0;
    }

    private List<WWWPlayer.Friend> _friendsList;
    public List<WWWPlayer.Friend> FriendsList
    {
        get { return _friendsList; }
        set { _friendsList = value; }
    }
    #endregion

    public override void Start()
    {
        _currentlyFetchingDailies = false;

        // These handlers are removed only in OnApplicationQuit, so they must be attached exactly
        // once.
        ScheduledNotification.OnReady += OnNotificationReady;
        ScheduledNotification.OnInternalExpired += OnNotificationInternalExpired;
        ScheduledNotification.OnInternalFired += OnNotificationInternalFired;
    }

    public override void OnApplicationQuit()
    {
        ScheduledNotification.OnReady -= OnNotificationReady;
        ScheduledNotification.OnInternalExpired -= OnNotificationInternalExpired;
        ScheduledNotification.OnInternalFired -= OnNotificationInternalFired;
    }

    /// <summary>
    /// Called when daily data has changed
    /// </summary>
    void OnDailyDataChanged(bool offline = false)
    {
        if (DailyDataChanged != null)
        {
            var args = new DailiesReceivedArgs
            {
                ReceivedDailies = Dailies,
                Offline = offline
            };
            DailyDataChanged(this, args);
        }
    }

    /// <summary>
    /// Forces to get all dailies if not available.
    /// </summary>
    public void ForceGetAllDailiesIfNotAvailable()
    {
        if (Dailies == null || Dailies.Count == 0)
            GetAllDailies(true);
    }

    /// <summary>
    /// Gets all dailies, This function is called by third party class. Call any function here.
    /// </summary>
    /// <param name="aForceGetNewDailies">if set to <c> true </c>, it force to send a new dailies request in any cases</param>
    /// <param name="fromGoingBack">if set to <c>true</c> [from going back].</param>
    public void GetAllDailies(bool aForceGetNewDailies = false, bool fromGoingBack = false)
    {
        // Calls made while a ping or fetch is in flight are dropped. Every path that ends the
        // fetch must clear this flag, or later requests are ignored for good.
        if (!_currentlyFetchingDailies)
        {
            // This path skips the ping and the flag. It uses whatever _forceGetNewDailies value
            // the previous call left behind.
            if(fromGoingBack)
            {
                AttemptToSendDailiesRequest();
                return;
            }
            _currentlyFetchingDailies = true;
            _forceGetNewDailies = aForceGetNewDailies;
            PingServer();
        }
    }

    /// <summary>
    /// Perform the requests on daily, if it not expired, we are fine and use the cached current daily
    /// if the daily is expired, we need a new request
    /// 2 cases are checked, we are forcing the daily in any cases and the daily is expired and invalid
    /// </summary>
    public void AttemptToSendDailiesRequest()
    {
        // Forcing a fetch or having an empty cache skips IsExpired. That matters because IsExpired
        // indexes the last element and would throw on an empty list.
        if (_forceGetNewDailies || !IsDailyExist())
        {
            SendGetDailiesRequest();
        }
        else if (IsExpired())
        {
            SendGetDailiesRequest();
        }
        else
        {
            // The cache is still valid, so it is reused. The fetch flag is released before
            // AddDailies notifies, so listeners can start a new fetch. Re-adding the same ids adds
            // nothing and does not flag a save.
            _currentlyFetchingDailies = false;
            AddDailies(Dailies, true);
        }
    }

    /// <summary>
    /// Ping the server to check the connection
    /// </summary>
    public void PingServer()
    {
        PingRequest request = new PingRequest();
        request.SetupRequest();
        request.OnCompleted += OnConnectionCheckComplete;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    /// <summary>
    /// on connection ping completed.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="request">The request.</param>
    private void OnConnectionCheckComplete(RequestResult result, PingRequest request)
    {
        // When the ping fails, no request is sent. The flag is released and listeners receive the
        // cached dailies marked offline.
        if (result == RequestResult.Failed)
        {
            WWWStashboard.LastPingSuccessFlag = false;
            _currentlyFetchingDailies = false;
            OnDailyDataChanged(true);
        }
        else
        {
            WWWStashboard.LastPingSuccessFlag = true;
            AttemptToSendDailiesRequest();
        }
    }

    /// <summary>
    /// Sends the get dailies request.
    /// </summary>
    private void SendGetDailiesRequest()
    {
        // If an earlier connection failure is recorded, no request is made. The fetch flag is
        // released and listeners get the offline event, and the cache is left as it was.
        if (WWWStashboard.HasFailedToConnectServer)
        {
            _currentlyFetchingDailies = false;
            OnDailyDataChanged(true);
        }
        else
        {
            // The cached week is cleared as soon as the request is sent. Until the reply arrives,
            // Dailies is empty, and on failure it stays empty.
            ResetDailies();
            GetDailiesRequest dailiesRequest = new GetDailiesRequest();
            dailiesRequest.SetupRequest();
            dailiesRequest.OnCompleted += GetAllDailiesCompleted;
            UnityService<WWWManager>.Instance.Commit(dailiesRequest);
        }
    }

    /// <summary>
    /// Generates the default local daily data for offline mode.
    /// </summary>
    private void GenerateLocalData()
    {
        _currentlyFetchingDailies = false;
        ResetDailies();

        //Set 1
        int[] level1 = new[] { 16, 1, 17 };
        LevelInfo.WindSpeed[] windSpeed1 = new[]
                                               {
                                                   LevelInfo.WindSpeed.Light, LevelInfo.WindSpeed.Strong,
                                                   LevelInfo.WindSpeed.NoWind
                                               };
        LevelInfo.WindOrientation[] windOrientation1 = new[]
                                                           {
                                                               LevelInfo.WindOrientation.Head,
                                                               LevelInfo.WindOrientation.Tail,
                                                               LevelInfo.WindOrientation.Head
                                                           };
        LevelInfo.StartPosition[] startPostion1 = new[]
                                                      {
                                                          LevelInfo.StartPosition.ShortTee, LevelInfo.StartPosition.LongTee,
                                                          LevelInfo.StartPosition.LongTee
                                                      };
        BallType[] ball1 = { };
        ClubType[] club1 = { };
        //Set 2
        int[] level2 = new[] { 17, 15, 2 };
        LevelInfo.WindSpeed[] windSpeed2 = new[]
                                               {
                                                   LevelInfo.WindSpeed.Light, LevelInfo.WindSpeed.Light,
                                                   LevelInfo.WindSpeed.NoWind
                                               };
        LevelInfo.WindOrientation[] windOrientation2 = new[]
                                                           {
                                                               LevelInfo.WindOrientation.Tail, LevelInfo.WindOrientation.Head,
                                                               LevelInfo.WindOrientation.Any
                                                           };
        LevelInfo.StartPosition[] startPostion2 = new[]
                                                      {
                                                          LevelInfo.StartPosition.LongTee, LevelInfo.StartPosition.ShortTee,
                                                          LevelInfo.StartPosition.ShortTee
                                                      };
        BallType[] ball2 = { };
        ClubType[] club2 = { };

        //Set 3
        int[] level3 = new[] { 5, 7, 12 };
        LevelInfo.WindSpeed[] windSpeed3 = new[]
                                               {
                                                   LevelInfo.WindSpeed.Light, LevelInfo.WindSpeed.Medium,
                                                   LevelInfo.WindSpeed.Medium
                                               };
        LevelInfo.WindOrientation[] windOrientation3 = new[]
                                                           {
                                                               LevelInfo.WindOrientation.Any, LevelInfo.WindOrientation.Any,
                                                               LevelInfo.WindOrientation.Any
                                                           };
        LevelInfo.StartPosition[] startPostion3 = new[]
                                                      {
                                                          LevelInfo.StartPosition.ShortTee, LevelInfo.StartPosition.ShortTee,
                                                          LevelInfo.StartPosition.ShortTee
                                                      };
        BallType[] ball3 = { };
        ClubType[] club3 = { };

        //Set 4
        int[] level4 = new[] { 12, 18, 15 };
        LevelInfo.WindSpeed[] windSpeed4 = new[]
                                               {
                                                   LevelInfo.WindSpeed.Light, LevelInfo.WindSpeed.Medium,
                                                   LevelInfo.WindSpeed.Medium
                                               };
        LevelInfo.WindOrientation[] windOrientation4 = new[]
                                                           {
                                                               LevelInfo.WindOrientation.Any, LevelInfo.WindOrientation.Head,
                                                               LevelInfo.WindOrientation.Tail
                                                           };
        LevelInfo.StartPosition[] startPostion4 = new[]
                                                      {
                                                          LevelInfo.StartPosition.LongTee, LevelInfo.StartPosition.ShortTee,
                                                          LevelInfo.StartPosition.ShortTee
                                                      };
        BallType[] ball4 = { };
        ClubType[] club4 = { };

        //Set 5
        int[] level5 = new[] { 8, 11, 2 };
        LevelInfo.WindSpeed[] windSpeed5 = new[]
                                               {
                                                   LevelInfo.WindSpeed.Light, LevelInfo.WindSpeed.Light,
                                                   LevelInfo.WindSpeed.Strong
                                               };
        LevelInfo.WindOrientation[] windOrientation5 = new[]
                                                           {
                                                               LevelInfo.WindOrientation.Tail, LevelInfo.WindOrientation.Any,
                                                               LevelInfo.WindOrientation.Any
                                                           };
        LevelInfo.StartPosition[] startPostion5 = new[]
                                                      {
                                                          LevelInfo.StartPosition.ShortTee, LevelInfo.StartPosition.ShortTee,
                                                          LevelInfo.StartPosition.LongTee
                                                      };
        BallType[] ball5 = { };
        ClubType[] club5 = { };

        //Set 6
        int[] level6 = new[] { 13, 18, 12 };
        LevelInfo.WindSpeed[] windSpeed6 = new[]
                                               {
                                                   LevelInfo.WindSpeed.Light, LevelInfo.WindSpeed.NoWind,
                                                   LevelInfo.WindSpeed.Strong
                                               };
        LevelInfo.WindOrientation[] windOrientation6 = new[]
                                                           {
                                                               LevelInfo.WindOrientation.Tail, LevelInfo.WindOrientation.Head,
                                                               LevelInfo.WindOrientation.Any
                                                           };
        LevelInfo.StartPosition[] startPostion6 = new[]
                                                      {
                                                          LevelInfo.StartPosition.LongTee, LevelInfo.StartPosition.LongTee,
                                                          LevelInfo.StartPosition.LongTee
                                                      };
        BallType[] ball6 = { BallType.ball_01, BallType.ball_02 };
        ClubType[] club6 = { };

        //Set 7
        int[] level7 = new[] { 11, 1, 8, 4, 5, 7, 16, 6, 15 };
        LevelInfo.WindSpeed[] windSpeed7 = new[]
                                               {
                                                   LevelInfo.WindSpeed.Strong, LevelInfo.WindSpeed.NoWind,
                                                   LevelInfo.WindSpeed.Strong, LevelInfo.WindSpeed.Light,
                                                   LevelInfo.WindSpeed.Strong, LevelInfo.WindSpeed.Strong,
                                                   LevelInfo.WindSpeed.Medium, LevelInfo.WindSpeed.Light,
                                                   LevelInfo.WindSpeed.NoWind
                                               };
        LevelInfo.WindOrientation[] windOrientation7 = new[]
                                                           {
                                                               LevelInfo.WindOrientation.Tail, LevelInfo.WindOrientation.Tail,
                                                               LevelInfo.WindOrientation.Any, LevelInfo.WindOrientation.Head,
                                                               LevelInfo.WindOrientation.Any, LevelInfo.WindOrientation.Any,
                                                               LevelInfo.WindOrientation.Head, LevelInfo.WindOrientation.Head,
                                                               LevelInfo.WindOrientation.Tail
                                                           };
        LevelInfo.StartPosition[] startPostion7 = new[]
                                                      {
                                                          LevelInfo.StartPosition.ShortTee, LevelInfo.StartPosition.ShortTee,
                                                          LevelInfo.StartPosition.ShortTee, LevelInfo.StartPosition.LongTee,
                                                          LevelInfo.StartPosition.ShortTee, LevelInfo.StartPosition.ShortTee,
                                                          LevelInfo.StartPosition.LongTee, LevelInfo.StartPosition.ShortTee,
                                                          LevelInfo.StartPosition.LongTee
                                                      };
        BallType[] ball7 = { };
        ClubType[] club7 = { ClubType.club_01, ClubType.club_02 };

        //Create dailies
        WWWPlayer.Daily daily1 = new WWWPlayer.Daily("1er", 0, WWWPlayer.Daily.State.New, 3, 5,
                                                     LevelInfo.HoleDifficulty.Easy, 1, LevelInfo.Size.Medium, 
                                                     level1, ball1, club1, windSpeed1, windOrientation1, startPostion1);

        WWWPlayer.Daily daily2 = new WWWPlayer.Daily("2ieme", 1, WWWPlayer.Daily.State.New, 3, 2,
                                                     LevelInfo.HoleDifficulty.Easy, 1, LevelInfo.Size.Medium, 
                                                     level2, ball2, club2, windSpeed2, windOrientation2, startPostion2);

        WWWPlayer.Daily daily3 = new WWWPlayer.Daily("3ieme", 2, WWWPlayer.Daily.State.New, 3, 2, LevelInfo.HoleDifficulty.Hard,
                                                     3, LevelInfo.Size.Medium, level3, ball3, club3, windSpeed3,
                                                     windOrientation3, startPostion3);

        WWWPlayer.Daily daily4 = new WWWPlayer.Daily("4ieme", 3, WWWPlayer.Daily.State.New, 3, 2, LevelInfo.HoleDifficulty.Hard,
                                                     3, LevelInfo.Size.Medium, level4, ball4, club4, windSpeed4,
                                                     windOrientation4, startPostion4);

        WWWPlayer.Daily daily5 = new WWWPlayer.Daily("5ieme", 4, WWWPlayer.Daily.State.New, 3, 3,
                                                     LevelInfo.HoleDifficulty.Medium, 0, LevelInfo.Size.Medium, level5, ball5, club5,
                                                     windSpeed5, windOrientation5, startPostion5);

        WWWPlayer.Daily daily6 = new WWWPlayer.Daily("6ieme", 5, WWWPlayer.Daily.State.New, 3, 5, LevelInfo.HoleDifficulty.Easy,
                                                     0, LevelInfo.Size.Medium, level6, ball6, club6, windSpeed6, windOrientation6,
                                                     startPostion6);

        WWWPlayer.Daily daily7 = new WWWPlayer.Daily("7ieme", 6, WWWPlayer.Daily.State.New, 9, 1,
                                                     LevelInfo.HoleDifficulty.Medium, 0, LevelInfo.Size.Medium, 
                                                     level7, ball7, club7, windSpeed7, windOrientation7, startPostion7);

        List<WWWPlayer.Daily> localDailies = new List<WWWPlayer.Daily>();
        localDailies.Add(daily1);
        localDailies.Add(daily2);
        localDailies.Add(daily3);
        localDailies.Add(daily4);
        localDailies.Add(daily5);
        localDailies.Add(daily6);
        localDailies.Add(daily7);

        // Makes the first local daily end tomorrow when today is Monday. DayOfWeek runs Sunday=0
        // to Saturday=6, so (d+6)%7 gives Monday=0 through Sunday=6. On a Wednesday that is 1-2 =
        // -1, so the seven end times fall on Tuesday, Wednesday, and so on up to next Monday, each
        // at local midnight.
        int toDayIndex = 1 - ((int)DateTime.Now.DayOfWeek + 6) % 7;
        foreach (WWWPlayer.Daily currentDaily in localDailies)
        {
            // Each daily ends one calendar day after the previous one. LocalEndTime and EndTime
            // are set to the same value because no server time exists offline.
            currentDaily.LocalEndTime = DateTime.Today.AddDays(toDayIndex);
            currentDaily.EndTime = currentDaily.LocalEndTime;
            toDayIndex++;
        }

        AddDailies(localDailies, false);
        OnDailyDataChanged();
    }

    /// <summary>
    /// Gets the daily completed.
    /// if result is successfull, we process the args and save the new data into the DailyData and the PList
    /// if failed, simply log the error
    /// At the end , fire the DailyData event to notify the daily changed   	 
    /// </summary>
    /// <param name="result">The result.</param>
    /// <param name="request">The request.</param>
    private void GetAllDailiesCompleted(RequestResult result, GetDailiesRequest request)
    {
        // The flag is released before anything else, so success and failure both allow the next
        // fetch.
        _currentlyFetchingDailies = false;
        if (result == RequestResult.Succeeded)
        {
            int currentIndex = 0;

            // The cache is cleared before the result is checked. A successful reply with fewer
            // than 7 dailies therefore leaves the cache empty, and listeners are told with an
            // empty list.
            ResetDailies();
            // The list is sorted by StartTime before indexing. This keeps the last element the
            // latest day, which LastDaily, IsExpired and IsWeekOver depend on.
            request.RequestDailies.Result.Sort(CompareDailiesByDate);

            // Only a complete week of 7 or more is stored.
            if (request.RequestDailies.Result.Count < 7)
                OnDailyDataChanged();
            else
            {
                foreach (var receivedDaily in request.RequestDailies.Result)
                {
                    //process the daily week number ourself
                    PersistentManager.Instance.ProfilePlayerStats.WeekNumber = receivedDaily.Name.ToInt();

                    //This will save the new data into the Daily data and the PersistentManager
                    receivedDaily.SetNewDailyData(currentIndex);

                    currentIndex++;
                }

                //This will update the new data content into the PersistenceManager profile
                AddDailies(request.RequestDailies.Result, false);
                OnDailyDataChanged();
            }
        }
        else
        {
            OnDailyDataChanged();
        }
    }

    private void OnNotificationReady()
    {
        ScheduleDailyNotification();
    }

    private void OnNotificationInternalExpired(ScheduledDetail detail)
    {
        var daily = TodayDaily;
        // A pending not-completed reminder is cancelled once today's daily is done, so the player
        // is not nagged.
        if (detail.Id == ScheduledNotification.Identifier.DailyReminderNotCompleted &&
            daily != null)
        {
            if (daily.IsAlreadyCompleted)
                detail.FlagToCancel();
        }
    }

    private void OnNotificationInternalFired(ScheduledNotification.Identifier id)
    {
        if (id == ScheduledNotification.Identifier.DailyReminderInDays)
        {
            ScheduleDailyNotification();
        }
    }

    public void ScheduleDailyNotification()
    {
        var todayDaily = TodayDaily;
        var lastDaily = LastDaily;

        // Daily not expired, for sure we do not need to request new dailies !
        if (todayDaily != null && !todayDaily.IsExpired())
        {
            // No need to check if server is not reachable
            // Player has the current daily
            PushDailyNotification(todayDaily.GetRemainingTime(), true);
        }
        else if (WWWStashboard.IsConnectedToServer)
        {
            // If the current daily is missing or expired and either one is null, nothing is
            // scheduled on this path.
            if (todayDaily != null && lastDaily != null)
            {
                // It means it is the last daily of the week
                if (todayDaily.Id == lastDaily.Id)
                {
                    GetDailiesRequest dailiesRequest = new GetDailiesRequest();
                    dailiesRequest.SetupRequest();
                    dailiesRequest.OnCompleted += OnCheckNewDailiesCompleted;
                    UnityService<WWWManager>.Instance.Commit(dailiesRequest);
                }
                else
                {
                    // Try to get the Next daily
                    WWWPlayer.Daily lastDailyOfWeek = null;
                    // CurrentDay is used as a list index, which assumes the list is in day order
                    // starting at index 0.
                    int nextDailyIndex = (int)todayDaily.CurrentDay + 1;
                    if (nextDailyIndex < Dailies.Count)
                        lastDailyOfWeek = Dailies[nextDailyIndex];

                    if (lastDailyOfWeek != null)
                        // We have a new daily for tomorrow, we can do the remaining stuff & launch a notif
                        PushDailyNotification(lastDailyOfWeek.GetRemainingTime(), true);
                    else
                        // Seems there is no daily tomorrow
                        PushOfflineNewDailyNotification();
                }
            }
        }
        else
        {
            // Last best try
            PushOfflineNewDailyNotification();
        }
    }

    private void OnCheckNewDailiesCompleted(RequestResult result, GetDailiesRequest request)
    {
        if (result == RequestResult.Succeeded)
        {
            WWWPlayer.Daily lastDailyOfWeek = null;
            foreach (var daily in request.RequestDailies.Result)
            {
                // Takes the first unexpired daily in server order. This list is not sorted here.
                if (daily != null && !daily.IsExpired())
                {
                    lastDailyOfWeek = daily;
                    break;
                }
            }
            if (lastDailyOfWeek != null)
                PushDailyNotification(lastDailyOfWeek.GetRemainingTime(), true);
            else
                PushOfflineNewDailyNotification();
        }
        else
        {
            PushOfflineNewDailyNotification();
        }
    }

    private void PushOfflineNewDailyNotification()
    {
        // Despite its name, this holds today's daily. Its LocalEndTime is the anchor used for the
        // offline schedule.
        var lastDaily = TodayDaily;
        if (lastDaily != null)
        {
            if (lastDaily.IsLocalEndTimeValid)
            {
                // try to give one Daily per day
                var timeBeforeNotif = lastDaily.LocalEndTime - DateTime.Now;
                // A zero or positive span means the current daily has not reached its local end
                // yet, so the new-daily notice fires exactly at that end.
                if (timeBeforeNotif.Ticks >= 0)
                {
                    // This is the normal way, any day we deliver a new Daily
                    PushDailyNotification(timeBeforeNotif, true);
                }
                else
                {
                    // replace notif to tomorrow
                    var remainingTicks = kDailyCycle.Ticks - (-timeBeforeNotif.Ticks % kDailyCycle.Ticks);
                    timeBeforeNotif = new TimeSpan(remainingTicks);                    
                    PushDailyNotification(timeBeforeNotif, true);
                }
            }
            else
            {
                // Try to avoid this 
                PushDailyNotification(kDailyCycle, false);
            }
        }
        else
        {
            // CurrentDaily is null, try to limit the reset request
            PushDailyNotification(kDailyCycle, false);
        }
    }

    /// <summary>
    /// Pushs the daily notification.
    /// it automatically adds the reminders notifications
    /// </summary>
    /// <param name="remainingTime">The timespan before notification</param>
    /// <param name="pushNotCompletedReminder">if set to <c>true</c> push daily reminder not completed.</param>
    private void PushDailyNotification(TimeSpan remainingTime, bool pushNotCompletedReminder)
    {
        // This cheat replaces the computed delay. Both reminders below are then derived from the
        // cheat value instead.
        if (Cheats.EnableFastDailyNotify)
            remainingTime = Cheats.FastDailyNotifyRemainingTime;

        //Push notification for new daily available
        ScheduledNotification.PushArgument inPush = ScheduledNotification.PushArgument.DefaultValue;
        inPush.Id = ScheduledNotification.Identifier.NewDaily;
        inPush.Notify = ScheduledNotification.NotifyMode.Both;
        // While a new daily notice is pending, the two reminder ids are listed as concurrent ids
        // to skip.
        inPush.SkipConcurrentIds = new List<ScheduledNotification.Identifier>()
        {
            ScheduledNotification.Identifier.DailyReminderNotCompleted,
            ScheduledNotification.Identifier.DailyReminderInDays
        };
        inPush.ReceiveFeedback = new ScheduledFeedback(ScheduledNotification.FeedbackMode.DropDownPopup, "id_daily_new_available");
        inPush.RemainingTime = remainingTime;
        UnityService<ScheduledNotification>.Instance.Push(inPush);

        // The not-completed reminder is only pushed when a real end time is known. The fallback
        // calls pass false and schedule only the 24h new-daily notice and the weekly reminder.
        if (pushNotCompletedReminder)
        {
            //Push notification for daily reminder if not completed is enable
            inPush.Id = ScheduledNotification.Identifier.DailyReminderNotCompleted;
            inPush.Notify = ScheduledNotification.NotifyMode.Internal;
            inPush.SkipConcurrentIds = null;
            inPush.ReceiveFeedback = new ScheduledFeedback(ScheduledNotification.FeedbackMode.DropDownPopup, "id_feedback_dailyNotCompleted");
            // The not-completed reminder fires 3h before the next daily arrives. If remainingTime
            // is under 3h, this span is negative, and how that is handled depends on
            // ScheduledNotification.
            inPush.RemainingTime = remainingTime.Subtract(kDailyReminderNotCompleted);
            UnityService<ScheduledNotification>.Instance.Push(inPush);
        }
        else
        {
            //Avoid to always spam this non essential reminder
        }

        //Push notification for daily remind every 7days
        inPush.Id = ScheduledNotification.Identifier.DailyReminderInDays;
        inPush.Notify = ScheduledNotification.NotifyMode.External;
        inPush.SkipConcurrentIds = null;
        inPush.ReceiveFeedback = new ScheduledFeedback(ScheduledNotification.FeedbackMode.None, "id_daily_reminder_in_days");
        // The weekly reminder is set 7 days after the next daily appears. When it fires,
        // OnNotificationInternalFired calls ScheduleDailyNotification again, so the reminder keeps
        // re-arming itself.
        inPush.RemainingTime = remainingTime.Add(kDailyReminderInDays);
        UnityService<ScheduledNotification>.Instance.Push(inPush);
    }

    /// <summary>
    /// Adds the dailies.
    /// </summary>
    /// <param name="dailies"> the dailies list </param>
    /// <param name="notify">set notify to <c> true <c>if we need to notify that the daily had changed</param>
    private void AddDailies(List<WWWPlayer.Daily> dailies, bool notify = true)
    {
        bool isAdded = false;
        foreach (var daily in dailies)
        {
            var dailyTemp = daily;
            // Duplicates are matched on Id only. A daily whose Id is already cached is skipped
            // even if its content differs.
            if (!Dailies.Exists(d => d.Id == dailyTemp.Id))
            {
                isAdded = true;
                Dailies.Add(dailyTemp);
            }
        }
        // The profile is flagged for saving only when something new was added. Notification is
        // separate and may happen without a save.
        if (isAdded)
            SaveDaily();

        if (notify)
            OnDailyDataChanged();
    }

    /// <summary>
    /// Updates the daily.
    /// </summary>
    /// <param name="index"> the index to replace </param>
    /// <param name="daily"> the daily model to updated </param>
    public void UpdateDaily(WWWPlayer.Daily daily, int index = 0)
    {
        Dailies[index] = daily;
        SaveDaily();
    }

    /// <summary>
    /// Daily is save every time one of the following parameter has changed
    /// </summary>
    public void SaveDaily()
    {
        UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
    }

    /// <summary>
    /// Resets all current dailies.
    /// </summary>
    public void ResetDailies()
    {
        Dailies.Clear();
    }

    /// <summary>
    /// Gets the daily stored into the cache
    /// </summary>
    /// <param name="index"> get first daily by default </param>
    /// <returns> return the current daily cache if not null or empty </returns>
    public WWWPlayer.Daily GetDaily(int index = 0)
    {
        if (Dailies == null || Dailies.Count == 0)
            return null;

        // Only emptiness is checked. An index outside 0..Count-1 still throws.
        return Dailies[index];
    }

    /// <summary>
    /// Is the daily exist?
    /// </summary>
    /// <returns> return true if there are at least one daily </returns>
    public bool IsDailyExist()
    {
        if (Dailies.Count > 0)
            return true;

        return false;
    }

    private static int CompareDailiesByDate(WWWPlayer.Daily x, WWWPlayer.Daily y)
    {
        var resultCompare = 0;
        if (x.StartTime < y.StartTime)
            resultCompare = -1;
        else if (x.StartTime > y.StartTime)
            resultCompare = 1;

        return resultCompare;
    }

    public WWWPlayer.Daily GetDailyData(int slotNum)
    {
        // -1 is the not-found value from GetSlotNumFromDailyId. Any other out-of-range slot
        // throws.
        if (slotNum != -1)
            return Dailies[slotNum];
        return null;
    }

    public WWWPlayer.Daily.State GetDailyState(int slotNum)
    {
        if (slotNum != -1)
            return Dailies[slotNum].CurrentState;
        return WWWPlayer.Daily.State.None;
    }

    public int GetSlotNumFromDailyId(int dailyId)
    {
        for (int i = 0; i < Dailies.Count; i++)
        {
            if (Dailies[i].VisualId == dailyId)
                return i;
        }
        return -1;
    }

    public void SelectDaily(int slotNum)
    {
        if (slotNum >= Dailies.Count || slotNum == -1)
            return;
    }

    /// <summary>
    /// Gets the next level to play.
    /// could be a hole completely new or a resume to hole in progress
    /// </summary>
    /// <returns></returns>
    public int GetNextLevelToPlay()
    {
        if (CurrentDaily != null)
        {
            // A new or already completed daily restarts at hole 0. An in-progress daily resumes
            // where it stopped.
            if (CurrentDaily.CurrentState == WWWPlayer.Daily.State.New ||
                CurrentDaily.CurrentState == WWWPlayer.Daily.State.Completed)
            {
                CurrentDaily.CurrentState = WWWPlayer.Daily.State.InProgress;
                CurrentDaily.CurrentHoleIndex = 0;
            }
            return CurrentDaily.GetPlayableHoleIndex();
        }

        Debug.Log("Warning, the Current Daily is null when you try to get the next level");
        return -1;
    }

    /// <summary>
    /// Is the last level played?.
    /// </summary>
    /// <returns></returns>
    public bool IsLastLevelPlayed()
    {
        if (CurrentDaily != null)
        {
            return CurrentDaily.IsLastLevelPlayed();
        }

        return false;
    }

    /// <summary>
    /// Is the player participante to the daily?.
    /// check that the daily is in progress or completed
    /// </summary>
    /// <returns></returns>
    public bool IsPlayerParticipateToDaily()
    {
        // Despite the summary, only completed dailies count here. A daily in progress does not.
        for (int i = 0; i < Dailies.Count; i++)
        {
            if (Dailies[i] != null && Dailies[i].IsCompleted())
                return true;
        }

        return false;
    }

    /// <summary>
    /// Is the player complete all dailies?.
    /// check that all daily is completed
    /// </summary>
    /// <returns></returns>
    public bool IsPlayerCompleteAllDailies()
    {
        // This returns true for an empty list, and null entries are ignored.
        for (int i = 0; i < Dailies.Count; i++)
        {
            if (Dailies[i] != null && !Dailies[i].IsCompleted())
                return false;
        }

        return true;
    }

    /// <summary>
    /// Determines whether the Club set is available or not
    /// </summary>
    /// <returns>return false when the Club set is not part of the daily restriction</returns>
    public bool IsClubSetAvailable(ClubStats clubStats)
    {
        if (clubStats == null)
            return true;

        // The CurrentDaily and its Data must be non-null here. An empty restriction list means
        // every club is allowed.
        if (CurrentDaily.Data.ClubRestrictionItems.Count == 0)
            return true;

        for (int i = 0; i < CurrentDaily.Data.ClubRestrictionItems.Count; i++)
        {
            if (clubStats.Type == CurrentDaily.Data.ClubRestrictionItems[i])
                return true;
        }
        return false;
    }

    /// <summary>
    /// Determines whether the Ball is available or not
    /// </summary>
    /// <returns>return false when the Ball is not part of the daily restriction</returns>
    public bool IsBallAvailable(BallStats ballStats)
    {
        if (ballStats == null)
            return true;

        // The CurrentDaily and its Data must be non-null here. An empty restriction list means
        // every ball is allowed.
        if (CurrentDaily.Data.BallRestrictionItems.Count == 0)
            return true;

        for (int i = 0; i < CurrentDaily.Data.BallRestrictionItems.Count; i++)
        {
            if (ballStats.Type == CurrentDaily.Data.BallRestrictionItems[i])
                return true;
        }
        return false;
    }

    /// <summary>
    /// Is the last daily expired?.
    /// </summary>
    /// <returns></returns>
    public bool IsExpired()
    {
        // The cache must not be empty, or this throws. Callers check IsDailyExist first.
        return Dailies[Dailies.Count - 1].IsExpired();
    }

    /// <summary>
    /// Determines whether the Current Active Daily is Completed or not
    /// </summary>
    /// <returns></returns>
    public bool IsCurrentDailyCompleted()
    {
        return CurrentDaily != null ? CurrentDaily.IsCompleted() : false;
    }


    public string GetFBSharedCurrentDailyDayName()
    {
        switch (CurrentDaily.CurrentDay)
        {
            case DailyWeekTable.Day.Monday:
                return Localization.instance.Get("id_fb_share_monday");
            case DailyWeekTable.Day.Tuesday:
                return Localization.instance.Get("id_fb_share_tuesday");
            case DailyWeekTable.Day.Wednesday:
                return Localization.instance.Get("id_fb_share_wednesday");
            case DailyWeekTable.Day.Thursday:
                return Localization.instance.Get("id_fb_share_thursday");
            case DailyWeekTable.Day.Friday:
                return Localization.instance.Get("id_fb_share_friday");
            case DailyWeekTable.Day.Saturday:
                return Localization.instance.Get("id_fb_share_saturday");
            case DailyWeekTable.Day.Sunday:
                return Localization.instance.Get("id_fb_share_sunday");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Determines player's weekly score.
    /// Better score is a lower hit meanwhile better point is a highest point
    /// </summary>
    /// <param name="totalHits"></param>
    /// <param name="totalPoints"></param>
    public void ComputeWeeklyScore(out int totalHits, out int totalPoints)
    {
        totalHits = 0;
        totalPoints = 0;

        for (int i = 0; i < Dailies.Count; i++)
        {
            if (Dailies[i] != null && Dailies[i].IsCompleted())
            {
                totalHits += Dailies[i].BestPlayerScore;
                totalPoints += Dailies[i].BestPlayerPoint;
            }
        }
    }

    /// <summary>
    /// Posts current user weekly score and daily score to leaderboard.
    /// Better score is a lower hit meanwhile better point is a highest point
    /// </summary>
    public void PostToLeaderboard(int score, int points, string dayLeaderboardId)
    {
        PlayerScore.LeaderboardScoreToPost dayScore = new PlayerScore.LeaderboardScoreToPost();

        dayScore.Value1 = score;
        dayScore.Value2 = points;
        dayScore.LeaderboardId = dayLeaderboardId;

        // Weekly score should be dayscore of last completed daily (or latest day) 
        DailyWeekTable.Day resultWeekDay = CurrentDaily.CurrentDay;

        var lastCompletedDaily = LastCompletedDaily;
        if (lastCompletedDaily != null)
        {
            // The weekly board is chosen from the later of the played day and the last completed
            // day. This keeps a replay of an earlier day from posting to an older board.
            if (lastCompletedDaily.CurrentDay > resultWeekDay)
                resultWeekDay = lastCompletedDaily.CurrentDay;
        }

        PlayerScore.LeaderboardScoreToPost allScore = new PlayerScore.LeaderboardScoreToPost();
        // The weekly totals include only completed dailies. Hits and points are summed separately
        // and merged later by ConvertFromScoreNPoints.
        ComputeWeeklyScore(out allScore.Value1, out allScore.Value2);
        allScore.LeaderboardId = LeaderboardConvertor.GenerateCurrentDailyLeaderboardId(resultWeekDay, false);

        // The friends entry copies the weekly values and changes only its leaderboard id.
        PlayerScore.LeaderboardScoreToPost friendsScore = new PlayerScore.LeaderboardScoreToPost(allScore);
        friendsScore.LeaderboardId = LeaderboardConvertor.GenerateCurrentDailyLeaderboardId(resultWeekDay, true);

        // When offline, all three scores are queued in the profile and saved, to be posted later,
        // and no requests are sent.
        if (WWWStashboard.HasFailedToConnectServer)
        {
            ShowCanNotPostScorePopup(UnityService<InternetChecker>.Instance.IsInternetNotReachable);
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingDailyLeaderboardScore(dayScore);
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingDailyLeaderboardScore(allScore);
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingDailyLeaderboardScore(friendsScore);
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
        }
        else
        {
            int convertedScore = LeaderboardConvertor.ConvertFromScoreNPoints(score, points);
            PostScoreRequest postScoreRequest = new PostScoreRequest();
            postScoreRequest.SetupRequest(LeaderboardName.COUNT, convertedScore, dayLeaderboardId);
            postScoreRequest.SaveScoreInfo(dayScore);
            postScoreRequest.OnCompleted += OnPostScoreToLeaderboardRequestComplete;
            UnityService<WWWManager>.Instance.Commit(postScoreRequest);

            convertedScore = LeaderboardConvertor.ConvertFromScoreNPoints(allScore.Value1, allScore.Value2);
            postScoreRequest = new PostScoreRequest();
            postScoreRequest.SetupRequest(LeaderboardName.COUNT, convertedScore, allScore.LeaderboardId);
            postScoreRequest.SaveScoreInfo(allScore);
            postScoreRequest.OnCompleted += OnPostScoreToLeaderboardRequestComplete;
            UnityService<WWWManager>.Instance.Commit(postScoreRequest);

            // This reuses convertedScore from the weekly total, so both weekly boards receive the
            // same value.
            postScoreRequest = new PostScoreRequest();
            postScoreRequest.SetupRequest(LeaderboardName.COUNT, convertedScore, friendsScore.LeaderboardId);
            postScoreRequest.SaveScoreInfo(friendsScore);
            postScoreRequest.OnCompleted += OnPostScoreToLeaderboardRequestComplete;
            UnityService<WWWManager>.Instance.Commit(postScoreRequest);
        }
    }

    private void OnPostScoreToLeaderboardRequestComplete(RequestResult result,
        PostScoreRequest request)
    {
        if (result == RequestResult.Succeeded)
        {
        }
        else
        {
            ShowCanNotPostScorePopup(false);
            // Each failed post queues only its own score, so the other two can still succeed.
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingDailyLeaderboardScore(request.ScoreToPost);
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
        }
    }

    public void ShowCanNotPostScorePopup(bool offline)
    {
        string descriptionText = string.Empty;
        if (offline)
            descriptionText = Localization.instance.Get("id_offline_posting_score_description");
        else
            descriptionText = Localization.instance.Get("id_serverdown_posting_score_description");

        MessagePopup.OnButtonClickHandler onClickCallback = CanNotPostScorePopupCallback;
        MessagePopup.Instance.Show(descriptionText,
                                   Localization.instance.Get("id_common_ok"),
                                   onClickCallback,
                                   Localization.instance.Get("id_warning_title"),
                                   false);
    }

    void CanNotPostScorePopupCallback(int buttonIndex, string buttonText)
    {
    }
}
