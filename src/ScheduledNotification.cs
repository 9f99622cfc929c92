/*
 * Schedules notifications by identifier, fires them inside the game and reschedules them as
 * Android local notifications. Update runs a three-step state machine: load the persisted
 * ScheduledData once the web config is loaded, wait for the persistent manager, then check for
 * expired entries every frame. Expired entries are marked Fired, filtered by skip ids, announced
 * through static events, added to the unread list and saved. On pause or quit, pending external
 * entries are rescheduled with the system in fire order with increasing badge numbers. Received
 * local notifications mark their id unread, and MarkAsRead clears it.
 */
using MiviDex.Game.PushNotifications;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Service that handles notifications scheduled both internally (lobby) or externally (system).
///
/// Increment and set badge number depending on value
/// </summary>
public class ScheduledNotification : UnityService<ScheduledNotification>
{
    /// <summary>
    /// The UserInfo key that carries the identifier's enum name. Send writes it and ContainsId
    /// reads it back.
    /// </summary>
    private const string kNotificationId = "Id"; // Android only.

    public enum NotifyMode
    {
        Internal,
        External,
        Both
    }

    public enum FeedbackMode
    {
        None,
        DropDownPopup,
    }

    /// <summary>
    /// Built-in ID
    /// </summary>
    public enum Identifier
    {
        /// <summary>
        /// Ids form the contiguous range 0 to 4 below COUNT (5). IsValid, Push and the loop over
        /// received notifications all depend on that range.
        /// </summary>
        None                        = -1,
        NewDaily                    = 0,
        DailyReminderInDays         = 1,
        DailyReminderNotCompleted   = 2,
        FirstVisitMyGolfer          = 3,
        NewJobs                     = 4,
        COUNT
    }

    /// <summary>
    /// Id groups that callers can pass to GetUnreadCount or MarkAsRead(List).
    /// </summary>
    public static readonly List<Identifier> kDailyIds = new List<Identifier>()
    {
        Identifier.NewDaily,
        Identifier.DailyReminderInDays,
        Identifier.DailyReminderNotCompleted
    };

    public static readonly List<Identifier> kDailyMapNotificationIds = new List<Identifier>()
    {
        Identifier.NewDaily
    };

    public static readonly List<Identifier> kMyGolferIds = new List<Identifier>()
    {
        Identifier.FirstVisitMyGolfer
    };

    public static readonly List<Identifier> kNewJobsIds = new List<Identifier>()
    {
        Identifier.NewJobs
    };

    /// <summary>
    /// Manager state
    /// </summary>
    public enum State
    {
        /// <summary>
        /// The declaration order matters: IsReady compares against CheckReadyStatus, so only
        /// UpdateNotification counts as ready.
        /// </summary>
        LoadData,
        CheckReadyStatus,
        UpdateNotification
    }

    /// <summary>
    /// Push request
    /// </summary>
    public struct PushArgument
    {
        public Identifier               Id;
        public NotifyMode               Notify;
        public List<Identifier>         SkipConcurrentIds;
        public ScheduledFeedback        ReceiveFeedback;
        public ScheduledFeedback        ReadFeedback;
        public TimeSpan                 RemainingTime;

        /// <summary>
        /// Produces an internal notification with no skip ids or feedback and zero delay. With a
        /// valid Id pushed, it expires at once and fires on the next check.
        /// </summary>
        public static PushArgument DefaultValue
        {
            get
            {
                PushArgument value = new PushArgument();
                value.Id               = Identifier.None;
                value.Notify           = NotifyMode.Internal;
                value.SkipConcurrentIds= null;
                value.ReceiveFeedback  = null;
                value.ReadFeedback     = null;
                value.RemainingTime    = TimeSpan.Zero;
                return value;
            }
        }
    }

    // -------------------------------------------------------------------
    // Events
    // -------------------------------------------------------------------
    public static event Action OnReady;
    public static event Action<ScheduledDetail> OnInternalExpired;
    public static event Action<Identifier> OnInternalFired;
    public static event Action<Identifier> OnUnreadChanged;

    // -------------------------------------------------------------------
    // Attributes
    // -------------------------------------------------------------------
    private           State                     _currentState;
    /// <summary>
    /// Owns the persisted data. Data stays null until a load produces it, and IsSNDataValid guards
    /// against that.
    /// </summary>
    private FileHandler<ScheduledData> _fileHandler    = new FileHandler<ScheduledData>();
    /// <summary>
    /// Scratch list, refilled by CollectExpiredNotification and emptied by FireExpiredNotification
    /// in the same pass.
    /// </summary>
    private List<ScheduledDetail>      _expiredList    = new List<ScheduledDetail>();
    /// <summary>
    /// Skip ids gathered from every entry that expired in the current pass.
    /// </summary>
    private List<Identifier>           _skipIds        = new List<Identifier>();

    // -------------------------------------------------------------------
    // Computed accessors
    // -------------------------------------------------------------------
    public bool IsReady
    {
        get
        {
            // True only in UpdateNotification, after OnReady has been raised.
            return _currentState > State.CheckReadyStatus;
        }
    }

    private ScheduledData SNData
    {
        get
        {
            return _fileHandler.Data;
        }
    }
    private List<ScheduledDetail> SNScheduledList
    {
        get
        {
            return (SNData != null) ? SNData.ScheduledList : null;
        }
    }
    private List<ScheduledDetail> SNUnreadList
    {
        get
        {
            return (SNData != null) ? SNData.UnreadList : null;
        }
    }
   
    // -------------------------------------------------------------------
    // Monobehavior-like methods
    // -------------------------------------------------------------------
    public override void Update()
    {
        // One step runs per frame; the first two states repeat until their precondition holds.
        switch (_currentState)
        {
            case State.LoadData             : LoadScheduledData(); break;
            case State.CheckReadyStatus     : CheckReady(); break;
            case State.UpdateNotification   : InteralUpdateNotification(); break;
        }
    }

    private void LoadScheduledData()
    {
        // Stays in LoadData and retries each frame until the config is loaded.
        if (!WWWConfig.Instance.IsLoaded())
            return;

        // The state advances after any load. If no data results, IsSNDataValid stays false and the
        // update, push and unread methods do nothing.
        _fileHandler.Load();

        SetCurrentState(State.CheckReadyStatus);
    }

    private void CheckReady()
    {
        if (UnityService<PersistentManager>.Instance.IsLoaded())
        {
            // Entries that already expired fire before OnReady, so listeners see the resulting
            // unread state.
            InteralUpdateNotification();

            if (OnReady != null)
            {
                try
                {
                    // Listener exceptions are swallowed so the state still advances.
                    OnReady();
                }
                catch (Exception)
                {
                }
            }

            SetCurrentState(State.UpdateNotification);
        }
    }

    private void InteralUpdateNotification()
    {
        if (!IsSNDataValid())
            return;

        CollectExpiredNotification();
        FireExpiredNotification();
    }

    private void CollectExpiredNotification()
    {
        _expiredList.Clear();
        _skipIds.Clear();
        // Fired is set as soon as an entry is collected, so it is never collected again even if
        // later skipped. The order of iteration does not affect the skip decision, because all
        // skip ids are gathered before any entry fires.
        for (int i = SNScheduledList.Count - 1; i >= 0; --i)
        {
            if (SNScheduledList[i] == null)
                continue;

            if (
                SNScheduledList[i].IsValid() &&
                SNScheduledList[i].IsExpired() && 
                SNScheduledList[i].CanFire())
            {
                SNScheduledList[i].Fired = true;
                _expiredList.Add(SNScheduledList[i]);

                if (SNScheduledList[i].SkipConcurrentIds != null && SNScheduledList[i].SkipConcurrentIds.Count > 0)
                {
                    _skipIds.AddRange(SNScheduledList[i].SkipConcurrentIds);
                }
            }
        }
    }

    private void FireExpiredNotification()
    {
        if (_expiredList.Count == 0)
            return;

        // Example: NewDaily and DailyReminderInDays expire together, and NewDaily lists
        // DailyReminderInDays as a skip id. NewDaily fires, while DailyReminderInDays raises no
        // event and is not marked unread, but stays Fired. Skips only apply among entries expiring
        // in the same pass.
        for (int i = _expiredList.Count - 1; i >= 0; --i)
        {
            if (!_skipIds.Contains(_expiredList[i].Id))
            {
                try
                {
                    // A listener that calls FlagToCancel on the detail stops the unread mark and
                    // OnInternalFired, because IsCanceled is checked after this event.
                    if (OnInternalExpired != null)
                        OnInternalExpired(_expiredList[i]);
                }
                catch (Exception)
                {
                }

                // (NOTE) Early unread mark since lobby can be disabled/hidden when the internal expiration occures.
                if (!_expiredList[i].IsCanceled())
                {
                    // Marked here rather than by the lobby, since the lobby may be hidden when
                    // expiry happens.
                    MarkAsUnread(_expiredList[i].Id, _expiredList[i]);

                    try
                    {
                        if (OnInternalFired != null)
                            OnInternalFired(_expiredList[i].Id);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Every entry is removed, skipped or not, so the list ends empty.
            _expiredList.RemoveAt(i);
        }

        // Saving persists the Fired flags and any unread changes made in this pass.
        _fileHandler.Save();
    }

    /// <summary>
    /// Sorting by remaining time gives earlier notifications lower badge numbers. Example: badge
    /// total 2 and three pending entries, none unread, gives 3, 4 and 5. An id already unread
    /// reuses the current count instead of adding one.
    /// </summary>
    public override void OnApplicationPauseOrQuit()
    {
        if (!IsSNDataValid())
            return;

        // Prepare to set badge number
        List<ScheduledDetail> sortedList = SNScheduledList
            .OrderBy(x=>x.GetRemainingTime())
            .ToList();

        int badge   = UnityService<NotificationManager>.Instance.CurrentBadgeTotal;
        for (int i = 0; i < sortedList.Count; ++i)
        {
            // Only valid, external, unfired and uncanceled entries that are still in the future
            // are sent to the system.
            if (!sortedList[i].IsValid() ||
                !sortedList[i].IsExternal() ||
                !sortedList[i].CanFire() ||
                sortedList[i].IsExpired())
                continue;

            bool unread = IsUnread(sortedList[i].Id);

            if (!unread)
                badge++;

            Send(sortedList[i], badge);
        }
    }

    public override void OnApplicationQuit()
    {
        UnregisterToPNService();
    }

    // -------------------------------------------------------------------
    // Registering Methods
    // -------------------------------------------------------------------
    public void RegisterToPNService()
    {
        // Must be paired with UnregisterToPNService; OnApplicationQuit performs the removal.
        UnityService<PNService>.Instance.Collector.OnLocalNotificationReceived += OnLocalNotificationReceived;
    }

    public void UnregisterToPNService()
    {
        UnityService<PNService>.Instance.Collector.OnLocalNotificationReceived -= OnLocalNotificationReceived;
    }

    private void OnLocalNotificationReceived(PNCollector sender, LocalNotificationProxy notification)
    {
        if (notification == null)
            return;

        // Checks each valid id against the Id entry of the notification's user info. A matching id
        // with no scheduled detail passes null, so MarkAsUnread only drops an older unread record.
        for (Identifier i = Identifier.NewDaily; i < Identifier.COUNT; ++i)
        {
            if (ContainsId(notification.UserInfo, i))
            {
                MarkAsUnread(i, GetScheduledDetail(i));
            }
        }
    }

    /// <summary>
    /// Schedule and cache a new notification
    /// </summary>
    /// <param name="arg">The push request</param>
    public void Push(PushArgument arg)
    {
        // Out-of-range ids are ignored. An existing detail with the same id is reused, so each id
        // has at most one scheduled entry, and pushing again reschedules it.
        if (!IsSNDataValid())
            return;

        if (arg.Id <= Identifier.None || arg.Id >= Identifier.COUNT)
        {
            return;
        }

        bool create = false;
        ScheduledDetail detail = GetScheduledDetail(arg.Id);
        if (detail == null)
        {
            detail = new ScheduledDetail();
            detail.Id = arg.Id;
            create = true;
        }

        detail.Notify               = arg.Notify;
        // Stores the caller's list itself, so later changes to that list affect skip handling.
        detail.SkipConcurrentIds    = arg.SkipConcurrentIds;
        detail.ReceiveFeedback      = arg.ReceiveFeedback;
        detail.ReadFeedback         = arg.ReadFeedback;
        // Example: RemainingTime of 10 minutes fires 10 minutes after this call on the local
        // clock. Fired and Canceled are reset so a previously fired id can fire again.
        detail.FireDate             = DateTime.Now + arg.RemainingTime;
        detail.Fired                = false;
        detail.Canceled             = false;

        if (create)
            SNScheduledList.Add(detail);

        // Serialize //
        _fileHandler.Save();
    }

    /// <summary>
    /// Registers the notification with the facade, then cancels and reschedules it through the
    /// Android native controller. Both calls use the same id hash code, so the cancel removes what
    /// the new schedule replaces. The delay is cast to whole seconds, so 90.7 seconds becomes 90.
    /// </summary>
    private void Send(ScheduledDetail detail, int badgeNumber)
    {
        Dictionary<string, string> parameters   = new Dictionary<string, string>();
        parameters.Add(kNotificationId, detail.Id.ToString());

        LocalNotificationProxy notification     = new LocalNotificationProxy();
        notification.AlertBody                  = detail.GetReceiveText();
        notification.BadgeNumber                = badgeNumber;
        notification.FireDate                   = detail.FireDate;
        notification.UserInfo                   = parameters;

        NotificationServicesFacade.AndroidLocalNotifications.Add(notification);

        AndroidJavaClass uPlayer            = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity          = uPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject uContext          = activity.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaObject scheduler         = new AndroidJavaClass("com.androidnative.localnotification.LocalNotificationsController");
        // Re-push because 'getRemainingTime()' has been computed and Android KEEPS notification alive
        scheduler.CallStatic("cancelNotification", uContext, detail.Id.GetHashCode(),
            Localization.instance.Get("id_game_name"), detail.GetReceiveText());
        // The delay is taken from the current time, so a notification that is sent again gets an
        // up-to-date delay.
        scheduler.CallStatic("scheduleNotification", uContext, detail.Id.GetHashCode(), 
            Localization.instance.Get("id_game_name"), detail.GetReceiveText(),
            (int)detail.GetRemainingTime().TotalSeconds);
    }

    private void SetCurrentState(State newState)
    {
        _currentState = newState;
    }

    // -------------------------------------------------------------------
    // Helpers
    // -------------------------------------------------------------------
    private bool ContainsId(IDictionary userInfo, Identifier id)
    {
        string idValue = userInfo.GetIDictionaryString(kNotificationId, string.Empty);
        // Matches on the enum name, for example "NewJobs"; a missing or empty entry never matches.
        return (!string.IsNullOrEmpty(idValue) && idValue.Equals(id.ToString())) ? true : false;
    }

    private ScheduledDetail GetScheduledDetail(Identifier id)
    {
        return IsSNDataValid() ? SNScheduledList.Find(x => x.Id == id) : null;
    }

    private ScheduledDetail GetUnreadDetail(Identifier id)
    {
        return IsSNDataValid() ? SNUnreadList.Find(x => x.Id == id) : null;
    }

    public bool IsUnread(Identifier id)
    {
        return GetUnreadDetail(id) == null ? false : true;
    }

    public void MarkAsUnread(Identifier id, ScheduledDetail detail)
    {
        // Receive feedback is shown before the unread list changes, even when this id is already
        // unread.
        ShowReceiveFeedback(detail);

        // Any older record is replaced, which keeps at most one unread entry per id.
        ScheduledDetail ud = GetUnreadDetail(id);
        if (ud != null)
        {
            SNUnreadList.Remove(ud);
        }

        // A null detail only removes the older record, and the removal is not saved here.
        // OnUnreadChanged is raised in either case.
        if (detail != null)
        {
            SNUnreadList.Add(detail);
            _fileHandler.Save();
        }

        if (OnUnreadChanged != null)
        {
            try
            {
                OnUnreadChanged(id);
            }
            catch (Exception)
            {
            }
        }
    }

    public void MarkAsRead(Identifier id)
    {
        // Ids that are not unread raise no feedback and no event.
        if (!IsUnread(id))
            return;

        ScheduledDetail ud = GetUnreadDetail(id);
        // Shows the read feedback stored on the unread record, which may differ from the scheduled
        // entry if that entry was pushed again later.
        ShowReadFeedback(ud);
        if (ud != null)
        {
            SNUnreadList.Remove(ud);
            _fileHandler.Save();
        }
                
        if (OnUnreadChanged != null)
        {
            try
            {
                OnUnreadChanged(id);
            }
            catch (Exception)
            {
            }
        }
    }

    public void MarkAsRead(List<Identifier> idList)
    {
        if (idList == null)
            return;

        for (int i = 0; i < idList.Count; i++)
        {
            if (IsUnread(idList[i]))
                MarkAsRead(idList[i]);
        }
    }

    /// <summary>
    /// A null list counts as zero.
    /// </summary>
    public int GetUnreadCount(List<Identifier> idList)
    {
        int count = 0;
        if (idList != null)
        {
            for (int i = 0; i < idList.Count; i++)
            {
                if (IsUnread(idList[i]))
                    count++;
            }
        }
        return count;
    }

    private bool IsSNDataValid()
    {
        // All three must exist, because the scheduled and unread lists are read through the loaded
        // data.
        return SNData != null && SNScheduledList != null && SNUnreadList != null;
    }

    private void ShowReceiveFeedback(ScheduledDetail detail)
    {
        if (detail != null)
        {
            ShowFeedback(detail.ReceiveFeedback);
        }
    }

    private void ShowReadFeedback(ScheduledDetail detail)
    {
        if (detail != null)
        {
            ShowFeedback(detail.ReadFeedback);
        }
    }

    private void ShowFeedback(ScheduledFeedback feedback)
    {
        if (feedback == null)
            return;

        // Only DropDownPopup produces visible feedback; None and any other mode are ignored.
        switch (feedback.Mode)
        {
            case FeedbackMode.DropDownPopup:
            {
                UnityService<FeedbackManager>.Instance.AddScheduledNotificationFeedback(feedback.GetText());
            }
            break;
        }
    }
}
