/*
 * Collects player feedback messages from gameplay, progression, notification and versus events
 * into a first-in-first-out queue, and shows them one at a time through FeedbackPopup. The public
 * Add and Check methods only build and enqueue FeedbackMessage objects. Update drains the queue:
 * it initializes the popup on one frame, then dequeues whenever the popup is not showing, and
 * hides each message after a fixed countdown. Achievement events arrive through a subscription
 * made lazily in Update. Objective messages may instead be held back until a camera fade-in
 * finishes.
 */
using System.Collections.Generic;

public class FeedbackManager : UnityService<FeedbackManager>
{
    /// <summary>
    /// Display time in seconds per message, because Update subtracts UnityEngine.Time.deltaTime
    /// from the timer each frame.
    /// </summary>
    private const float kMessageDisplayDuration = 4f;

    /// <summary>
    /// Pending messages in arrival order. The Enqueue helpers add to it and only
    /// DequeueFeedbackMessage removes from it.
    /// </summary>
    private Queue<FeedbackMessage> _messagesToDisplay = new Queue<FeedbackMessage>();
    /// <summary>
    /// Ensures the AchievementCompleted handler is added only once, even though Update checks for
    /// it every frame.
    /// </summary>
    private bool _subscribedToAchievementEvent;
    /// <summary>
    /// Seconds left for the message on screen. A positive value means a countdown is running, and
    /// Hide is called on the frame it drops below zero.
    /// </summary>
    private float _messageDisplayTimer;

    /// <summary>
    /// The one objective that is waiting for the camera fade-in to end. It is null when nothing is
    /// pending.
    /// </summary>
    private ObjectiveData delayData;

    #region MonoBehaviour
    private void OnDestroy()
    {
        // Removing a handler that was never added is a no-op for C# events, so this is harmless
        // when the subscription in Update never happened.
        UnityService<AchievementHandler>.Instance.AchievementCompleted -= HandleAchievementEarned;
    }

    public override void Update()
    {
        // While CanUpdate is false, everything below is paused. That covers the achievement
        // subscription, showing queued messages and the display countdown, so the current
        // message's timer freezes.
        if (!CanUpdate())
        {
            return;
        }

        // The subscription is deferred until PersistentManager exists, because
        // AddAchievementEarnedFeedback reads its ProfileAchievementStats.
        if (!_subscribedToAchievementEvent && UnityService<PersistentManager>.Instance != null)
        {
            UnityService<AchievementHandler>.Instance.AchievementCompleted += HandleAchievementEarned;
            _subscribedToAchievementEvent = true;
        }

        // if popup not initialized or closed
        if (_messagesToDisplay.Count > 0)
        {
            // Initialize the popup
            if (!FeedbackPopup.Instance.IsInit())
            {
                // The frame that calls Init does not dequeue anything. The first message appears
                // on a later frame, once IsInit reports true.
                FeedbackPopup.Instance.Init();
            }
            // Display our next slot
            else if (!FeedbackPopup.Instance.IsShowing())
            {
                // A new message is taken only after the previous one is hidden, so messages never
                // overlap.
                DequeueFeedbackMessage();
            }
        }

        // Count down timer for the message displaying currently
        // Hide if it reaches 0
        if (_messageDisplayTimer > 0)
        {
            // Example: with the timer at 4 and deltaTime at about 0.016, the message stays up for
            // roughly 250 frames before Hide is called.
            _messageDisplayTimer -= UnityEngine.Time.deltaTime;

            if (_messageDisplayTimer < 0)
            {
                FeedbackPopup.Instance.Hide();
            }
        }
    }
    #endregion

    private bool CanUpdate()
    {
        // Returns false only in the context with uid 1u of the GameFlowContextGroup group. Every
        // other context lets Update run.
        return UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID) != 1u; // Not LoadingScreen
    }

    private void HandleAchievementEarned(string identifier)
    {
        // FTUE achievements get no popup here. FtueManager increments that achievement when the
        // tutorial completes.
        if (identifier != AchievementIdentifier.FTUE.ToString())
        {
            AchievementHandler.LocalAchievementRecord achievement = UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(identifier);

            AddAchievementEarnedFeedback(achievement);
        }
    }

    // Sometimes an achievement will be given early via code.
    // This hack fixes that. So we can force the achievement earned message.
    public void ForceHandleAchievementEarned(string identifier)
    {
        // Unlike HandleAchievementEarned, this has no FTUE filter. A repeat is still blocked by
        // the shown-flag check in AddAchievementEarnedFeedback.
        AchievementHandler.LocalAchievementRecord achievement = UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(identifier);

        AddAchievementEarnedFeedback(achievement);
    }

    #region Gear
    public void CheckNewGearAvailability(int previousTotalStars, int additionalStars)
    {
        // A level unlocks only when the star total crosses its threshold during this call.
        // Example: previous 10, additional 5, MinStars 12 gives 10 < 12 and 15 >= 12, so a message
        // is queued. With MinStars 10 nothing is queued, because it was already reached. A zero or
        // negative additionalStars never crosses a threshold.
        int currentStars = previousTotalStars + additionalStars;
        foreach (ClubStats clubStats in ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList)
        {
            foreach (ClubLevel clubLevel in clubStats.ClubLevels)
            {
                // Is this gear not unlocked yet and new stars earned will unlock it?
                if (previousTotalStars < clubLevel.MinStars && currentStars >= clubLevel.MinStars)
                {
                    // Each level crossed queues its own message, so one large star gain can queue
                    // several gear messages.
                    AddNewClubAvailableFeedback(clubStats, clubLevel);
                }
            }
        }

        foreach (BallStats ballStats in ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList)
        {
            foreach (BallLevel ballLevel in ballStats.BallLevels)
            {
                // Is this gear not unlocked yet and new stars earned will unlock it?
                if (previousTotalStars < ballLevel.MinStars && currentStars >= ballLevel.MinStars)
                {
                    // Balls follow the same crossing rule as clubs.
                    AddNewBallAvailableFeedback(ballStats, ballLevel);
                }
            }
        }
    }
    #endregion

    #region ClubHouse

    public void CheckNewClubhouseAvailability(int previousTotalStars, int additionalStars)
    {
        // Uses the same threshold-crossing test as CheckNewGearAvailability, but against each
        // course's StarsNeeded.
        int currentStars = previousTotalStars + additionalStars;

        // check the conditions of each course ------------------------------------------------------
        for (int associatedCourse = 0; associatedCourse < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; associatedCourse = associatedCourse + 1)
        {
            // the condition of the second course (first after the tutorial)
            ClubHouseConditions.Condition courseCondition = ClubHouseConditionsManager.Instance.RetrieveCourseConditions(associatedCourse)[1];
            // Index [1] requires every course's condition list to have at least two entries. A
            // null entry means that course has nothing to check.
            if (courseCondition != null)
            {
                if (previousTotalStars < courseCondition.StarsNeeded && currentStars >= courseCondition.StarsNeeded)
                {
                    // This takes no course argument, so several courses crossing their thresholds
                    // in one call queue several identical messages.
                    AddNewClubhouseAvailableFeedback();
                }
            }
        }
    }

    #endregion

    #region Notifications
    public void AddPushNotificationFeedback(string message)
    {
        // Uses the same ScheduledNotification type as AddScheduledNotificationFeedback.
        EnqueueRegularFeedbackMessage(FeedbackType.ScheduledNotification, message);
    }

    public void AddDailyNotCompletedFeedback()
    {
        EnqueueRegularFeedbackMessage(FeedbackType.DailyNotCompleted, Localization.instance.Get("id_feedback_dailyNotCompleted"));
    }

    public void AddScheduledNotificationFeedback(string message)
    {
        EnqueueRegularFeedbackMessage(FeedbackType.ScheduledNotification, message);
    }
    #endregion

    #region ObjectiveAchieved
    /// <summary>
    /// When fade is done, add the objective
    /// </summary>
    public void FadeDone()
    {
        // unsubscribe the fade done event callback
        ManagerSingleton<HUDController>.Instance.CameraFade.FadeInEndedCallBack -= FadeDone;

        if (delayData != null)
        {
            // A null delayData means OnQuitGame cleared the pending objective, or none was set, so
            // nothing is queued.
            EnqueueRegularFeedbackMessage(FeedbackType.ObjectiveObtained, delayData.Description, delayData.CurrencyAmount);
        }

        delayData = null;
    }

    /// <summary>
    /// when game gets quit, we need to unsubscribe the fade done event callback
    /// </summary>
    public void OnQuitGame()
    {
        // avoid the popup to show up after we've quit the game
        if (delayData != null)
        {
            // The handler is only added alongside setting delayData, so a non-null delayData is
            // the sign that it is still subscribed.
            ManagerSingleton<HUDController>.Instance.CameraFade.FadeInEndedCallBack -= FadeDone;
            delayData = null;
        }
    }

    public void AddObjectiveObtainedFeedback(LevelInfo levelInfo, int objectiveIndex)
    {
        // Throws if objectiveIndex is outside the current hole's objective list.
        ObjectiveData objData = LevelInfoExtension.ObjectivesForCurrentHole(levelInfo)[objectiveIndex];
        // Objectives that last only part of the hole and need no sink are deferred until the
        // camera fade-in ends. Only one deferred objective is held, in delayData.
        if (objData.DurationShots != ObjectiveData.DurationShotsEnum.entireHole && objData.RequiredSink==false)
        {
            // add it when the camera is done with the zoom effect
            ManagerSingleton<HUDController>.Instance.CameraFade.FadeInEndedCallBack += FadeDone;
            delayData = objData;
        }
        else
        {
            // Whole-hole or sink-required objectives are queued at once.
            EnqueueRegularFeedbackMessage(FeedbackType.ObjectiveObtained, objData.Description, objData.CurrencyAmount);
        }
    }
    #endregion ObjectiveAchieved

    public void AddAchievementEarnedFeedback(AchievementHandler.LocalAchievementRecord achievement)
    {
        // The persistent shown-flag makes this a no-op for an achievement that already produced a
        // popup, so the event path and the forced path cannot both queue it.
        if (UnityService<PersistentManager>.Instance.ProfileAchievementStats.IsAchievementRewardFeedbackShown(achievement.Identifier))
        {
            return;
        }

        EnqueueRegularFeedbackMessage(FeedbackType.AchievementEarned, achievement.AchievedDescription, achievement.RewardAmount);

        // Mark the achievement feedback shown
        UnityService<PersistentManager>.Instance.ProfileAchievementStats.SetAchievementRewardFeedbackShown(achievement.Identifier);
    }

    public void AddFirstTimeOnMapFeedback()
    {
        EnqueueRegularFeedbackMessage(FeedbackType.FirstTimeOnMap, Localization.instance.Get("id_feedback_firstTimeCourse"));
    }

    public void AddNewClubhouseAvailableFeedback()
    {
        EnqueueRegularFeedbackMessage(FeedbackType.NewClubhouseAvailable, Localization.instance.Get("id_feedback_newClubhouseReady"));
    }

    public void AddNewClubAvailableFeedback(ClubStats clubStats, ClubLevel clubLevel)
    {
        // The localized template takes the club's localized name as argument 0 and the level name
        // as argument 1.
        string messageText = string.Format(Localization.instance.Get("id_feedback_newGearAvailable"), clubStats.LocalizeName, clubLevel.Name);
        string gearDetailSpriteName = clubLevel.Sprite;
        EnqueueGearFeedbackMessage(FeedbackType.NewGearAvailable, messageText, gearDetailSpriteName);
    }

    public void AddNewBallAvailableFeedback(BallStats ballStats, BallLevel ballLevel)
    {
        string messageText = string.Format(Localization.instance.Get("id_feedback_newGearAvailable"), ballStats.LocalizeName, ballLevel.Name);
        string gearDetailSpriteName = ballLevel.Sprite;
        EnqueueGearFeedbackMessage(FeedbackType.NewGearAvailable, messageText, gearDetailSpriteName);
    }

    public void AddNeedToSinkTheBallFeedback()
    {
        EnqueueRegularFeedbackMessage(FeedbackType.NeedToSinkTheBall, Localization.instance.Get("id_feedback_needToSinkTheBall"));
    }

    public void AddNoStarsEarnedFeedback()
    {
        EnqueueRegularFeedbackMessage(FeedbackType.NoStarsEarned, Localization.instance.Get("id_feedback_noStarEarned"));
    }

    public void AddVersusGameEndFeedback(WWWPlayer.TurnBasedMatch match)
    {
        // If GetWinningOrLosing returns a value none of the cases handle, the message stays empty
        // and is still queued.
        string message = string.Empty;
        switch (UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(match.Id))
        {
            case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
                message = string.Format(Localization.instance.Get("id_feedback_versusEnd"), Localization.instance.Get("id_feedback_versusEnd_won"), match.GetOpponentName());
                break;
            case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
                message = string.Format(Localization.instance.Get("id_feedback_versusEnd"), Localization.instance.Get("id_feedback_versusEnd_lost"), match.GetOpponentName());
                break;
            case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
                message = string.Format(Localization.instance.Get("id_feedback_versusEnd"), Localization.instance.Get("id_feedback_versusEnd_tied"), match.GetOpponentName());
                break;
        }
        EnqueueVersusFeedbackMessage(FeedbackType.VersusGameEnd, message, match.GetOpponentPlayerId(), match.GetOpponentAvatarImageURL());
    }

    public void AddVersusGameRequestedFeedback(WWWPlayer.Player opponent, string customMessage)
    {
        EnqueueVersusFeedbackMessage(FeedbackType.VersusGameRequested, customMessage, opponent.Id, opponent.AvatarImageUrl);
    }

    public void AddVersusGameRequestedFeedback(WWWPlayer.Player opponent)
    {
        // An opponent without a name produces no message.
        if (!string.IsNullOrEmpty(opponent.Name))
        {
            string message = string.Format(Localization.instance.Get("id_feedback_versusChallenge"), opponent.Name);
            EnqueueVersusFeedbackMessage(FeedbackType.VersusGameRequested, message, opponent.Id, opponent.AvatarImageUrl);
        }
    }

    public void AddVersusGameYourTurnFeedback(WWWPlayer.Player opponent)
    {
        if (!string.IsNullOrEmpty(opponent.Name))
        {
            string message = string.Format(Localization.instance.Get("id_feedback_versusYourTurn"), opponent.Name);
            // Delegates to the overload so both entry points build the message the same way.
            AddVersusGameYourTurnFeedback(opponent, message);
        }
    }

    public void AddVersusGameYourTurnFeedback(WWWPlayer.Player opponent, string customMessage)
    {
        EnqueueVersusFeedbackMessage(FeedbackType.VersusGameYourTurn, customMessage, opponent.Id, opponent.AvatarImageUrl);
    }

    public void AddRankedMatchCompleteFeedback(WWWPlayer.Player opponent)
    {
        string message = Localization.instance.Get("id_feedback_versus_match_complete");
        AddRankedMatchCompleteFeedback(opponent, message);
    }

    public void AddRankedMatchCompleteFeedback(WWWPlayer.Player opponent, string customMessage)
    {
        // A ranked match completion is queued with the VersusGameEnd type.
        EnqueueVersusFeedbackMessage(FeedbackType.VersusGameEnd, customMessage, opponent.Id, opponent.AvatarImageUrl);
    }

    public void AddFriendlyMatchCompleteFeedback(WWWPlayer.Player opponent, int relativeScore)
    {
        // Need to translate this to same string as online, they are not equal because we are always play from the challenger pov
        string challengeFeed;
        // Result text for a relativeScore of 2 is the lost string, for -1 the won string, and for
        // 0 the tied string.
        string srelativeScore = GetMatchResultString(relativeScore);

        // As with the other name-based overloads, nothing is queued when the opponent has no name.
        if (!string.IsNullOrEmpty(opponent.Name))
        {
            challengeFeed = string.Format(Localization.instance.Get("id_feedback_versusEnd"), srelativeScore, opponent.Name);
            AddFriendlyMatchCompleteFeedback(opponent, challengeFeed);
        }
    }

    string GetMatchResultString(int comp)
    {
        // Only the sign of comp matters: zero means tied, positive means lost, and negative means
        // won.
        if (comp == 0)
            return Localization.instance.Get("id_feedback_versusEnd_tied");

        if (comp > 0)
            return Localization.instance.Get("id_feedback_versusEnd_lost");

        return Localization.instance.Get("id_feedback_versusEnd_won");
    }

    public void AddFriendlyMatchCompleteFeedback(WWWPlayer.Player opponent, string customMessage)
    {
        // A friendly match completion is queued with the VersusGameYourTurn type, unlike the
        // ranked completion.
        EnqueueVersusFeedbackMessage(FeedbackType.VersusGameYourTurn, customMessage, opponent.Id, opponent.AvatarImageUrl);
    }

    public void AddNewUnlockItemFeedback(ItemInfo item)
    {
        EnqueueNewUnlockItemFeedbackMessage(FeedbackType.UnlockItem, Localization.instance.Get("id_feedback_unlockitem"), item);
    }

    #region Making FeedbackMessages
    /// <summary>
    /// Each Enqueue helper sets only the fields its kind of message uses. All other FeedbackMessage
    /// fields keep their defaults.
    /// </summary>
    private void EnqueueNewUnlockItemFeedbackMessage(FeedbackType type, string messageText, ItemInfo item)
    {
        FeedbackMessage feedbackMessage = new FeedbackMessage();

        feedbackMessage.Type = type;
        feedbackMessage.MessageText = messageText;
        feedbackMessage.UnlockItemInfo = item;

        _messagesToDisplay.Enqueue(feedbackMessage);
    }

    /// <summary>
    /// rewardAmount defaults to 0 for messages that carry no reward.
    /// </summary>
    private void EnqueueRegularFeedbackMessage(FeedbackType type, string messageText, int rewardAmount = 0)
    {
        FeedbackMessage feedbackMessage = new FeedbackMessage();

        feedbackMessage.Type = type;
        feedbackMessage.MessageText = messageText;
        feedbackMessage.RewardAmount = rewardAmount;

        _messagesToDisplay.Enqueue(feedbackMessage);
    }

    private void EnqueueGearFeedbackMessage(FeedbackType type, string messageText, string gearDetailSpriteName)
    {
        FeedbackMessage feedbackMessage = new FeedbackMessage();

        feedbackMessage.Type = type;
        feedbackMessage.MessageText = messageText;
        feedbackMessage.GearDetailSpriteName = gearDetailSpriteName;

        _messagesToDisplay.Enqueue(feedbackMessage);
    }

    private void EnqueueVersusFeedbackMessage(FeedbackType type, string messageText, string opponentPlayerId, string opponentAvatarImageUrl)
    {
        FeedbackMessage feedbackMessage = new FeedbackMessage();

        feedbackMessage.Type = type;
        feedbackMessage.MessageText = messageText;
        feedbackMessage.OpponentPlayerId = opponentPlayerId;
        feedbackMessage.OpponentAvatarImageUrl = opponentAvatarImageUrl;

        _messagesToDisplay.Enqueue(feedbackMessage);
    }
    #endregion

    private void DequeueFeedbackMessage()
    {
        // The guard lets this run on an empty queue, though Update only calls it when the queue
        // has messages.
        if (_messagesToDisplay.Count > 0)
        {
            FeedbackMessage currentMessage = _messagesToDisplay.Dequeue();

            FeedbackPopup.Instance.Show(currentMessage);

            // Starting the countdown here is what lets Update hide this message later.
            _messageDisplayTimer = kMessageDisplayDuration;
        }
    }
}
