/*
 * Turns game happenings into analytics events and player attributes. Each Log method picks an
 * event id, sometimes by appending a product id, level or count to an EventId prefix or formatting
 * a value into it. It pairs that id with a map of string parameters and hands both to Send. Send
 * walks EventSystems, giving the same event first to the GameAnalytics object and then to the
 * Swrve component's analytics. Attributes go through SendAttribute to Swrve alone. Menu events
 * wait per location in _pendingMenuEvents from PushMenuEvent until LogMenuEvent sends them, and
 * tutorial funnel steps are flagged in PlayerPrefs so each goes out once per device.
 */
using System.Collections.Generic;
using Analytics;
using UnityEngine;

/// <summary>
/// The game's marketing analytics: each Log call becomes the named event (Analytics.EventId) with
/// its parameters, sent to every analytics system (GameAnalytics and Swrve); player attributes go
/// to Swrve. The systems drop what comes before their platform config is loaded.
/// </summary>
public partial class MarketingServices : UnityService<MarketingServices>
{
    #region Members
    /// <summary>
    /// The funnel enum's name is appended to this prefix to give one PlayerPrefs key per step, for
    /// example the prefix followed by FTUEGender.
    /// </summary>
    private const string kFunnelEventPrefKey = "MarketingServices.FunnelLogged.";

    /// <summary>
    /// Stays null until the Swrve property first needs it.
    /// </summary>
    private SwrveService _swrveService;
    private GAAnalytics _gaAnalytics = new GAAnalytics();
    /// <summary>
    /// Holds one slot per MenuEventLocation below COUNT, indexed by the enum's int value. A slot
    /// stays null until PushMenuEvent first stores an event for that location, and LogMenuEvent
    /// empties it.
    /// </summary>
    private List<string>[] _pendingMenuEvents = new List<string>[(int)MenuEventLocation.COUNT];
    #endregion

    #region Systems
    /// <summary>
    /// Adds the Swrve component to this game object on first use. The field is compared with
    /// Unity's overloaded null check, so a destroyed component also counts as null and a new one is
    /// added.
    /// </summary>
    private SwrveService Swrve
    {
        get
        {
            if (_swrveService == null)
            {
                _swrveService = gameObject.AddComponent<SwrveService>();
            }
            return _swrveService;
        }
    }

    /// <summary>
    /// An iterator, so it runs again on each foreach; that run reads Swrve and creates the
    /// component on the first event sent.
    /// </summary>
    private IEnumerable<IAnalyticsEvent> EventSystems
    {
        get
        {
            yield return _gaAnalytics;
            yield return Swrve.Analytics;
        }
    }

    private void Send(string eventId)
    {
        foreach (IAnalyticsEvent system in EventSystems)
        {
            system.LogEvent(eventId);
        }
    }

    private void Send(string eventId, Dictionary<string, string> eventParams)
    {
        foreach (IAnalyticsEvent system in EventSystems)
        {
            system.LogEventWithParams(eventId, eventParams);
        }
    }

    /// <summary>
    /// The value becomes text through ToString, so enums go out as their names and ints as decimal
    /// text; paramValue must not be null.
    /// </summary>
    private void Send(string eventId, string paramName, object paramValue)
    {
        Send(eventId, new Dictionary<string, string>() { { paramName, paramValue.ToString() } });
    }

    /// <summary>
    /// Each call sends a one-entry attribute map to Swrve only; GameAnalytics gets no attributes.
    /// </summary>
    private void SendAttribute(string name, object value)
    {
        Swrve.Analytics.LogAttributes(new Dictionary<string, string>() { { name, value.ToString() } });
    }

    /// <summary>
    /// Builds a new map on each call, so callers can add keys without touching another event's
    /// parameters. The price uses the invariant culture, so 1.99 is written with a dot whatever the
    /// device's locale.
    /// </summary>
    private static Dictionary<string, string> StoreParams(string currencyCode, float price, string productId, int quantity)
    {
        return new Dictionary<string, string>()
        {
            { EventParam.ProductId, productId },
            { EventParam.Currentcy, currencyCode },
            { EventParam.Price, price.ToString(System.Globalization.CultureInfo.InvariantCulture) },
            { EventParam.Quantity, quantity.ToString() },
        };
    }
    #endregion

    #region Generic events
    /// <summary>
    /// Sends an event object under its analytics name with its fields as parameters.
    /// </summary>
    public void LogEvent(Analytics.Events.IEvent e)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        foreach (KeyValuePair<string, object> field in e.ToDictionary())
        {
            // A null field value is sent as an empty string instead of being left out.
            eventParams.Add(field.Key, field.Value != null ? field.Value.ToString() : string.Empty);
        }
        Send(e.Name, eventParams);
    }

    /// <summary>
    /// Applies the Swrve A/B resources (IAP discounts) once they have new updates, or always when forced.
    /// </summary>
    public void ApplySwrveResources(bool force)
    {
        // When force is true, the check for new resource updates is skipped.
        if (force || Swrve.ABTesting.HasSwrveResourceNewUpdates())
        {
            Swrve.ABTesting.ApplySwrveResourcesToGame();
        }
    }

    /// <summary>
    /// Sends the device's platform and connection type.
    /// </summary>
    public void LogDeviceInfo()
    {
        Send(EventId.DeviceInfo, new Dictionary<string, string>()
        {
            { EventParam.Platform, Application.platform.ToString() },
            { EventParam.ConnectivityType, Application.internetReachability.ToString() },
        });
    }

    /// <summary>
    /// Sends a step of the loading screen; the first completion on this device is sent apart.
    /// </summary>
    public void LogLoadingStep(LoadingStatistics.LoadingSteps step, bool firstTime = false)
    {
        // The too-slow popup has its own pair of ids. Every other step fills the placeholder of a
        // template id with the step's enum name, and firstTime picks the first-time template.
        if (step == LoadingStatistics.LoadingSteps.ShowLoadingTooSlowPopup)
        {
            Send(firstTime ? EventId.LoadingTooSlowPopupFirstTime : EventId.LoadingTooSlowPopup);
        }
        else
        {
            Send(string.Format(firstTime ? EventId.LoadingStepsFirstTime : EventId.LoadingSteps, step));
        }
    }





    public void LogLastGameTypePlayed(string gameType)
    {
        SendAttribute(EventParam.GameMode, gameType);
    }
    #endregion

    #region Menus
    public void LogVisitMenu(string menuName)
    {
        Send(EventId.MenuVisit, EventParam.MenuName, menuName);
    }

    public void LogVisitLeaderboard(string leaderboard)
    {
        // The leaderboard name is formatted into the id, so each leaderboard gets its own event.
        Send(string.Format(EventId.MenuVisitLeaderboard, leaderboard));
    }

    /// <summary>
    /// Keeps a menu event for the next visit of its menu, when the menu event config lists it.
    /// </summary>
    public void PushMenuEvent(MenuEventLocation location, string eventName)
    {
        // An event the menu config does not list for this location is dropped without being
        // stored.
        if (!AnalyticsMenuEvent.Instance.ContainEvent(location, eventName))
        {
            return;
        }
        // The list is created the first time an event is stored for this location.
        if (_pendingMenuEvents[(int)location] == null)
        {
            _pendingMenuEvents[(int)location] = new List<string>();
        }
        _pendingMenuEvents[(int)location].Add(eventName);
    }

    /// <summary>
    /// Sends a visit of the menu with the visit count of this launch, and the menu events kept for it.
    /// </summary>
    public void LogMenuEvent(MenuEventLocation location, int visitCount)
    {
        // Only the map and the main menu send a visit-count event and use their own prefix; any
        // other location sends no count and uses the any-menu prefix.
        string eventPrefix = EventId.MenuVisitAnyMenuWithEvent;
        if (location == MenuEventLocation.MapMenu)
        {
            // The count is appended as text, so a third visit sends the map prefix followed by 3.
            Send(EventId.MenuVisitMapWithCount + visitCount);
            eventPrefix = EventId.MenuVisitMapWithEvent;
        }
        else if (location == MenuEventLocation.MainMenu)
        {
            Send(EventId.MenuVisitMainMenuWithCount + visitCount);
            eventPrefix = EventId.MenuVisitMainMenuWithEvent;
        }

        // Sends the location's own stored events first, then those stored for Any. When location
        // is Any, its list is sent and cleared on the first pass and the second pass finds it
        // empty.
        foreach (MenuEventLocation pending in new MenuEventLocation[] { location, MenuEventLocation.Any })
        {
            List<string> events = _pendingMenuEvents[(int)pending];
            if (events == null)
            {
                continue;
            }
            for (int i = 0; i < events.Count; i++)
            {
                // Events stored under Any always use the any-menu prefix, whatever menu is
                // visited.
                Send((pending == MenuEventLocation.Any ? EventId.MenuVisitAnyMenuWithEvent : eventPrefix) + events[i]);
            }
            // Clearing the list means each stored event is sent on one visit only.
            events.Clear();
        }
    }
    #endregion

    #region FTUE
    public void LogFtue(string eventId)
    {
        Send(eventId);
    }

    public void LogFtue(string eventId, Dictionary<string, string> eventParams)
    {
        Send(eventId, eventParams);
    }

    /// <summary>
    /// Sends a tutorial funnel step the first time it is reached on this device; true when sent.
    /// </summary>
    public bool LogFtueIfNotCompleted(FtueProgress.FunnelEvent funnelEvent)
    {
        string key = kFunnelEventPrefKey + funnelEvent;
        // A nonzero stored value means the step was already logged on this device, so nothing is
        // sent.
        if (PlayerPrefs.GetInt(key, 0) != 0)
        {
            return false;
        }
        // The flag is set and saved before the event is sent, so the step counts as logged from
        // this point on.
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
        LogFtue(GetFunnelEventId(funnelEvent));
        return true;
    }

    /// <summary>
    /// Maps each funnel step to its event id; any value not listed gets FTUEDailyComplete.
    /// </summary>
    private static string GetFunnelEventId(FtueProgress.FunnelEvent funnelEvent)
    {
        switch (funnelEvent)
        {
            case FtueProgress.FunnelEvent.FTUELoading: return EventId.FTUELoading;
            case FtueProgress.FunnelEvent.FTUEGender: return EventId.FTUEGender;
            case FtueProgress.FunnelEvent.FTUESunk: return EventId.FTUESunk;
            case FtueProgress.FunnelEvent.FTUEHole1Start: return EventId.FTUEHole1Start;
            case FtueProgress.FunnelEvent.FTUEGearUp: return EventId.FTUEGearUp;
            case FtueProgress.FunnelEvent.FTUEHole1Complete: return EventId.FTUEHole1Complete;
            case FtueProgress.FunnelEvent.FTUETapCareer: return EventId.FTUETapCareer;
            case FtueProgress.FunnelEvent.FTUETapTravel: return EventId.FTUETapTravel;
            case FtueProgress.FunnelEvent.FTUEPowerups: return EventId.FtuePowerups;
            case FtueProgress.FunnelEvent.FTUEMyGolferCustomization: return EventId.FTUEMyGolferCustomization;
            case FtueProgress.FunnelEvent.FTUEViewJobs: return EventId.FTUEViewJobs;
            case FtueProgress.FunnelEvent.FTUEHole3Complete: return EventId.FTUEHole3Complete;
            case FtueProgress.FunnelEvent.FTUEVersusComplete: return EventId.FTUEVersusComplete;
            default: return EventId.FTUEDailyComplete;
        }
    }


    public void LogVersusTutorialWin()
    {
        Send(EventId.VersusTutorialWin);
    }

    public void LogVersusTutorialLose()
    {
        Send(EventId.VersusTutorialLose);
    }
    #endregion

    #region In-app purchases
    public void LogIAPStoreEnter()
    {
        Send(EventId.EnterStore);
    }

    public void LogIAPStoreExit()
    {
        Send(EventId.ExitStore);
    }

    public void LogIAPStartPurchase(string currencyCode, float price, string productId, int quantity)
    {
        Dictionary<string, string> eventParams = StoreParams(currencyCode, price, productId, quantity);
        // Sends up to three events with the same parameters: one for every purchase, one whose id
        // ends in the product id, and a VIP one when the IAP config marks the product as VIP.
        Send(EventId.StartPurchaseAllItems, eventParams);
        Send(EventId.StartPurchaseItem + productId, eventParams);
        if (IAPDataConfig.Instance.IsVipItem(productId))
        {
            Send(EventId.StartPurchaseVIPItem, eventParams);
        }
    }

    /// <summary>
    /// Sends the store's purchase (IAP) and the completed-purchase events.
    /// </summary>
    public void LogIAPCompleted(string currencyCode, float price, string productId, int quantity, string storeData1, string storeData2, string status)
    {
        // The store's purchase event gets the store data, with null replaced by an empty string,
        // and goes through each system's LogIAPEvent rather than Send.
        Dictionary<string, string> eventParams = StoreParams(currencyCode, price, productId, quantity);
        eventParams.Add(EventParam.StoreData1, storeData1 ?? string.Empty);
        eventParams.Add(EventParam.StoreData2, storeData2 ?? string.Empty);
        foreach (IAnalyticsEvent system in EventSystems)
        {
            system.LogIAPEvent(eventParams);
        }

        // A second map is built so the status is added only to the completed events and not to the
        // store's purchase event.
        Dictionary<string, string> completedParams = StoreParams(currencyCode, price, productId, quantity);
        completedParams.Add(EventParam.EventValue, status);
        Send(EventId.CompletePurchaseAllItems, completedParams);
        Send(EventId.CompletePurchaseItem + productId, completedParams);
    }

    public void LogIAPFailed(string currencyCode, float price, string productId, int quantity, string storeData1, string storeData2, string status)
    {
        // The store data arguments are not sent; only the product details and the status are.
        Dictionary<string, string> eventParams = StoreParams(currencyCode, price, productId, quantity);
        eventParams.Add(EventParam.EventValue, status);
        Send(EventId.FailedPurchaseAllItems, eventParams);
        Send(EventId.FailedPurchaseItem + productId, eventParams);
    }

    /// <summary>
    /// Sends the completion by kind of pack: currency, unlockable (VIP).
    /// </summary>
    public void LogIAPItemCompleted(PurchaseProductType type, string productId)
    {
        // Currency packs and unlockables each get an id that ends in the product id; any other
        // product type sends nothing.
        switch (type)
        {
            case PurchaseProductType.SoftCurrency:
            case PurchaseProductType.HardCurrency:
                Send(EventId.CompletePurchaseCurrencyItem + productId);
                break;

            case PurchaseProductType.Unlockable:
                Send(EventId.CompletePurchaseUnlockableItem + productId);
                if (IAPDataConfig.Instance.IsVipItem(productId))
                {
                    Send(EventId.CompletePurchaseVIPItem);
                }
                break;
        }
    }

    public void LogIAPPackPurchasedCount(PurchaseProductType type, string productId, string title, PurchaseLocation location)
    {
        // A null title is sent as an empty string, while the product type and purchase location go
        // out as enum names.
        Send(EventId.IAP, new Dictionary<string, string>()
        {
            { EventParam.PackId, productId },
            { EventParam.PackName, title ?? string.Empty },
            { EventParam.StoreData1, type.ToString() },
            { EventParam.StoreData2, location.ToString() },
        });
    }

    public void LogFirstIAPCompleted(string productId)
    {
        Send(EventId.CompleteFirstPurchase, EventParam.ProductId, productId);
    }

    public void LogFirstSpentAfterSCPurchased(string source)
    {
        Send(EventId.CompleteFirstSpentAfterSCPurchased, EventParam.SourceOfSpending, source);
    }

    public void LogItemRestoreCompleted(string productId)
    {
        Send(EventId.CompleteRestorePurchaseItem + productId);
    }

    public void LogRestoreIAPFinished()
    {
        Send(EventId.CompleteRestorePurchaseAllItems);
    }

    public void LogRestoreIAPFailed(string status)
    {
        Send(EventId.FailedRestoreAllItems, EventParam.EventValue, status);
    }

    #endregion

    #region Soft currency items
    public void LogNotEnoughSCBall(string ballId)
    {
        Send(EventId.StartPurchaseShortCurrencyBall, EventParam.BallId, ballId);
    }

    public void LogNotEnoughSCClub(string clubId)
    {
        Send(EventId.StartPurchaseShortCurrencyClub, EventParam.ClubId, clubId);
    }

    public void LogNotEnoughSCPowerUp(string powerUpType)
    {
        Send(EventId.StartPurchaseShortCurrencyPowerUp, EventParam.PowerUpType, powerUpType);
    }

    public void LogNotEnoughSCCustomizationItem(int itemId)
    {
        Send(EventId.StartPurchaseShortCurrencyCustomizationItem, EventParam.CustomizationItemId, itemId);
    }

    public void LogNotEnoughSCPopupYes()
    {
        Send(EventId.NotEnoughCurrencyPopupYes);
    }

    public void LogNotEnoughSCPopupNo()
    {
        Send(EventId.NotEnoughCurrencyPopupNo);
    }

    public void LogInterestInBall(BallStats ball, int level)
    {
        Send(EventId.BallInterest, new Dictionary<string, string>() { { EventParam.BallId, ball.Name }, { EventParam.MaxBallLevel, level.ToString() } });
    }

    public void LogInterestInClub(ClubStats club, int level)
    {
        Send(EventId.ClubInterest, new Dictionary<string, string>() { { EventParam.ClubId, club.Name }, { EventParam.MaxClubLevel, level.ToString() } });
    }

    public void LogBuyBall(BallStats ball, int level, string courseId)
    {
        Send(EventId.BallBought, new Dictionary<string, string>()
        {
            { EventParam.BallId, ball.Name }, { EventParam.MaxBallLevel, level.ToString() }, { EventParam.CourseNumber, courseId }
        });
    }

    public void LogBuyClub(ClubStats club, int level, string courseId)
    {
        Send(EventId.ClubBought, new Dictionary<string, string>()
        {
            { EventParam.ClubId, club.Name }, { EventParam.MaxClubLevel, level.ToString() }, { EventParam.CourseNumber, courseId }
        });
    }

    public void LogClubUsed(ClubType type)
    {
        Send(EventId.ClubUsage, EventParam.ClubUsed, type);
    }

    public void LogBallUsed(BallType type)
    {
        Send(EventId.BallUsage, EventParam.BallUsed, type);
    }

    public void LogPowerUpUsed(PowerUpType type)
    {
        Send(EventId.PowerUpUsage, EventParam.PowerUpType, type);
    }

    public void LogPowerUpPurchased(PowerUpType type, bool isIAP)
    {
        Send(isIAP ? EventId.PurchasePowerUp : EventId.PowreUpBought, EventParam.PowerUpType, type);
    }

    public void LogCustomizationItemPurchaseStarted(string itemName)
    {
        Send(EventId.CustomizationPurchaseStarted, EventParam.CustomizationItemId, itemName);
    }

    #endregion

    #region Campaign
    public void LogLevelStarted(int levelNumber)
    {
        Send(EventId.LevelStarted, EventParam.LevelNumber, levelNumber);
    }

    public void LogLevelCompleted(int levelNumber)
    {
        Send(EventId.LevelCompleted, EventParam.LevelNumber, levelNumber);
    }

    public void LogLevelFailed(int levelNumber)
    {
        Send(EventId.LevelFailed, EventParam.LevelNumber, levelNumber);
    }

    public void LogFailedGame(int levelNumber)
    {
        // Shares the LevelFailed id with LogLevelFailed but puts the number under the
        // TotalLevelFailed parameter.
        Send(EventId.LevelFailed, EventParam.TotalLevelFailed, levelNumber);
    }


    public void LogCollectedStars(int levelNumber, int starId)
    {
        Send(EventId.StarAcquired, new Dictionary<string, string>() { { EventParam.LevelNumber, levelNumber.ToString() }, { EventParam.StarId, starId.ToString() } });
    }

    public void LogFailedStar(int levelNumber, int starId)
    {
        Send(EventId.StarFailed, new Dictionary<string, string>() { { EventParam.LevelNumber, levelNumber.ToString() }, { EventParam.StarId, starId.ToString() } });
    }

    public void LogCourseUnlocked(int courseIndex)
    {
        // The course index is formatted into the club house id, giving one event per course.
        Send(string.Format(EventId.ClubHouseUnlocked, courseIndex));
    }

    public void LogAchievementEarned(AchievementIdentifier achievement)
    {
        Send(EventId.AchievementEarned, EventParam.Name, achievement);
    }

    public void LogGamePlayed()
    {
        // Sends the played event with no mode; the single-player, ranked and friendly variants
        // send the same id with the GameType name as the mode.
        Send(EventId.GamePlayed);
    }

    public void LogSinglePayerGamePlayed()
    {
        Send(EventId.GamePlayed, EventParam.GameMode, GameType.SinglePlayer);
    }

    public void LogDailyStarted()
    {
        // The start always names part 1, while completions append the part number passed in.
        Send(EventId.DailyStartedPart + 1);
    }

    public void LogDailySubPartCompleted(int part)
    {
        Send(EventId.DailyCompletedPart + part);
    }

    public void LogDailyCompleted()
    {
        Send(EventId.DailyCompletedAll);
    }
    #endregion

    #region Versus
    public void LogFirstRankedGame()
    {
        Send(EventId.FirstRankedGame);
    }

    public void LogRankedGameStarted()
    {
        Send(EventId.RankedGameStarted);
    }

    public void LogRankedGamePlayed()
    {
        Send(EventId.GamePlayed, EventParam.GameMode, GameType.Ranked);
    }

    public void LogRankedGameCompleted()
    {
        Send(EventId.RankedGameCompleted);
    }

    public void LogRankedGameAborted(string detail)
    {
        Send(EventId.RankedGameAborted, EventParam.RankedGameAbortedDetail, detail);
    }

    public void LogRankedGameWonByCancellation(string detail)
    {
        Send(EventId.RankedGameWonByCancellation, EventParam.RankedGameWonByCancellationDetail, detail);
    }

    public void LogRankLevelChanged()
    {
        Send(EventId.RankLevelChanged);
    }

    public void LogVersusGameAborted(string detail)
    {
        Send(EventId.VersusGameAborted, EventParam.VersusGameAbortedDetail, detail);
    }

    /// <summary>
    /// Sends the paid entry into a betting game, by its game type (1 to 14).
    /// </summary>
    public void LogBettingGamePaid(int gameTypeId)
    {
        // Index is gameTypeId minus one, so type 3 sends BettingGameCompleted3. Ids below 1 or
        // above 14 send nothing.
        string[] bettingGames =
        {
            EventId.BettingGameCompleted1, EventId.BettingGameCompleted2, EventId.BettingGameCompleted3, EventId.BettingGameCompleted4,
            EventId.BettingGameCompleted5, EventId.BettingGameCompleted6, EventId.BettingGameCompleted7, EventId.BettingGameCompleted8,
            EventId.BettingGameCompleted9, EventId.BettingGameCompleted10, EventId.BettingGameCompleted11, EventId.BettingGameCompleted12,
            EventId.BettingGameCompleted13, EventId.BettingGameCompleted14
        };
        if (gameTypeId >= 1 && gameTypeId <= bettingGames.Length)
        {
            Send(bettingGames[gameTypeId - 1]);
        }
    }

    public void LogFirstFriendlyGame()
    {
        Send(EventId.FirstFriendlyGame);
    }

    public void LogFriendlyGameStarted()
    {
        Send(EventId.FriendlyGameStarted);
    }

    public void LogFriendlyGamePlayed()
    {
        Send(EventId.GamePlayed, EventParam.GameMode, GameType.Friendly);
    }

    public void LogFriendlyGameCompleted()
    {
        Send(EventId.FriendlyGameCompleted);
    }

    public void LogFirstFriendlyGameInviteSent()
    {
        Send(EventId.FirstFriendlyGameInviteSent);
    }

    public void LogFriendlyGameInviteSent()
    {
        Send(EventId.FriendlyGameInviteSent);
    }

    public void LogFirstFriendlyGameInviteAccepted()
    {
        Send(EventId.FirstFriendlyGameInviteAccepted);
    }

    public void LogFriendlyGameInviteAccepted()
    {
        Send(EventId.FriendlyGameInviteAccepted);
    }
    #endregion

    #region Social
    public void LogFacebookButtonClick()
    {
        Send(EventId.FacebookClick);
    }

    public void LogFacebookLoginCompleted()
    {
        Send(EventId.FacebookLogin);
    }

    public void LogFirstFacebookConnection()
    {
        Send(EventId.FacebookFirstLogin);
    }

    public void LogGooglePlayButtonClick()
    {
        Send(EventId.GooglePlayButtonClick);
    }

    public void LogFacebookShareGolfer()
    {
        Send(EventId.FacebookShareGolfer);
    }

    public void LogFacebookShareScore()
    {
        Send(EventId.FacebookShareScore);
    }

    public void LogFacebookShareReward()
    {
        Send(EventId.FacebookShareReward);
    }

    public void LogFriendsAmount(int amount)
    {
        // Stored as a Swrve attribute, not as an event.
        SendAttribute(EventParam.FriendsOnFB, amount);
    }

    public void LogFriendsPlaying(int amount)
    {
        SendAttribute(EventParam.GamePlayedAgainstFriends, amount);
    }

    public void LogFBGender(string gender)
    {
        SendAttribute(EventParam.Gender, gender);
    }

    public void LogFBBirthday(int year)
    {
        // The year is stored as a Swrve attribute under its own name.
        SendAttribute("birth_year", year);
    }
    #endregion
}
