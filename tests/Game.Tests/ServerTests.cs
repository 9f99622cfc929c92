/*
 * Checks the game's request classes and push subscription against an in-process game server. The
 * constructor starts the server, points WWWCache at it and sets a fixed login user id. Each test
 * commits requests to WWWManager and runs frames until a completion callback has set a result. It
 * then inspects that result, the parsed response and the server's recorded state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    using static TestServer;

    /// <summary>
    /// The game's server requests and push client against the game server's stand-in, started
    /// in-process on a free loopback port; the engine's frames drive WWWManager and RESTService.
    /// </summary>
    [Collection("Engine")]
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// Used as the logged-in user, then expected back as the leaderboard entry's id and as the
        /// target of the push event.
        /// </summary>
        private const string kPlayerId = "player-1";

        private readonly TestServer _server;

        public ServerTests()
        {
            Engine.Reset();
            _server = new TestServer();
            WWWCache.Instance.InitServerURL();
            WWWCache.Instance.LoginUserId = kPlayerId;
        }

        public void Dispose()
        {
            _server.Dispose();
            Engine.Reset();
        }

        private static void UseServer(string url)
        {
            // InitServerURL takes the address from this environment variable, so it is called
            // right after the variable is set.
            Environment.SetEnvironmentVariable(WWWCache.kServerUrlSetting, url);
            WWWCache.Instance.InitServerURL();
        }

        [Fact]
        public void PostedScoreComesBackInTheLeaderboardFetch()
        {
            // Unknown marks a request that has not finished, and RunUntil waits on it.
            RequestResult posted = RequestResult.Unknown;
            PostScoreRequest post = new PostScoreRequest();
            post.SetupRequest(LeaderboardName.H1, 2000450, string.Empty);
            post.OnCompleted += (result, request) => posted = result;
            UnityService<WWWManager>.Instance.Commit(post);

            // Committed at once: the queue sends it after the post.
            RequestResult fetched = RequestResult.Unknown;
            FetchLeaderboardRequest fetch = new FetchLeaderboardRequest();
            fetch.SetupRequest(LeaderboardName.H1, LeaderboardCollection.PUBLIC, string.Empty);
            fetch.OnCompleted += (result, request) => fetched = result;
            UnityService<WWWManager>.Instance.Commit(fetch);

            // Waiting on the fetch alone is enough because it is sent after the post.
            RunUntil(() => fetched != RequestResult.Unknown);

            Assert.Equal(RequestResult.Succeeded, posted);
            Assert.Equal(RequestResult.Succeeded, fetched);
            Assert.Equal(kPlayerId, fetch.ResponseLeaderboard.PlayerScore.Player.Id);
            Assert.Equal(2000450, fetch.ResponseLeaderboard.PlayerScore.Value);
            // Rank 1 and a single item hold because this player's score is the only one posted to
            // this server.
            Assert.Equal(1, fetch.ResponseLeaderboard.PlayerScore.Rank);
            Assert.Single(fetch.ResponseLeaderboard.Items);
        }

        [Fact]
        public void ServerThatDoesNotAnswerEndsInFailureAndNotReachable()
        {
            // A port from FreePort, where the test expects nothing to answer.
            UseServer("http://127.0.0.1:" + FreePort());
            // Reset to Unknown, so the NotReachable checked below comes from this detection.
            WWWStashboard.SetServerStatus(ServerStatus.Unknown);

            RequestResult pinged = RequestResult.Unknown;
            PingRequest ping = new PingRequest();
            ping.SetupRequest();
            ping.OnCompleted += (result, request) => pinged = result;
            UnityService<WWWManager>.Instance.Commit(ping);
            WWWStashboard.DetectServerStatus();

            // Waits for both the ping and the status check, since they finish separately.
            RunUntil(() => pinged != RequestResult.Unknown && !WWWStashboard.IsCheckingServerStatus);

            Assert.Equal(RequestResult.Failed, pinged);
            Assert.Equal(ServerStatus.NotReachable, WWWStashboard.ServerCurrentStatus);
        }

        [Fact]
        public void ErrorStatusEndsInFailure()
        {
            FetchPlayerInfoRequest fetch = new FetchPlayerInfoRequest();
            // An id the server has no player for; its error status gives Failed and no parsed
            // player.
            fetch.SetupRequest("nobody");
            RequestResult fetched = RequestResult.Unknown;
            fetch.OnCompleted += (result, request) => fetched = result;
            UnityService<WWWManager>.Instance.Commit(fetch);

            RunUntil(() => fetched != RequestResult.Unknown);

            Assert.Equal(RequestResult.Failed, fetched);
            Assert.Null(fetch.ResponsePlayer);
        }

        [Fact]
        public void PurchaseTheServerCannotVerifyIsRefused()
        {
            PurchaseVerifyRequest verify = new PurchaseVerifyRequest();
            verify.SetupRequest("{\"orderId\":\"1\"}", PurchaseProductType.SoftCurrency, "pack_1", string.Empty, "signature");
            RequestResult verified = RequestResult.Unknown;
            verify.OnCompleted += (result, request) => verified = result;
            UnityService<WWWManager>.Instance.Commit(verify);

            RunUntil(() => verified != RequestResult.Unknown);

            // The request itself succeeds; the refusal comes in the response body, as an
            // invalid-receipt error code with ReceiptValidationValid false.
            Assert.Equal(RequestResult.Succeeded, verified);
            Assert.False(verify.ReceiptValidationValid);
            Assert.Equal(RequestErrorCode.InvalidReceipt, verify.ResponseBody.GetErrorCode(RequestErrorCode.None));
        }

        [Fact]
        public void PushSubscriptionThenTriggeredEventReachesTheSubscriber()
        {
            // Only this test needs a data folder, scoped to its body.
            using (new TestDataFolder())
            {
                // As the bootstrap object starts it; then the device gets its push registration id.
                UnityService<NotificationManager>.Instance.Init();
                SA_Singleton<GoogleCloudMessageService>.instance.registrationId = "device-token";
                MenuBadgeManager badges = UnityService<MenuBadgeManager>.Instance;

                // PNService's Update picks up the token and subscribes the device; the answer
                // makes MenuBadgeManager subscribe to the player's entry-point event.
                RunUntil(() => badges.IsReady && badges.IsSubscribedToMainEvent());

                IDictionary answer = null;
                // The callback stores the response body, and RunUntil waits until it is set.
                badges.TriggerOVOEvent(kPlayerId, new Dictionary<string, object> { { "msg", "Your turn" } }, request => answer = (IDictionary)request.ResponseBody);
                RunUntil(() => answer != null);

                // The server reports one delivery, read as a long; Assert.Single also fails unless
                // exactly one device subscribed.
                Assert.Equal(1L, answer["delivered"]);
                ServerSubscriber subscriber = Assert.Single(_server.State.Subscribers.Values);
                Assert.Equal("device-token", subscriber.Token);
                Assert.Equal("Your turn", subscriber.Messages[0]["msg"].ToString());
            }
        }
    }
}
