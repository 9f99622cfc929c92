/*
 * Holds string constants for analytics reporting. EventId gives event names, EventParam gives
 * parameter keys plus a few ready-made parameter values, and Menus, GameType and MenuEvent give
 * value strings for menus, game modes and menu events. No logic runs here; the classes only hold
 * compile-time constants. Three forms recur: full names used as written, prefixes ending in a dot
 * that begin a longer name, and composite format strings with a {0} placeholder to fill through
 * string.Format. Because these are const, C# copies each value into every assembly that reads it,
 * so a changed value reaches other assemblies only after they are rebuilt.
 */
namespace Analytics
{
    /// <summary>
    /// Event names mix naming styles: single words such as Purchase and Retention sit beside dotted
    /// lower-case paths grouped by area (monetization, gameplay, item, ui, social). No rule
    /// rebuilds a value from its member name, so editing a value changes the exact string every
    /// caller passes on.
    /// </summary>
    public class EventId
    {
        public const string DeviceInfo = "usage.device.first_session";
        public const string UserInfo = "user_info";

        public const string Purchase = "Purchase";
        public const string IAP = "IAP";

        public const string Retention = "Retention";
        /// <summary>
        /// Ends with a dot, so it reads as a prefix. For example, appending LocalAreaNetwork to it
        /// forms network.connection_type.Wi-fi.
        /// </summary>
        public const string NetworkConnectionType = "network.connection_type.";
        /// <summary>
        /// This line and the next two are short labels (No, DataCarrier, Wi-fi) rather than dotted
        /// paths, unlike the rest of EventId.
        /// </summary>
        public const string UnreachableNetwork = "No";
        public const string DataCarrierNetwork = "DataCarrier";
        public const string LocalAreaNetwork = "Wi-fi";

        // IAP
        public const string StartPurchaseAllItems = "monetization.store.start_purchase.all_items";
        /// <summary>
        /// This name and the other names in the purchase groups that end in a dot are prefixes with
        /// no item part. The all_items forms beside them are complete names.
        /// </summary>
        public const string StartPurchaseItem = "monetization.store.start_purchase.";
        /// <summary>
        /// The VIP names sit under monetization.VIP rather than monetization.store and use
        /// past-tense verbs, so they share no prefix with the store names.
        /// </summary>
        public const string StartPurchaseVIPItem = "monetization.VIP.started_purchase";

        public const string CompletePurchaseAllItems = "monetization.store.complete_purchase.all_items";
        public const string CompletePurchaseItem = "monetization.store.complete_purchase.";
        /// <summary>
        /// Currency and unlockable completions each have their own prefix, separate from the
        /// generic complete_purchase. prefix on the line above.
        /// </summary>
        public const string CompletePurchaseCurrencyItem = "monetization.store.complete_purchase_currency.";
        public const string CompletePurchaseUnlockableItem = "monetization.store.complete_purchase_unlockable.";
        public const string CompletePurchaseVIPItem = "monetization.VIP.completed_purchase";
        /// <summary>
        /// Its value starts with the same text as CompletePurchaseItem, so any match on that prefix
        /// also matches the first-purchase name.
        /// </summary>
        public const string CompleteFirstPurchase = "monetization.store.complete_purchase.first_purchase";
        /// <summary>
        /// Lives under monetization.behavior, not the store path, so it shares no prefix with
        /// CompleteFirstPurchase despite the similar member name.
        /// </summary>
        public const string CompleteFirstSpentAfterSCPurchased = "monetization.behavior.first_purchase";

        public const string FailedPurchaseAllItems = "monetization.store.failed_purchase.all_items";
        /// <summary>
        /// The failure prefix pairs with FailedPurchaseAllItems above, in the same item-prefix plus
        /// all_items shape as the start and complete groups.
        /// </summary>
        public const string FailedPurchaseItem = "monetization.store.failed_purchase.";

        /// <summary>
        /// Restore names follow the item-prefix plus all_items shape, but only the all-items case
        /// has a failure name.
        /// </summary>
        public const string CompleteRestorePurchaseItem = "monetization.store.complete_restore_purchase.";
        public const string CompleteRestorePurchaseAllItems = "monetization.store.complete_restore_purchase.all_items";
        public const string FailedRestoreAllItems = "monetization.store.failed_restore.all_items";

        /// <summary>
        /// Store entry and exit are complete names with no item part.
        /// </summary>
        public const string EnterStore = "monetization.store.enter";
        public const string ExitStore = "monetization.store.exit";

        // Soft Currency
        public const string SoftCurrency = "SoftCurrency";
        /// <summary>
        /// EventId.SoftCurrencyEarned and EventId.SoftCurrencySpent hold dotted event names.
        /// EventParam has members with the same names that hold spaced labels, so the class
        /// qualifier decides which string is used.
        /// </summary>
        public const string SoftCurrencyEarned = "soft_currency.flow.earned";
        public const string SoftCurrencySpent = "soft_currency.flow.spent";

        // Menu
        public const string MenuVisit = "ui.visit";
        /// <summary>
        /// Menu-visit names are either complete (ending in new) or prefixes ending in event. or
        /// count. For example, appending 3 to MenuVisitMapWithCount gives ui.visit.map.count.3.
        /// </summary>
        public const string MenuVisitAnyMenuWithEvent = "ui.visit.menu.event.";
        public const string MenuVisitMapWithNewVersion = "ui.visit.map.new";
        public const string MenuVisitMapWithEvent = "ui.visit.map.event.";
        public const string MenuVisitMapWithCount = "ui.visit.map.count.";
        public const string MenuVisitMainMenuWithNewVersion = "ui.visit.main_menu.new";
        public const string MenuVisitMainMenuWithEvent = "ui.visit.main_menu.event.";
        public const string MenuVisitMainMenuWithCount = "ui.visit.main_menu.count.";

        /// <summary>
        /// Format string: string.Format(MenuVisitLeaderboard, "weekly") yields
        /// ui.leaderboard.weekly.visit. Used unformatted, it keeps the literal {0}.
        /// </summary>
        public const string MenuVisitLeaderboard = "ui.leaderboard.{0}.visit";

        // Power Up
        public const string PowerUpVisitShop = "item.power_up.visit_shop";

        /// <summary>
        /// The bought and interest names share an item.&lt;kind&gt;.&lt;action&gt; shape for
        /// power-ups, clubs and balls.
        /// </summary>
        public const string PowreUpBought = "item.power_up.bought";
        public const string ClubBought = "item.club.bought";
        public const string BallBought = "item.ball.bought";
        public const string ClubInterest = "item.club.interest";
        public const string BallInterest = "item.ball.interest";

        /// <summary>
        /// These three use a different capitalised leading segment and mixed case (Club, Ball), so
        /// they cannot be built from the lower-case item names above.
        /// </summary>
        public const string PurchasePowerUp = "Swrve.purchase.powerup_pack";
        public const string PurchaseClub = "Swrve.purchase.Club";
        public const string PurchaseBall = "Swrve.purchase.Ball";

        /// <summary>
        /// There are four not-enough-currency starts, one per item kind. The two popup answers
        /// below extend the same path with buy_more_SC.yes or buy_more_SC.no.
        /// </summary>
        public const string StartPurchaseShortCurrencyBall = "item.not_enough_SC_purchase.ball";
        public const string StartPurchaseShortCurrencyClub = "item.not_enough_SC_purchase.club";
        public const string StartPurchaseShortCurrencyPowerUp = "item.not_enough_SC_purchase.powerup";
        public const string StartPurchaseShortCurrencyCustomizationItem = "item.not_enough_SC_purchase.customization_item";

        public const string NotEnoughCurrencyPopupYes = "item.not_enough_SC_purchase.buy_more_SC.yes";
        public const string NotEnoughCurrencyPopupNo = "item.not_enough_SC_purchase.buy_more_SC.no";

        /// <summary>
        /// Usage names cover the same three item kinds as the purchase groups: power-up, club and
        /// ball.
        /// </summary>
        public const string PowerUpUsage = "usage.power_up";
        public const string ClubUsage = "usage.club";
        public const string BallUsage = "usage.ball";
        /// <summary>
        /// Social names put the service second in the path, as
        /// social.&lt;service&gt;.&lt;action&gt;. The three share names end in golfer, score or
        /// reward.
        /// </summary>
        public const string FacebookClick = "social.facebook.click";
        public const string FacebookLogin = "social.facebook.log_in";
        public const string FacebookFirstLogin = "social.facebook.first_log_in";
        public const string GameCenterButtonClick = "social.game_center.click";
        public const string GooglePlayButtonClick = "social.google_play.click";
        public const string FacebookShareGolfer = "social.facebook.golfer";
        public const string FacebookShareScore = "social.facebook.score";
        public const string FacebookShareReward = "social.facebook.reward";
        /// <summary>
        /// A single name covers every achievement. EventParam.AchievementsEarned is a separate key
        /// whose text describes a total.
        /// </summary>
        public const string AchievementEarned = "gameplay.achievements";

        // FTUE
        public const string FTUELoading = "gameplay.tutorial.1_loading";
        /// <summary>
        /// Each tutorial value embeds its step number, which runs 1 to 18 down this group in
        /// declaration order. Adding a step in the middle therefore means renumbering the later
        /// values, not just inserting a line.
        /// </summary>
        public const string FTUEGender = "gameplay.tutorial.2_gender";
        public const string FTUEPullBack = "gameplay.tutorial.3_pull_back";
        public const string FTUETapBall = "gameplay.tutorial.4_tap_ball";
        public const string FTUEKeepGoing = "gameplay.tutorial.5_keep_going";
        public const string FTUEPutting = "gameplay.tutorial.6_putting";
        public const string FTUESunk = "gameplay.tutorial.7_sunk";
        public const string FTUETapCareer = "gameplay.tutorial.8_career";
        public const string FTUETapTravel = "gameplay.tutorial.9_travel_unlock";
        public const string FTUEHole1Start = "gameplay.tutorial.10_hole1_start";
        public const string FTUEGearUp = "gameplay.tutorial.11_gearup";
        public const string FTUEHole1Complete = "gameplay.tutorial.12_hole1_complete";
        public const string FTUEViewJobs = "gameplay.tutorial.13_jobs";
        /// <summary>
        /// Differs from its neighbours in member casing, and its value keeps a capital and a hyphen
        /// (14_Power-up), so it cannot be rebuilt from a lower-case pattern.
        /// </summary>
        public const string FtuePowerups = "gameplay.tutorial.14_Power-up";
        public const string FTUEHole3Complete = "gameplay.tutorial.15_hole3_complete";
        public const string FTUEMyGolferCustomization = "gameplay.tutorial.16_first_customization";
        public const string FTUEVersusComplete = "gameplay.tutorial.17_first_versus";
        public const string FTUEDailyComplete = "gameplay.tutorial.18_first_daily";

        // Campaign
        public const string ClubHouseUnlocked = "gameplay.clubhouse.{0}.unlocked";
        /// <summary>
        /// ClubHouseUnlocked above is a format string that takes the clubhouse as {0}. The star and
        /// job names here are complete.
        /// </summary>
        public const string StarAcquired = "gameplay.star_acquired";
        public const string StarFailed = "gameplay.star_failed";
        public const string JobCompleted = "gameplay.jobs.completed";

        // Friend
        public const string FirstFriendlyGameInviteSent = "gameplay.friendly_mode.first_invite_sent";
        /// <summary>
        /// Friendly mode has per-game names and first-time names. The first-time values are
        /// separate strings, not extensions of the per-game ones.
        /// </summary>
        public const string FirstFriendlyGame = "gameplay.friendly_mode.first_played";
        public const string FriendlyGameStarted = "gameplay.friendly_mode.started";
        public const string FriendlyGameCompleted = "gameplay.friendly_mode.complete";
        public const string FriendlyGameInviteSent = "gameplay.friendly_mode.invite_sent";
        public const string FriendlyGameInviteAccepted = "gameplay.friendly_mode.invite_accepted";
        public const string FirstFriendlyGameInviteAccepted = "gameplay.friendly_mode.first_invite_accepted";

        // Rank
        public const string FirstRankedGame = "gameplay.rank_mode.first_played";
        /// <summary>
        /// The aborted and won-by-cancellation names each have a first-time twin whose value
        /// appends _first_time, so each first-time value begins with the plain value's text.
        /// </summary>
        public const string RankedGameStarted = "gameplay.rank_mode.started";
        public const string RankedGameAborted = "gameplay.rank_mode.aborted";
        public const string RankedGameAbortedFirstTime = "gameplay.rank_mode.aborted_first_time";
        public const string RankedGameWonByCancellation = "gameplay.rank_mode.won_by_cancellation";
        public const string RankedGameWonByCancellationFirstTime = "gameplay.rank_mode.won_by_cancellation_first_time";
        public const string RankedGameCompleted = "gameplay.rank_mode.completed";
        public const string RankLevelChanged = "gameplay.rank_mode.rank_level_changed";

        // Betting
        public const string BettingGameCompleted1 = "gameplay.betting.1_Blitz_Club";
        /// <summary>
        /// The member suffixes 1 to 14 match the number at the start of each value. Entries 6, 9,
        /// 12 and 14 add VIP_ to the tier listed just before them.
        /// </summary>
        public const string BettingGameCompleted2 = "gameplay.betting.2_Knock_Out_Round";
        public const string BettingGameCompleted3 = "gameplay.betting.3_Rookie_Wagglers";
        public const string BettingGameCompleted4 = "gameplay.betting.4_Coast_Circuit";
        public const string BettingGameCompleted5 = "gameplay.betting.5_Highland_Cup";
        public const string BettingGameCompleted6 = "gameplay.betting.6_VIP_Highland_Cup";
        public const string BettingGameCompleted7 = "gameplay.betting.7_Trinity_Tour";
        public const string BettingGameCompleted8 = "gameplay.betting.8_Tropic_Hotshots";
        public const string BettingGameCompleted9 = "gameplay.betting.9_VIP_Tropic_Hotshots";
        public const string BettingGameCompleted10 = "gameplay.betting.10_Ireland_Eagles";
        public const string BettingGameCompleted11 = "gameplay.betting.11_World_Aces";
        public const string BettingGameCompleted12 = "gameplay.betting.12_VIP_World_Aces";
        public const string BettingGameCompleted13 = "gameplay.betting.13_Global_Circuit";
        public const string BettingGameCompleted14 = "gameplay.betting.14_VIP_Global_Circuit";

        //Versus Mode
        public const string VersusGameAborted = "gameplay.versus_mode.aborted";
        /// <summary>
        /// Versus mode repeats the aborted and aborted_first_time pair. Its tutorial has one
        /// combined result name plus separate win and lose names.
        /// </summary>
        public const string VersusGameAbortedFirstTime = "gameplay.versus_mode.aborted_first_time";
        public const string VersusTutorialResult = "gameplay.versus_mode.tutorial.result";
        public const string VersusTutorialWin = "gameplay.versus_mode.tutorial_win";
        public const string VersusTutorialLose = "gameplay.versus_mode.tutorial_lose";

        // Daily
        public const string DailyStarted = "gameplay.daily_start.";
        /// <summary>
        /// DailyStarted and both part names are prefixes: appending 2 to DailyCompletedPart gives
        /// gameplay.daily.complete_part_2. DailyStarted uses daily_start., while
        /// EventParam.DailyStarted uses daily_started., so the two strings are not interchangeable.
        /// </summary>
        public const string DailyStartedPart = "gameplay.daily.start_part_";
        public const string DailyCompletedAll = "gameplay.daily.complete_full";
        public const string DailyCompletedPart = "gameplay.daily.complete_part_";

        // Level
        public const string LevelSelected = "gameplay.level.selected";
        /// <summary>
        /// Selection, start, first play, first play on the first day, completion, failure and last
        /// play each get their own complete name.
        /// </summary>
        public const string LevelStarted = "gameplay.level.begin";
        public const string LevelStartedFirstTime = "gameplay.level.first_played";
        public const string LevelStartedFirstTimeDay0 = "gameplay.level.first_played_during_1st_day";
        public const string LevelCompleted = "gameplay.level.complete";
        public const string LevelFailed = "gameplay.level.fail";
        public const string LevelLastPlayed = "gameplay.level.last_played";
        
        // Game
        public const string GamePlayed = "gameplay.game_played";

        /// <summary>
        /// Score outcomes are listed from most strokes to fewest: more than bogey, bogey (one over
        /// par), par, birdie (one under), eagle (two under), albatross (three under), then hole in
        /// one.
        /// </summary>
        public const string ScoreBogeyPlus = "gameplay.score.more_than_bogey";
        public const string ScoreBogey = "gameplay.score.bogey";
        public const string ScorePar = "gameplay.score.par";
        public const string ScoreBirdie = "gameplay.score.birdie";
        public const string ScoreEagle = "gameplay.score.eagle";
        public const string ScoreAlbatross = "gameplay.score.albatross";
        public const string ScoreHoleInOne = "gameplay.score.hole_in_one";

        // Hole 1
        public const string TutorialHoleSunk = "gameplay.tutorial.sunk_ball";

        // Push notifications
        public const string PushNotificationsDelayedPermissionAccepted = "gameplay.push_notifications.delayed_permission_accepted";

        // Customization
        public const string CustomizationStoreEntered = "item.customization.enter_store";
        public const string CustomizationGenderSelected = "item.customization.gender";
        public const string CustomizationPurchaseStarted = "item.customization.start_purchase";
        public const string CustomizationPurchaseCompleted = "item.customization.complete_purchase";

        /// <summary>
        /// Both loading-step names are format strings. The first-time form differs in the middle of
        /// the path rather than by an appended suffix.
        /// </summary>
        public const string LoadingSteps = "sellaria.loading_steps.{0}";
        public const string LoadingStepsFirstTime = "sellaria.first_time_loading_steps.{0}";
        /// <summary>
        /// The slow-loading popup names are complete and follow the same normal and first-time
        /// split.
        /// </summary>
        public const string LoadingTooSlowPopup = "sellaria.taking_a_while_pop_up";
        public const string LoadingTooSlowPopupFirstTime = "sellaria.first_time_taking_a_while_pop_up";

        public const string Login = "sellaria.login";
    }

    /// <summary>
    /// Parameter keys mix styles: snake_case (product_id), spaced title case (Pack Name), mixed
    /// forms (Days_Since_Install, OS_version) and symbols (# Stars Collected). Members from
    /// StashboardStatus onward, along with Unknown, hold values rather than keys.
    /// </summary>
    public class EventParam
    {
        public const string Platform = "platform";
        public const string DeviceType = "device_type";
        public const string OSVersion = "OS_version";
        public const string GameVersion = "game_version";
        public const string Country = "country";
        public const string City = "city";
        public const string GPS = "gps";

        public const string ProductId = "product_id";
        /// <summary>
        /// Currentcy and CurrencyCode are two distinct keys, currency and currency_code.
        /// </summary>
        public const string Currentcy = "currency";
        public const string Price = "price";
        public const string Quantity = "quantity";
        public const string StoreData1 = "store_data1";
        public const string StoreData2 = "store_data2";
        public const string EventValue = "event_value";
        public const string CurrencyCode = "currency_code";

        /// <summary>
        /// The two install-age keys use different styles: underscores here, spaces on the next
        /// line. One pattern cannot produce both.
        /// </summary>
        public const string DaysSinceInstall = "Days_Since_Install";
        public const string WeeksSinceInstall = "Weeks Since Install";

        // Purchase description
        public const string PackId = "Pack Id";
        public const string PackName = "Pack Name";
        /// <summary>
        /// Count keys start with # or Total #, and the wording varies from key to key.
        /// </summary>
        public const string NumOfStarsCollected = "# Stars Collected";
        public const string NumOfSoftCurrencyPackBought = "Total # SoftCurrency Packs Bought";
        public const string NumOfUnlockablesBought = "Total # Unlockables Bought";
        public const string NumOfPowerUpsBought = "Total # PowerUps Bought";
        public const string NumOfSessions = "# of Sessions";

        // Events description
        public const string ReachedCourse = "Reached Course";
        public const string CompletionDetail = "Completion Detail";
        public const string ReasonForFailure = "Reason for Failure";

        // Retention Event Description
        public const string SoftCurrencyRemaining = "Soft Currency Remaining";
        public const string SoftCurrencyEarned = "Soft Currency Earned";
        public const string SoftCurrencySpent = "Soft Currency Spent";
        /// <summary>
        /// The key text itself names its unit, seconds.
        /// </summary>
        public const string VisitDuration = "Visit Duration (sec)";
        public const string SourceOfEarning = "Source Of Earning";
        public const string SourceOfSpending = "Source Of Spending";
        public const string CurrencyEarned = "Currency Earned";
        public const string CurrencySpent = "Currency Spent";
        public const string CurrencyPackBought = "Currency Pack Bought";
        public const string UnlockablesBought = "Unlockables Bought";

        // Menu description
        public const string MenuName = "Menu's name";
        /// <summary>
        /// A generic key, distinct from MenuName, whose value contains an apostrophe.
        /// </summary>
        public const string Name = "Name";

        // Power ups description
        public const string TotalPowerUpsBought = "# PowerUps Individual Bought";
        public const string PowerUpType = "PowerUp Type";
        public const string ClubUsed = "Club Used";
        public const string BallUsed = "Ball Used";


        // Club/Ball Type description
        public const string ClubId = "Club ID";
        public const string BallId = "Ball ID";
        public const string ClubType = "Club Type";
        public const string BallType = "Ball Type";
        public const string NumOfClubAcquired = "# Clubs Acquired";
        public const string NumOfBallAcquired = "# Balls Acquired";
        public const string MaxClubLevel = "Max Club Level";
        public const string MaxBallLevel = "Max Ball Level";

        // Facebook description
        public const string Title = "Title";

        // Campaign
        public const string AchievementsEarned = "Total Achievements Earned";
        public const string LevelNumber = "Level Number";
        public const string CourseNumber = "Course Number";

        // Level description
        public const string TotalLevelFailed = "Total Level Failed";
        public const string TotalLevelPlayed = "Total Level Played";

        // Friend
        public const string TotalFriendlyInvitesSent = "Total Friendly Invites Sent";
        public const string TotalFriendlyInvitesAccepted = "Total Friendly Invites Accepted";
        public const string WindVelocity = "Wind Velocity";
        public const string TeeDistance = "Tee Distance";
        /// <summary>
        /// Uses an underscore and upper-case ID (Star_ID), unlike the spaced keys around it.
        /// </summary>
        public const string StarId = "Star_ID";
        public const string GamePlayedAgainstFriends = "Game Played Against Friends";

        // Daily
        public const string DailyPlayed = "Dailies Played";
        /// <summary>
        /// These two hold dotted prefixes shaped like event names, not spaced labels.
        /// </summary>
        public const string DailyStarted = "gameplay.daily_started.";
        public const string DailyCompleted = "gameplay.daily_complete.";

        public const string GameMode = "Game Mode";

        public const string NumOfGamePlayed = "# Game Played";

        /// <summary>
        /// These format strings produce key:value text. For example,
        /// string.Format(ValidateIAPValue, true) gives ValidateIAP:True, because a bool formats as
        /// True.
        /// </summary>
        public const string StashboardStatus = "Stashboard:{0}";
        public const string ValidateIAPValue = "ValidateIAP:{0}";
        /// <summary>
        /// The Succeeded, Failed and Skipped strings are fixed. ValidationFailedWithError wraps its
        /// argument in parentheses: an argument of 404 gives Validation:Failed (404).
        /// </summary>
        public const string ValidationSucceeded = "Validation:Succeeded";
        public const string ValidationFailed = "Validation:Failed";
        public const string ValidationFailedWithError = "Validation:Failed ({0})";
        public const string ValidationSkipped = "Validation:Skipped";
        /// <summary>
        /// Cancelled, failed and restore-failed purchases follow the same parenthesised {0}
        /// pattern.
        /// </summary>
        public const string PurchaseCancelled = "Purchase Cancelled ({0})";
        public const string PurchaseFailed = "Purchase Failed ({0})";
        public const string RestoreTransactionsFailed = "Restore Transactions Failed ({0})";
        /// <summary>
        /// These are the two fixed delivery outcomes, Delivery:True and Delivery:False.
        /// </summary>
        public const string Delivery = "Delivery:True";
        public const string NoDelivery = "Delivery:False";

        /// <summary>
        /// This value capitalises the service name, while ConnectedToFB is all lower case.
        /// </summary>
        public const string FriendsOnFB = "friends_on_Facebook";
        public const string ConnectedToFB = "connected_to_facebook";

        public const string Gender = "gender";
        public const string CustomizationItemId = "customization_item_ID";
        public const string CustomizationNumItemsBought = "total_#_of_custom_items";

        /// <summary>
        /// Unknown is a plain value rather than a key.
        /// </summary>
        public const string ConnectivityType = "connectivity_type";
        public const string Unknown = "Unknown";

        /// <summary>
        /// Login detail keys use spaces and mix capitalised and lower-case words (Facebook Step,
        /// Facebook duration).
        /// </summary>
        public const string LoginEndPoint = "End Point";
        public const string LoginDuration = "Login Duration";
        public const string LoginFacebookStep = "Facebook Step";
        public const string LoginFacebookDuration = "Facebook duration";

        /// <summary>
        /// Count and detail pairs whose names match the ranked aborted, ranked won-by-cancellation
        /// and versus aborted events in EventId.
        /// </summary>
        public const string RankedGameAbortedCount = "ranked_game_aborted_count";
        public const string RankedGameAbortedDetail = "ranked_game_aborted_detail";
        public const string RankedGameWonByCancellationCount = "ranked_game_won_by_cancellation_count";
        public const string RankedGameWonByCancellationDetail = "ranked_game_won_by_cancellation_detail";
        public const string VersusGameAbortedCount = "versus_game_aborted_count";
        public const string VersusGameAbortedDetail = "versus_game_aborted_detail";
    }

    /// <summary>
    /// Menu names are single words with no dots or spaces. Menus.IAP has the same value as
    /// EventId.IAP, so comparing the strings cannot tell the two apart.
    /// </summary>
    public class Menus
    {
        public const string Map = "Map";
        public const string ClubHouse = "ClubHouse";
        public const string Credits = "Credits";
        public const string Dailies = "Dailies";
        public const string Tally = "Tally";
        public const string LevelInfo = "LevelInfo";
        public const string MyGolfer = "MyGolfer";
        public const string Settings = "Settings";
        public const string Versus = "Versus";
        public const string Legal = "Legal";
        public const string Pause = "Pause";
        public const string IAP = "IAP";
        public const string GearUp = "GearUp";
        public const string PowerUpShop = "PowerUpShop";
        public const string FAQ = "FAQ";
        public const string Support = "Support";
        public const string Restore = "Restore";
        public const string SmartTips = "SmartTips";
        public const string Main = "Main";
    }

    /// <summary>
    /// Game-mode labels; one of them (Single Player) contains a space, unlike the Menus values.
    /// </summary>
    public class GameType
    {
        public const string SinglePlayer = "Single Player";
        public const string Daily = "Daily";
        public const string Ranked = "Ranked";
        public const string Friendly = "Friendly";
    }

    // Menu Event's group
    public class MenuEvent
    {
        /// <summary>
        /// The only menu-event name here. A config entry whose EventName equals first_birdie
        /// matches it in AnalyticsMenuEvent.ContainEvent.
        /// </summary>
        public const string FirstBirdie = "first_birdie";
    }
}
