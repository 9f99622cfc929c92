/*
 * Data types for the scheduled notification service. ScheduledFeedback describes how to show a
 * notification and resolves it to localized text. ScheduledDetail records one scheduled
 * notification with its fire date, flags and timing checks. ScheduledData is the persisted
 * container for the scheduled and unread lists. ScheduledNotification reads these to decide when
 * to fire, what text to show and which ids are unread.
 */
using System;
using System.Collections.Generic;

////////////////////////////////////////////////////////////////////////
// Feedback
////////////////////////////////////////////////////////////////////////
public class ScheduledFeedback
{
    public ScheduledNotification.FeedbackMode Mode;
    public string TextId;
    public List<object> TextFormatArgs;

    public ScheduledFeedback()
    {
        // Mode None makes ShowFeedback ignore this feedback.
        Mode = ScheduledNotification.FeedbackMode.None;
        TextId = null;
        TextFormatArgs = new List<object>();
    }

    public ScheduledFeedback(ScheduledNotification.FeedbackMode mode, string textId)
    {
        Mode = mode;
        TextId = textId;
        // Null arguments make GetText skip formatting and return the localized text as is.
        TextFormatArgs = null;
    }

    public ScheduledFeedback(ScheduledNotification.FeedbackMode mode, string textId,
        List<object> textFormatArgs)
    {
        Mode = mode;
        TextId = textId;
        TextFormatArgs = textFormatArgs;
    }

    public string GetText()
    {
        if (!string.IsNullOrEmpty(TextId))
        {
            // The text id is a localization key; the format arguments fill placeholders in the
            // localized string.
            string value = Localization.instance.Get(TextId);
            if (TextFormatArgs != null && TextFormatArgs.Count > 0)
            {
                try
                {
                    // Example: localized "{0} left" with arguments [3] gives "3 left". If
                    // formatting throws, the unformatted localized text is returned instead.
                    return string.Format(value, TextFormatArgs.ToArray());
                }
                catch (Exception)
                {
                    return value;
                }
            }
            else
            {
                return value;
            }
        }
        // A missing text id yields an empty string, not the id.
        return string.Empty;
    }
}

////////////////////////////////////////////////////////////////////////
// Notification info
////////////////////////////////////////////////////////////////////////
public class ScheduledDetail
{
    /// <summary>
    /// Starts at None, so a fresh detail fails IsValid until an Id is assigned.
    /// </summary>
    public ScheduledNotification.Identifier Id                      = ScheduledNotification.Identifier.None;
    public ScheduledNotification.NotifyMode Notify;
    /// <summary>
    /// Ids whose notifications are suppressed when this one expires in the same update pass.
    /// </summary>
    public List<ScheduledNotification.Identifier>           SkipConcurrentIds;
    public ScheduledFeedback                ReceiveFeedback;
    public ScheduledFeedback                ReadFeedback;
    public DateTime                         FireDate;
    public bool                             Fired;
    public bool                             Canceled;

    public ScheduledDetail()
    {
        SkipConcurrentIds   = new List<ScheduledNotification.Identifier>();
    }

    public string GetReceiveText()
    {
        // Without receive feedback, the enum name of the id is used, for example "NewDaily".
        return ReceiveFeedback != null ? ReceiveFeedback.GetText() : Id.ToString();
    }

    public string GetReadText()
    {
        return ReadFeedback != null ? ReadFeedback.GetText() : Id.ToString();
    }

    public TimeSpan GetRemainingTime()
    {
        // Measured against the local clock; the result turns negative once FireDate has passed.
        return FireDate - DateTime.Now;
    }

    public bool IsExpired()
    {
        // Exactly zero counts as expired, so a push with zero remaining time fires on the next
        // check.
        return GetRemainingTime().Ticks <= 0;
    }

    public bool IsCanceled()
    {
        return Canceled;
    }

    /// <summary>
    /// Either flag stops a detail from firing again.
    /// </summary>
    public bool CanFire()
    {
        return !Fired && !Canceled;
    }

    public void FlagToCancel()
    {
        Canceled = true;
    }

    public bool IsInternal()
    {
        // Both counts as internal here and as external below.
        return (Notify == ScheduledNotification.NotifyMode.Internal || Notify == ScheduledNotification.NotifyMode.Both);
    }

    public bool IsExternal()
    {
        return (Notify == ScheduledNotification.NotifyMode.External || Notify == ScheduledNotification.NotifyMode.Both);
    }

    public bool IsValid()
    {
        // Only ids 0 through 4 pass; None (-1) and the COUNT bound are rejected.
        return (Id > ScheduledNotification.Identifier.None && Id < ScheduledNotification.Identifier.COUNT);
    }
}

////////////////////////////////////////////////////////////////////////
// Persistence data
////////////////////////////////////////////////////////////////////////
public class ScheduledData
{
    /// <summary>
    /// The unread list holds at most one detail per id, as MarkAsUnread enforces.
    /// </summary>
    public List<ScheduledDetail>           ScheduledList;
    public List<ScheduledDetail>           UnreadList;

    public ScheduledData()
    {
        ScheduledList   = new List<ScheduledDetail>();
        UnreadList      = new List<ScheduledDetail>();
    }
}
