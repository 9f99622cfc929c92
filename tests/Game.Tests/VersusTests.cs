/*
 * Drives 1-vs-1 turn-based matches end to end, plus a few checks of replay packing and menu
 * labels. Each match test picks a player by setting WWWCache.Instance.LoginUserId, calls
 * TurnBasedMatchManager or a versus menu, and then pumps the engine with RunUntil until the server
 * round trip has landed. State is shared through the UnityService singletons and the single
 * profile. The tests also read and change _server.State.Matches directly, to check what the server
 * recorded or to age a match. The constructor must run before each test, and Dispose must run
 * after it.
 */
using System;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    using static TestServer;

    /// <summary>
    /// Two players' 1-vs-1 matches through TurnBasedMatchManager against the game server's
    /// stand-in, started in-process on a free loopback port; one process plays both players by
    /// switching the logged-in user.
    /// </summary>
    [Collection("Engine")]
    public class VersusTests : IDisposable
    {
        /// <summary>
        /// Player ids as the server knows them; every match test uses exactly these two.
        /// </summary>
        private const string kPlayerA = "player-a";
        private const string kPlayerB = "player-b";

        /// <summary>
        /// The game type of src/Resources/VersusGameDataSettings.json with an entry fee of 100.
        /// </summary>
        private const int kGameTypeId = 0;

        /// <summary>
        /// Tests read this server's State to check match and participant statuses, and one test
        /// moves a match's timestamps back through it.
        /// </summary>
        private readonly TestServer _server;
        private readonly TestDataFolder _data;

        public VersusTests()
        {
            // The engine is reset first and the server started before InitServerURL. The profile
            // is loaded only once the data folder exists, so each step sees this test's setup.
            Engine.Reset();
            _server = new TestServer();
            WWWCache.Instance.InitServerURL();
            // The one profile of this device, whoever is logged in.
            _data = new TestDataFolder();
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
        }

        public void Dispose()
        {
            // Stops the server before resetting the engine; the data folder is deleted last, after
            // nothing refers to the profile.
            _server.Dispose();
            Engine.Reset();
            _data.Dispose();
        }

        private static TurnBasedMatchManager Manager
        {
            // Looked up on every use rather than kept in a field, so it always follows whatever
            // instance UnityService holds after Engine.Reset.
            get { return UnityService<TurnBasedMatchManager>.Instance; }
        }

        /// <summary>
        /// Logs the player in and lists the player's matches, waiting for the data of each, as the
        /// versus menu does on opening.
        /// </summary>
        private static void ListMatchesAs(string playerId)
        {
            WWWCache.Instance.LoginUserId = playerId;
            bool listed = false;
            // Subscribed before GetAllMatches so a fast reply cannot be missed. It is removed
            // afterwards so later listings in the same test do not stack handlers on a stale flag.
            TurnBasedMatchManager.MatchInfoRequestFinishedHandler onListed = () => listed = true;
            Manager.MatchInfoRequestFinished += onListed;
            Manager.GetAllMatches();
            // Waits for both the list event and each listed match's data. With no matches,
            // TrueForAll is true, so only the event is awaited.
            RunUntil(() => listed && Manager.TurnBasedMatches.TrueForAll(m => Manager.HasMatchData(m.Id)));
            Manager.MatchInfoRequestFinished -= onListed;
        }

        /// <summary>
        /// A chosen-opponent betting match on level 1 of game type kGameTypeId.
        /// </summary>
        private static WWWPlayer.TurnBasedMatchCreationData FriendlyBet()
        {
            WWWPlayer.TurnBasedMatchCreationData data = new WWWPlayer.TurnBasedMatchCreationData();
            data.GameTypeId = kGameTypeId;
            data.IsRandomOpponent = false;
            data.IsBetting = true;
            data.LevelsToPlay.Add(1);
            return data;
        }

        /// <summary>
        /// Expects player A to start with no matches. The wait is for a count of exactly 1, and the
        /// id returned is that of index 0.
        /// </summary>
        private static string ChallengeBAsA()
        {
            WWWCache.Instance.LoginUserId = kPlayerA;
            Manager.IssueChallenge(kPlayerB, FriendlyBet());
            RunUntil(() => Manager.TurnBasedMatches.Count == 1);
            return Manager.TurnBasedMatches[0].Id;
        }

        /// <summary>
        /// Plays level 1 with the given strokes.
        /// </summary>
        private static void PlayTurn(string matchId, int strokes)
        {
            Manager.AddAndSendTurnData(matchId, 1, strokes, 100, null, true, new LevelReplay());
            // Waits until the profile holds no pending request for this match, that is, until the
            // turn has left the queue.
            RunUntil(() => UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest(matchId) == null);
        }

        [Fact]
        public void ChallengedPlayerJoinsBothPlayAndTheMatchFinishesWithItsWinner()
        {
            // B then plays 3 strokes and A plays 5, so B should win.
            string matchId = ChallengeBAsA();

            ListMatchesAs(kPlayerB);
            // Before joining, B sees the challenge only as an invitation.
            Assert.Equal(TurnBasedMatchManager.MatchState.IAmInvited, Manager.GetMatchState(matchId));
            Manager.JoinMatch(matchId);
            RunUntil(() => Manager.GetMatchState(matchId) == TurnBasedMatchManager.MatchState.MyTurn);
            PlayTurn(matchId, 3);
            Assert.Equal(TurnBasedMatchManager.MatchState.NotMyTurn, Manager.GetMatchState(matchId));

            // Switching back to A and listing again is what refreshes A's view with B's turn.
            ListMatchesAs(kPlayerA);
            Assert.Equal(TurnBasedMatchManager.MatchState.MyTurn, Manager.GetMatchState(matchId));
            PlayTurn(matchId, 5);
            Assert.Equal(TurnBasedMatchManager.MatchState.GameComplete, Manager.GetMatchState(matchId));
            // A is logged in, and 5 strokes against B's 3 make A the loser.
            Assert.Equal(TurnBasedMatchManager.TurnBasedMatchWinning.Losing, Manager.GetWinningOrLosing(matchId));
            // The summary the server keeps with the turn names the winner.
            Assert.Equal(kPlayerB, Manager.GetMatch(matchId).Summary.WinningPlayerId);
            Assert.Equal(kPlayerA, Manager.GetMatch(matchId).Summary.LosingPlayerId);
            // Finishing removes the match from A's list only. B must still list and finish it for
            // both server participants to reach "Done".
            Manager.FinishMatch(matchId);
            RunUntil(() => Manager.GetMatch(matchId) == null);

            ListMatchesAs(kPlayerB);
            Assert.Equal(TurnBasedMatchManager.TurnBasedMatchWinning.Winning, Manager.GetWinningOrLosing(matchId));
            Manager.FinishMatch(matchId);
            RunUntil(() => Manager.GetMatch(matchId) == null);

            ServerMatch onServer = _server.State.Matches[matchId];
            Assert.All(onServer.Participants, p => Assert.Equal("Done", p.Status));
        }

        [Fact]
        public void DeclinedChallengeIsCancelledWithTheEntryFeeRefunded()
        {
            string matchId = ChallengeBAsA();
            ListMatchesAs(kPlayerB);
            // The decline is sent as B; A learns of it only on A's next listing.
            Manager.DeclineMatch(matchId);
            RunUntil(() => Manager.GetMatch(matchId) == null);

            ListMatchesAs(kPlayerA);
            Assert.Equal(TurnBasedMatchManager.MatchState.OpponentDeclined, Manager.GetMatchState(matchId));
            Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
            // Read just before CancelMatch, so the later difference measures only the refund.
            int before = wallet.GetValue(WalletName.SoftCurrency);
            Manager.CancelMatch(matchId);
            RunUntil(() => Manager.GetMatch(matchId) == null);

            // The entry fee of 100 comes back in full.
            Assert.Equal(before + 100, wallet.GetValue(WalletName.SoftCurrency));
            Assert.Equal("Canceled", _server.State.Matches[matchId].Status);
        }

        [Fact]
        public void RankedMatchNobodyJoinedInTimeIsCancelledWithTheEntryFeeRefunded()
        {
            // Creates a ranked match by queuing a create request, instead of IssueChallenge.
            // IsRandomOpponent is left at its default, and A's first turn (level 1, 4 strokes) is
            // sent with the creation.
            WWWCache.Instance.LoginUserId = kPlayerA;
            WWWPlayer.TurnBasedMatchCreationData data = new WWWPlayer.TurnBasedMatchCreationData();
            data.GameTypeId = kGameTypeId;
            data.LevelsToPlay.Add(1);
            WWWPlayer.TurnBasedMatchFullGameData firstTurn = new WWWPlayer.TurnBasedMatchFullGameData();
            firstTurn.AddTurnResult(kPlayerA, 1, 4, 100);
            PendingNetworkRequests pending = UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests;
            pending.AddPendingCreateRankedRequest(kPlayerA, data, firstTurn);
            pending.SendCreateRankedRequest();
            // An empty queue means the create request has been sent and answered.
            RunUntil(() => pending.Requests.Count == 0);
            string matchId = Manager.TurnBasedMatches[0].Id;

            // A day and more without an opponent.
            ServerMatch onServer = _server.State.Matches[matchId];
            // Both timestamps are moved back 25 hours, past a day, so the match counts as unjoined
            // for too long.
            onServer.Timestamp = onServer.Timestamp.AddHours(-25);
            onServer.DataTimestamp = onServer.DataTimestamp.AddHours(-25);
            ListMatchesAs(kPlayerA);
            // The first listing after ageing reports the match as expired.
            Assert.Equal(TurnBasedMatchManager.MatchState.WaitingForJoinExpired, Manager.GetMatchState(matchId));

            Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
            // Read after the expired state is seen and before the second listing.
            int before = wallet.GetValue(WalletName.SoftCurrency);
            ListMatchesAs(kPlayerA);
            // Waits for both the match leaving the list and the balance moving, so the refund is
            // checked only after it has landed.
            RunUntil(() => Manager.GetMatch(matchId) == null && wallet.GetValue(WalletName.SoftCurrency) != before);

            Assert.Equal(before + 100, wallet.GetValue(WalletName.SoftCurrency));
            Assert.Equal("Canceled", onServer.Status);
        }

        /// <summary>
        /// The versus menu as its scene holds it: the camera's sub-menu positions and the sub-menus,
        /// hidden until the menu shows one.
        /// </summary>
        private static VersusBettingMenu NewBettingMenu()
        {
            // Kept inactive while the references are wired. Unity delays Awake and OnEnable of
            // components added to an inactive object until SetActive(true) at the end, so the menu
            // starts with every field set.
            GameObject go = new GameObject("VersusBettingMenu");
            go.SetActive(false);
            VersusBettingMenu menu = go.AddComponent<VersusBettingMenu>();
            menu.CameraTransition = go.AddComponent<CameraTransition>();
            menu.CameraTransition.CameraTransform = new GameObject("Camera").transform;
            // Seven positions, indices 0 to 6; the challenge test expects index 2.
            menu.CameraTransition.CameraPositions = new Transform[7];
            for (int i = 0; i < 7; i++)
            {
                menu.CameraTransition.CameraPositions[i] = new GameObject("Position" + i).transform;
            }
            menu.LoadingMenu = new GameObject("Loading");
            menu.VersusNewGameMenu = SubMenu<VersusNewGameMenu>();
            menu.VersusSingleGameMenu = SubMenu<VersusSingleGameMenu>();
            menu.VersusGameListMenu = SubMenu<VersusGameListMenu>();
            menu.VersusFriendListMenu = SubMenu<VersusFriendListMenu>();
            menu.VersusGameDetailsMenu = SubMenu<VersusGameDetailsMenu>();
            menu.VersusWeeklyLeaderboardMenu = SubMenu<VersusWeeklyLeaderboardMenu>();
            go.SetActive(true);
            return menu;
        }

        private static T SubMenu<T>() where T : Component
        {
            // Inactive, so each sub-menu stays hidden until the betting menu activates it.
            GameObject go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void BettingChallengeFromTheVersusMenuWithdrawsTheEntryFee()
        {
            WWWCache.Instance.LoginUserId = kPlayerA;
            Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
            // A known balance of 500 makes the fee visible: 500 − 100 = 400 once the match exists.
            wallet.Deposit(WalletName.SoftCurrency, 500, "Test");
            // A new session: the game has not checked its server yet; the menu opens and the game
            // checks it.
            WWWStashboard.SetServerStatus(ServerStatus.Unknown);
            VersusBettingMenu menu = NewBettingMenu();
            RunUntil(() => WWWStashboard.IsConnectedToServer);

            menu.IsBetting = true;
            menu.RequestFriendlyMatch(kPlayerB);
            // The challenge opens the active games' sub-screen.
            Assert.True(menu.VersusGameListMenu.gameObject.activeSelf);
            // The camera moves to position index 2 along with the games list.
            Assert.Equal(2, menu.CameraTransition.CurrentCameraPosition);
            RunUntil(() => Manager.TurnBasedMatches.Count == 1);

            Assert.Equal(400, wallet.GetValue(WalletName.SoftCurrency));
            // IsBetting together with a named opponent yields a friendly betting game.
            Assert.True(Manager.TurnBasedMatches[0].IsFriendlyBettingGame);

            // The player leaves the menu, which takes down its popup.
            UnityEngine.Object.Destroy(menu.gameObject);
            // Unity destroys objects only at the end of the frame, so one engine step is run for
            // the destroy to take effect.
            Engine.Run(1, 0.02f);
        }

        /// <summary>
        /// A friendly match of A's on the one hole that B has joined and played first, sending the
        /// replay of that hole: A's turn is to replay it.
        /// </summary>
        private static string MatchWithBsReplayOn(int levelNum)
        {
            WWWCache.Instance.LoginUserId = kPlayerA;
            // The count is captured so the new match can be found at index count; that assumes new
            // matches are appended.
            int count = Manager.TurnBasedMatches.Count;
            WWWPlayer.TurnBasedMatchCreationData data = FriendlyBet();
            // Replaces FriendlyBet's level 1 with the requested level.
            data.LevelsToPlay[0] = levelNum;
            Manager.IssueChallenge(kPlayerB, data);
            RunUntil(() => Manager.TurnBasedMatches.Count == count + 1);
            string matchId = Manager.TurnBasedMatches[count].Id;

            ListMatchesAs(kPlayerB);
            Manager.JoinMatch(matchId);
            RunUntil(() => Manager.GetMatchState(matchId) == TurnBasedMatchManager.MatchState.MyTurn);
            // B plays levelNum in 3 strokes and sends a replay tagged with the same level. The
            // helper returns with B still logged in.
            Manager.AddAndSendTurnData(matchId, levelNum, 3, 100, null, true, new LevelReplay { LevelNum = levelNum });
            RunUntil(() => UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.GetPendingNetworkRequest(matchId) == null);
            return matchId;
        }

        /// <summary>
        /// The versus main menu as its scene holds it, its Facebook button with its component.
        /// </summary>
        private static VersusMainMenu NewMainMenu()
        {
            return SceneObjects.Build<VersusMainMenu>(m => m.FacebookButton.AddComponent<FacebookLoginButton>());
        }

        [Fact]
        public void PlayOnAMatchOtherThanTheCurrentOneStartsTheSelectedMatchsHole()
        {
            // Two matches on levels 20 and 1. Only level 1 is built in, so only the level-20 match
            // would need a download.
            string onCourse2 = MatchWithBsReplayOn(20);
            string onCourse1 = MatchWithBsReplayOn(1);
            ListMatchesAs(kPlayerA);
            // The match on the course to download was selected earlier.
            Manager.SelectMatch(onCourse2);
            VersusMainMenu menu = NewMainMenu();

            menu.OnSlotSelected(onCourse1);
            menu.OnPlayGameSelected();

            // The hole of the match picked, built in, starts without a download.
            Assert.Equal(onCourse1, Manager.CurrentTurnBasedMatch.Id);
            Assert.Equal(1, UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
            // The match B has already played is opened in Replay mode on B's level.
            Assert.Equal(TransientDataManager.GameMode.Replay, UnityService<TransientDataManager>.Instance.CurrentGameMode);
        }

        [Fact]
        public void PlayTakesInputAgainAfterTheHolesDownloadFails()
        {
            // Points bundle downloads at a free loopback port where nothing listens, so every hole
            // download fails.
            Environment.SetEnvironmentVariable(BundleConfig.kBundleUrlSetting, "http://127.0.0.1:" + FreePort() + "/");
            try
            {
                string onCourse2 = MatchWithBsReplayOn(20);
                ListMatchesAs(kPlayerA);
                VersusMainMenu menu = NewMainMenu();
                DownloadResult result = DownloadResult.Unknown;
                // Records the outcome of each download.
                UnityService<LevelDownloader>.Instance.OnDownloadCompleted += r => result = r;
                Action endOfDownload = () => RunUntil(() =>
                {
                    // Closes any error popup on each poll. If it stays open, the menu is not
                    // tested for taking input again.
                    if (MessagePopup.IsActivated)
                    {
                        // The player closes the error.
                        MessagePopup.Instance.OnMiddleButtonClick();
                    }
                    return result != DownloadResult.Unknown;
                });

                menu.OnSlotSelected(onCourse2);
                menu.OnPlayGameSelected();
                endOfDownload();
                Assert.Equal(DownloadResult.Failed, result);

                // A second tap downloads the hole again.
                result = DownloadResult.Unknown;
                menu.OnPlayGameSelected();
                endOfDownload();
                Assert.Equal(DownloadResult.Failed, result);
            }
            finally
            {
                // Cleared even on failure so later tests use the default bundle location.
                Environment.SetEnvironmentVariable(BundleConfig.kBundleUrlSetting, null);
            }
        }

        [Fact]
        public void ReplaySurvivesTheDeflateAndBase64RoundTrip()
        {
            LevelReplay replay = new LevelReplay();
            replay.LevelNum = 7;
            replay.WindForce = 2.5f;
            replay.WindDirection = new WWWSerializable.Vector3(new Vector3(1f, 0f, -1f));
            ShotReplay shot = new ShotReplay();
            for (int i = 0; i < 3; i++)
            {
                shot.BallTrajectory.Add(new ShotReplay.BallFrameData { FrameNum = i, Position = new WWWSerializable.Vector3(new Vector3(i, 2f * i, 0.5f)) });
            }
            replay.ShotReplays.Add(shot);

            // Packs and unpacks the replay. The assertions compare exact floats, for example frame
            // 2 at (2, 4, 0.5) from i = 2.
            string packed = ReplayDataUtils.GetDeflatedBase64(replay);
            LevelReplay unpacked = ReplayDataUtils.GetReplayFromDeflatedBase64(packed);

            Assert.Equal(7, unpacked.LevelNum);
            Assert.Equal(2.5f, unpacked.WindForce);
            Assert.Equal(new Vector3(1f, 0f, -1f), unpacked.WindDirection.ToUEVector3());
            Assert.Equal(3, unpacked.ShotReplays[0].BallTrajectory.Count);
            Assert.Equal(new Vector3(2f, 4f, 0.5f), unpacked.ShotReplays[0].BallTrajectory[2].Position.ToUEVector3());
        }

        [Fact]
        public void CrunchKeepsEveryFourthFrameAndTheLast()
        {
            LevelReplay replay = new LevelReplay();
            ShotReplay shot = new ShotReplay();
            for (int i = 0; i < 10; i++)
            {
                shot.BallTrajectory.Add(new ShotReplay.BallFrameData { FrameNum = i, Position = new WWWSerializable.Vector3(new Vector3(i, 0f, 0f)) });
            }
            replay.ShotReplays.Add(shot);

            // Frames 0 to 9. Taking every fourth gives 0, 4 and 8, and the last frame, 9, is added
            // because 8 is not the end.
            LevelReplay crunched = ReplayDataUtils.CrunchData(replay, ReplayDataUtils.CrunchAlgorithm.ThreeQuarters);

            Assert.Equal(new[] { 0, 4, 8, 9 }, crunched.ShotReplays[0].BallTrajectory.ConvertAll(f => f.FrameNum).ToArray());
            // The source replay keeps all 10 frames, so crunching leaves its input unchanged.
            Assert.Equal(10, replay.ShotReplays[0].BallTrajectory.Count);
        }

        /// <summary>
        /// The round parameters menu as its scene holds it: a label for each parameter, the lock
        /// icon, the invite button and the course picture.
        /// </summary>
        private static VersusRoundParametersMenu NewRoundParametersMenu()
        {
            GameObject go = new GameObject("VersusRoundParametersMenu");
            go.SetActive(false);
            VersusRoundParametersMenu menu = go.AddComponent<VersusRoundParametersMenu>();
            // Gives every public UILabel field of the menu its own label, so the test need not
            // list them.
            foreach (System.Reflection.FieldInfo field in typeof(VersusRoundParametersMenu).GetFields())
            {
                if (field.FieldType == typeof(UILabel))
                {
                    field.SetValue(menu, new GameObject(field.Name).AddComponent<UILabel>());
                }
            }
            menu.CourseLockedIcon = new GameObject("CourseLockedIcon").AddComponent<UISprite>();
            menu.InviteButtonGO = new GameObject("InviteButton");
            menu.CoursePicture = new GameObject("CoursePicture").AddComponent<CourseTextureBufferSwitcher>();
            // The picture's UITexture gets a material before activation.
            menu.CoursePicture.gameObject.AddComponent<UITexture>().material = new Material();
            // Activation runs the menu's startup with every reference set.
            go.SetActive(true);
            return menu;
        }

        [Fact]
        public void RoundParametersShowTheCupSizeAndWindInFullAsTheArrowsStepThem()
        {
            VersusRoundParametersMenu menu = NewRoundParametersMenu();

            // A fresh menu starts at medium cup size and medium wind.
            Assert.Equal("Medium cup", menu.CupSizeLabel.text);
            Assert.Equal("Medium wind", menu.WindLabel.text);

            // SendMessage calls the handlers by name, as the arrow buttons do.
            menu.SendMessage("OnCupSizeRightSelected");
            menu.SendMessage("OnWindRightSelected");
            menu.SendMessage("OnWindRightSelected");

            Assert.Equal("Large cup", menu.CupSizeLabel.text);
            // One step right takes the cup from medium to large. Two steps right take the wind
            // from medium to none.
            Assert.Equal("No wind", menu.WindLabel.text);
        }
    }
}
