using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    using static TestServer;

    /// <summary>
    /// The social jobs through the game's own managers, against the game server's stand-in
    /// started in-process on a free loopback port, with a new player's profile in a temp folder:
    /// the daily challenge, weekly leaderboards and leagues, bonus jobs, achievements.
    /// </summary>
    [Collection("Engine")]
    public class JobsSocialTests : IDisposable
    {
        private const string kPlayerId = "player-1";

        private readonly TestServer _server;
        private readonly TestDataFolder _data;

        public JobsSocialTests()
        {
            Engine.Reset();
            _data = new TestDataFolder();
            _server = new TestServer();
            WWWCache.Instance.InitServerURL();
            WWWCache.Instance.LoginUserId = kPlayerId;
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();

            // As the startup sequence does.
            WWWStashboard.SetServerStatus(ServerStatus.Unknown);
            WWWStashboard.DetectServerStatus();
            RunUntil(() => WWWStashboard.IsConnectedToServer);
        }

        public void Dispose()
        {
            _server.Dispose();
            Cheats.ServerTimeOverride = null;
            Engine.Reset();
            _data.Dispose();
        }

        private static Wallet Wallet
        {
            get { return UnityService<PersistentManager>.Instance.ProfileWallet; }
        }

        /// <summary>
        /// Fetches the week's dailies as the daily menu does and names their days as the week
        /// table does.
        /// </summary>
        private static DailyManager FetchDailies()
        {
            DailyManager manager = UnityService<DailyManager>.Instance;
            bool changed = false;
            manager.DailyDataChanged += (sender, args) => changed = true;
            manager.GetAllDailies(true);
            RunUntil(() => changed);
            for (int i = 0; i < manager.Dailies.Count; i++)
            {
                manager.Dailies[i].CurrentDay = (DailyWeekTable.Day)i;
            }
            return manager;
        }

        /// <summary>
        /// Each hole left of the current daily played one under par, then the tally that the game
        /// shows after it, as its scene holds it, over the hole's HUD; what the player does there,
        /// if given, before it closes.
        /// </summary>
        private static void PlayTheDailyToTheTally(DailyManager manager, Action<TallyMenu> atTheTally = null)
        {
            if (ManagerSingleton<HUDController>.Instance == null)
            {
                SceneObjects.Build<HUDController>(h =>
                {
                    h.FadeOutTexture.material = new Material();
                    foreach (GameObject feedback in new GameObject[] { h.AimFeedbackEarly, h.AimFeedbackLate, h.AimFeedbackMissed, h.AimFeedbackGood, h.AimFeedbackPerfect })
                    {
                        new GameObject("Label").AddComponent<UILabel>().transform.parent = feedback.transform;
                    }
                });
            }
            while (!manager.IsLastLevelPlayed())
            {
                ManagerSingleton<HUDController>.Instance.gameObject.SetActive(true);
                // The hole, a par four, as the daily menu loads it.
                LevelInfo level = new LevelInfo();
                level.LevelNumber = manager.GetNextLevelToPlay();
                level.Par = 4;
                UnityService<TransientDataManager>.Instance.CurrentLevelInfo = level;
                UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Daily;
                UnityService<ScoreManager>.Instance.ShotsForLevel = level.Par - 1;

                TallyMenu tally = SceneObjects.Build<TallyMenu>(t =>
                {
                    t.FullStars = Widgets<UISprite>(3);
                    t.Checkmarks = Widgets<UISprite>(3);
                    t.CoinIcons = Widgets<UISprite>(3);
                    t.CoinLabels = Widgets<UILabel>(3);
                    t.ObjectiveLabels = Widgets<UILabel>(3);
                    t.FbSharedButtons = new FacebookShareButton[] { SceneObjects.Build<FacebookShareButton>(), SceneObjects.Build<FacebookShareButton>() };
                });
                Engine.Run(1, 0.02f);
                atTheTally?.Invoke(tally);
                UnityEngine.Object.Destroy(tally.gameObject);
                Engine.Run(1, 0.02f);
            }
        }

        /// <summary>
        /// Widgets of a row that the scene gives a screen, each on an object of its own.
        /// </summary>
        private static T[] Widgets<T>(int count) where T : Component
        {
            T[] widgets = new T[count];
            for (int i = 0; i < count; i++)
            {
                widgets[i] = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return widgets;
        }

        [Fact]
        public void TodaysDailyFromTheServerIsPlayedToTheTallyWhichPaysItsRewardOnce()
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.UpdateFtueStageState(FtueProgress.FtueStage.CompleteDaily.ToString(), FtueProgress.FtueStageState.Completed);
            DailyManager manager = FetchDailies();
            Assert.Equal(7, manager.Dailies.Count);
            WWWPlayer.Daily today = manager.TodayDaily;
            Assert.NotNull(today);

            manager.CurrentDaily = today;
            Assert.Equal(today.Data.HoleToPlayIndex[0], manager.GetNextLevelToPlay());
            int before = Wallet.GetValue(WalletName.SoftCurrency);
            PlayTheDailyToTheTally(manager);

            Assert.True(manager.IsCurrentDailyCompleted());
            int paid = before + (int)today.GetSumOfAllRewards();
            Assert.Equal(paid, Wallet.GetValue(WalletName.SoftCurrency));

            // Tried again for the same score: its rewards are paid already.
            today.RetryDaily();
            PlayTheDailyToTheTally(manager);
            Assert.Equal(paid, Wallet.GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void ContinueAtTheTallyOfADailyHoleWhileTheServerIsNotReachableCanBeTappedAgain()
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.UpdateFtueStageState(FtueProgress.FtueStage.CompleteDaily.ToString(), FtueProgress.FtueStageState.Completed);
            DailyManager manager = FetchDailies();
            manager.CurrentDaily = manager.TodayDaily;
            bool tapped = false;
            PlayTheDailyToTheTally(manager, tally =>
            {
                if (tapped || manager.IsLastLevelPlayed())
                {
                    return;
                }
                tapped = true;
                // The build woke the versus result panel, which the scene keeps hidden under the
                // tally in a daily: it leaves, and with it its listener of the popup sequence.
                UnityEngine.Object.Destroy(tally.EndOfHoleResult.gameObject);
                Engine.Run(1, 0.02f);
                tally.InputSelected = (sender, args) => true;
                tally.SetInputEnabled(true);

                // At the first hole's tally the server is down: each tap of Continue shows the
                // offline popup, which the player answers.
                WWWStashboard.SetServerStatus(ServerStatus.NotReachable);
                for (int tap = 0; tap < 2; tap++)
                {
                    tally.SendMessage("OnContinueSelected");
                    Engine.Run(5, 0.1f);
                    Transform popup = MessagePopup.Instance.transform.Find("GenericPopup");
                    Assert.True(MessagePopup.Instance.IsShowing());
                    Assert.Equal(Localization.instance.Get("id_versus_no_internet_connection"), popup.Find("MessageLabel").GetComponent<UILabel>().text);
                    popup.Find("Button Middle").gameObject.SendMessage("OnClick");
                    Engine.Run(5, 0.1f);
                }
            });

            Assert.True(tapped);
        }

        [Fact]
        public void WeeklyScoreAppearsInTheLeagueBoardAndTheEndOfWeekRewardPaysItsRank()
        {
            // First launch: the week and the player's league are set and the dailies fetched.
            new EndOfWeekPopupSequence().VerifyWeeklyPopup();
            PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
            Assert.Equal((int)LeagueType.Wood, stats.CurrentLeague);
            DailyManager manager = FetchDailies();
            WWWPlayer.Daily today = manager.TodayDaily;
            manager.CurrentDaily = today;
            while (!manager.IsLastLevelPlayed())
            {
                today.SetCurrentHoleInfoHasCompleted(0, 50, 4);
            }

            // As the tally does at the end of the daily.
            manager.PostToLeaderboard(today.BestPlayerScore, today.BestPlayerPoint, today.Leaderboard.Id);
            LeaderboardWidgetDaily board = new GameObject("board").AddComponent<LeaderboardWidgetDaily>();
            board.DontDisplayItems = true;
            board.SetupDailyLeaderboard(board.gameObject, LeaderboardCollection.PUBLIC, today.CurrentDay, LeaderboardConvertor.GenerateCurrentDailyLeaderboardId(today.CurrentDay, true), true, true);
            RequestResult fetched = RequestResult.Unknown;
            board.LeaderboardFetchCompleted += result => fetched = result;
            board.RetrieveLeaderboardFromServer();
            RunUntil(() => fetched != RequestResult.Unknown);

            Assert.Equal(RequestResult.Succeeded, fetched);
            Assert.Equal(kPlayerId, board.MySlot.id);
            Assert.Equal(1, board.MySlot.rank);
            Assert.Equal(today.BestPlayerScore, board.MySlot.value1);
            Assert.Equal(today.BestPlayerPoint, board.MySlot.value2);

            // The week's reward left for the next visit (as when the end of week could not fetch
            // its board) is paid by the rank in the league board.
            WeeklyLeagueReward reward = new WeeklyLeagueReward { LastWeekDate = stats.LastWeekDate, WeekNumber = stats.WeekNumber, CurrentLeague = stats.CurrentLeague, HasDailyReward = true, LastDailyDay = today.CurrentDay };
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingWeeklyReward(reward);
            int before = Wallet.GetValue(WalletName.SoftCurrency);
            new EndOfWeekPopupSequence().VerifyWeeklyPopup();
            RunUntil(() => !reward.HasDailyReward);

            int leagueReward = ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance.GetCurrentLeagueWithType(LeagueType.Wood).DailyFirstPositionReward;
            Assert.Equal(before + leagueReward, Wallet.GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void EndOfWeekRewardAfterTheYearEndCarriesTheEndedWeeksDate()
        {
            using (BootedGame game = new BootedGame())
            {
                // A returning player's start, which ends in the main menu's context.
                game.Boot();
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasSeenGenderSelectionMenu();
                Engine.Run(5, 1f / 30f);
                Assert.Equal(GameFlowContextGroup.ContextID.Main, game.Boot());

                // The week ended in the last days of a year, with a versus match played; today is
                // the first day of the next year, past the week's last daily.
                PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
                DailyManager manager = FetchDailies();
                DateTime today = new DateTime(manager.LastDaily.EndTime.Year + 1, 1, 1, 12, 0, 0, DateTimeKind.Utc);
                DateTime weekEnded = today.AddDays(-7);
                stats.LastWeekDate = weekEnded;
                stats.isLastWeekDateValid = true;
                stats.CurrentWeeklyVersusGamesPlayed = 1;
                Cheats.ServerTimeOverride = today;

                new EndOfWeekPopupSequence().VerifyWeeklyPopup();
                RunUntil(() => UnityEngine.Object.FindObjectOfType<WeeklyPopup>()?.WeeklyReward != null);

                // The versus reward's popup looks up the ended week's board.
                Assert.Equal(weekEnded, UnityEngine.Object.FindObjectOfType<WeeklyPopup>().WeeklyReward.LastWeekDate);
            }
        }

        [Fact]
        public void BonusJobsOfLaterDaysAreHandedOutByTheHubCompletedByPlayAndPayTheirRewardsOnce()
        {
            // The tutorial and its jobs are done, the last job, the eagle one, was given two days
            // ago and is still held: a job for each day, two, comes from the config's other daily
            // jobs, whichever the draw gives.
            UnityService<PersistentManager>.Instance.ProfileFtue.UpdateFtueStageState(FtueProgress.FtueStage.CompleteDaily.ToString(), FtueProgress.FtueStageState.Completed);
            PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
            stats.CurrentFTUEJobIndex = (int)BonusJobsManager.FTUEJobType.COUNT;
            stats.LastGivenJobDateTime = WWWCache.Instance.GetServerTime().Date.AddDays(-2);
            BonusJobsManager jobs = UnityService<BonusJobsManager>.Instance;
            Engine.Run(1, 0.02f);
            jobs.AddNewBonusJob(jobs.BonusJobsInfo.Find(job => job.FTUEOrder == 0 && job.EagleCount > 0), stats.LastGivenJobDateTime);

            // The hub slides in (as its context ends the slide): the jobs are handed out and the
            // Jobs button flashes; a second visit the same day hands out nothing more.
            MainMenu hub = SceneObjects.Build<MainMenu>(m => m.BonusJobFlashingFX.SetActive(false));
            hub.SendMessage("OnAnimTweenInFinished");
            Assert.True(hub.BonusJobFlashingFX.activeSelf);
            hub.SendMessage("OnAnimTweenInFinished");
            List<int> given = jobs.GetSaveBonusJobInfo().ConvertAll(job => job.Id);
            Assert.Equal(BonusJobsManager.MaxJobAtTheSameTime, given.Count);

            // The next session: the jobs held are read back from the saved profile.
            Engine.Run(1, 0.02f);
            Engine.Reset();
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
            jobs = UnityService<BonusJobsManager>.Instance;
            Engine.Run(1, 0.02f);
            List<BonusJobInfo> held = jobs.GetSaveBonusJobInfo();
            Assert.Equal(given, held.ConvertAll(job => job.Id));
            Assert.All(held, job => Assert.Equal(0, job.FTUEOrder));

            // Holes of the career, each an eagle, complete every career job held (each counts at
            // most three results): each pays once.
            List<BonusJobInfo> career = held.FindAll(job => job.GameMode == JobGameMode.SinglePlayer);
            Assert.NotEmpty(career);
            UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
            LevelInfo level = new LevelInfo();
            level.Par = 4;
            UnityService<TransientDataManager>.Instance.CurrentLevelInfo = level;
            int before = Wallet.GetValue(WalletName.SoftCurrency);
            for (int hole = 0; hole < 4; hole++)
            {
                PlayEagleToTheTally(jobs);
            }

            Assert.Equal(before + career.Sum(job => job.Reward), Wallet.GetValue(WalletName.SoftCurrency));
            Assert.Equal(held.Count - career.Count, jobs.GetSaveBonusJobInfo().Count);
        }

        /// <summary>
        /// A hole played in two on a par four, then the tally's bonus-job check and its popups,
        /// each closed with its continue button.
        /// </summary>
        private static void PlayEagleToTheTally(BonusJobsManager jobs)
        {
            ScoreManager score = UnityService<ScoreManager>.Instance;
            score.NewCourse(new int[] { 4 });
            score.ShotsForLevel = 2;
            jobs.CheckEndOfGameResult();
            bool done = false;
            Action onDone = () => done = true;
            jobs.OnPopupSequenceCompleted += onDone;
            jobs.CheckForBonusJobsPopupGameResult();
            RunUntil(() =>
            {
                if (MessagePopup.IsActivated)
                {
                    MessagePopup.Instance.OnBonusJobContinueButtonClick();
                }
                return done;
            });
            jobs.OnPopupSequenceCompleted -= onDone;
        }

        [Fact]
        public void CompletedDailyUnlocksItsAchievementPaysItOnceAndKeepsItForGooglePlayUntilLogin()
        {
            GamePlatformServicesManager.Instance.SendAchievementsOnNextLogin = false;
            // As ContextSystemObject.Awake does.
            UnityService<AchievementEventManager>.Instantiate();
            AchievementHandler achievements = UnityService<AchievementHandler>.Instance;
            string daily1 = AchievementIdentifier.Daily1.ToString();
            RunUntil(() => achievements.GetAchievementByIdentifier(daily1) != null);
            AchievementHandler.LocalAchievementRecord record = achievements.GetAchievementByIdentifier(daily1);

            UnityService<PersistentManager>.Instance.ProfileFtue.UpdateFtueStageState(FtueProgress.FtueStage.CompleteDaily.ToString(), FtueProgress.FtueStageState.Completed);
            DailyManager manager = FetchDailies();
            WWWPlayer.Daily today = manager.TodayDaily;
            manager.CurrentDaily = today;
            int before = Wallet.GetValue(WalletName.SoftCurrency);
            PlayTheDailyToTheTally(manager);
            // The daily also counts toward the achievement of seven.
            Assert.Equal(1, achievements.GetAchievementByIdentifier(AchievementIdentifier.Daily7.ToString()).CurrentSteps);
            today.RetryDaily();
            PlayTheDailyToTheTally(manager);

            Assert.True(achievements.IsAchievementComplete(daily1));
            Assert.Equal(before + (int)today.GetSumOfAllRewards() + record.RewardAmount, Wallet.GetValue(WalletName.SoftCurrency));
            Assert.Equal(1, UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetAchievementEarned());

            // Sent after a second without changes: nobody is signed in, so it waits for the login.
            Engine.Run(60, 0.02f);
            Assert.False(GamePlatformServicesManager.Instance.IsLogged);
            Assert.True(GamePlatformServicesManager.Instance.SendAchievementsOnNextLogin);
        }

        [Fact]
        public void CachedDailiesAreKeptAndReportedOfflineWhenTheServerDoesNotAnswer()
        {
            DailyManager manager = FetchDailies();
            _server.Stop();

            bool offline = false;
            manager.DailyDataChanged += (sender, args) => offline = args.Offline;
            manager.GetAllDailies(true);
            RunUntil(() => offline);

            Assert.Equal(7, manager.Dailies.Count);
            Assert.False(WWWStashboard.LastPingSuccessFlag);
        }

        [Fact]
        public void LowerScoreRanksAboveMorePointsAndBothComeBackFromTheBoardValue()
        {
            int twoUnder = LeaderboardConvertor.ConvertFromScoreNPoints(-2, 10);
            Assert.True(twoUnder > LeaderboardConvertor.ConvertFromScoreNPoints(-1, 999999));
            Assert.True(twoUnder < LeaderboardConvertor.ConvertFromScoreNPoints(-2, 11));

            int? score;
            int? points;
            LeaderboardConvertor.ConvertToScoreNPoints(twoUnder, out score, out points);
            Assert.Equal(-2, score);
            Assert.Equal(10, points);
        }

        [Fact]
        public void NoBonusJobIsGivenWhileTheServerIsNotReachable()
        {
            UnityService<PersistentManager>.Instance.ProfileFtue.UpdateFtueStageState(FtueProgress.FtueStage.CompleteDaily.ToString(), FtueProgress.FtueStageState.Completed);
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentFTUEJobIndex = (int)BonusJobsManager.FTUEJobType.COUNT;
            BonusJobsManager jobs = UnityService<BonusJobsManager>.Instance;
            Engine.Run(1, 0.02f);
            WWWStashboard.SetServerStatus(ServerStatus.NotReachable);

            MainMenu hub = SceneObjects.Build<MainMenu>(m => m.BonusJobFlashingFX.SetActive(false));
            hub.SendMessage("OnAnimTweenInFinished");

            Assert.False(hub.BonusJobFlashingFX.activeSelf);
            Assert.Empty(jobs.GetSaveBonusJobInfo());
        }

        [Fact]
        public void AchievementProgressIsKeptForTheNextSessionWhereItsCompletionPaysOnce()
        {
            string drive = AchievementIdentifier.Drive10000.ToString();
            UnityService<AchievementEventManager>.Instantiate();
            RunUntil(() => UnityService<AchievementHandler>.Instance.GetAchievementByIdentifier(drive) != null);
            UnityService<AchievementHandler>.Instance.IncrementAchievement(drive, 4000);

            // The next session.
            Engine.Reset();
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
            UnityService<AchievementEventManager>.Instantiate();
            AchievementHandler achievements = UnityService<AchievementHandler>.Instance;
            RunUntil(() => achievements.GetAchievementByIdentifier(drive) != null);
            AchievementHandler.LocalAchievementRecord record = achievements.GetAchievementByIdentifier(drive);
            Assert.Equal(4000, record.CurrentSteps);
            int before = Wallet.GetValue(WalletName.SoftCurrency);
            achievements.IncrementAchievement(drive, 5999);
            Assert.Equal(before, Wallet.GetValue(WalletName.SoftCurrency));
            achievements.IncrementAchievement(drive, 1);
            achievements.IncrementAchievement(drive, 1);

            Assert.True(achievements.IsAchievementComplete(drive));
            Assert.Equal(before + record.RewardAmount, Wallet.GetValue(WalletName.SoftCurrency));
        }
    }
}

