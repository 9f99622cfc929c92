using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start as host/ runs it: the bootstrap scene's ContextSystemObject on the engine's frames,
    /// against the game server's stand-in, until the boot leaves for the first context that
    /// BootContextComponent asks for.
    /// </summary>
    [Collection("Engine")]
    public class StartTests : IDisposable
    {
        private readonly string _dataPath;
        private readonly string _previousDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        private readonly GameServerHost _server;

        public StartTests()
        {
            _dataPath = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dataPath);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = new GameServerHost(port);
            _server.Start();
            Environment.SetEnvironmentVariable(WWWCache.kServerUrlSetting, _server.Url);
        }

        public void Dispose()
        {
            _server.Stop();
            Environment.SetEnvironmentVariable(WWWCache.kServerUrlSetting, null);
            WWWCache.Instance.Reset();
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _previousDataPath);
            Directory.Delete(_dataPath, true);
        }

        /// <summary>
        /// Starts the game from nothing but the saved data, answering each popup with its middle
        /// button as the host does, until the login is done and the flow has left Boot.
        /// </summary>
        private GameFlowContextGroup.ContextID Boot()
        {
            // A new process: nothing but the saved data is left of the last start.
            Engine.Reset();
            WWWCache.Instance.Reset();
            WWWCache.Instance.InitServerURL();
            GameObject bootstrap = new GameObject("ContextSystemObject");
            bootstrap.AddComponent<ContextSystemObject>();

            DateTime deadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                Assert.True(DateTime.UtcNow < deadline, "the boot did not leave Boot");
                Engine.Run(1, 1f / 30f);
                Thread.Sleep(2);
                if (MessagePopup.IsActivated)
                {
                    MessagePopup.Instance.OnMiddleButtonClick();
                }
                GameFlowContextGroup.ContextID context = UnityService<GameFlowService>.Instance.GetCurrentContext(GameFlowContextGroup.kContextGroupID);
                if (LogInManager.Instance.IsDone && context != GameFlowContextGroup.ContextID.Boot)
                {
                    return context;
                }
            }
        }

        private static void SaveFrames()
        {
            Engine.Run(5, 1f / 30f);
        }

        [Fact]
        public void ANewPlayerLogsInAsGuestAndGoesToTheTutorialHole()
        {
            Assert.Equal(GameFlowContextGroup.ContextID.Loading, Boot());
            Assert.False(string.IsNullOrEmpty(WWWCache.Instance.LoginUserId));
            Assert.False(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue);
        }

        [Fact]
        public void AReturningPlayerGoesToGenderSelectionOnceThenToTheMainMenu()
        {
            Boot();
            string player = WWWCache.Instance.LoginUserId;
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
            SaveFrames();

            Assert.Equal(GameFlowContextGroup.ContextID.GenderSelection, Boot());
            Assert.Equal(player, WWWCache.Instance.LoginUserId);
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasSeenGenderSelectionMenu();
            SaveFrames();

            Assert.Equal(GameFlowContextGroup.ContextID.Main, Boot());
        }
    }
}
