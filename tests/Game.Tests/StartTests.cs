using System;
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
        private readonly BootedGame _game = new BootedGame();

        public void Dispose()
        {
            _game.Dispose();
        }

        private static void SaveFrames()
        {
            Engine.Run(5, 1f / 30f);
        }

        [Fact]
        public void ANewPlayerLogsInAsGuestAndGoesToTheTutorialHole()
        {
            Assert.Equal(GameFlowContextGroup.ContextID.Loading, _game.Boot());
            Assert.False(string.IsNullOrEmpty(WWWCache.Instance.LoginUserId));
            Assert.False(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue);
        }

        [Fact]
        public void AReturningPlayerGoesToGenderSelectionOnceThenToTheMainMenu()
        {
            _game.Boot();
            string player = WWWCache.Instance.LoginUserId;
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
            SaveFrames();

            Assert.Equal(GameFlowContextGroup.ContextID.GenderSelection, _game.Boot());
            Assert.Equal(player, WWWCache.Instance.LoginUserId);
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasSeenGenderSelectionMenu();
            SaveFrames();

            Assert.Equal(GameFlowContextGroup.ContextID.Main, _game.Boot());
        }

        [Fact]
        public void OnADeviceTheGameIsNotOptimizedForTheWarningIsAnsweredAtEachBootAndTheRebootEndsToo()
        {
            // The device's graphics are among those the game is not optimized for.
            Action notOptimizedDevice = () =>
            {
                if (DeviceConfig.Instance.IsLoaded() && !DeviceConfig.Instance.IsNotOptimizedDevice())
                {
                    DeviceConfig.Instance.Config.NotOptimizedDevices.Add(SystemInfo.graphicsDeviceVersion);
                }
            };
            // A returning player's boot, which ends in the main menu.
            _game.Boot(notOptimizedDevice);
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasSeenGenderSelectionMenu();
            SaveFrames();
            Assert.Equal(GameFlowContextGroup.ContextID.Main, _game.Boot(notOptimizedDevice));

            // The reboot returns to the logo screen, which warns again; its OK goes on as before.
            GameFlowService flow = UnityService<GameFlowService>.Instance;
            GameFlowContextGroup.Reboot();
            TestServer.RunUntil(() => flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID) == GameFlowContextGroup.ContextID.Boot);
            bool warned = false;
            TestServer.RunUntil(() =>
            {
                if (MessagePopup.IsActivated)
                {
                    warned = true;
                    MessagePopup.Instance.OnMiddleButtonClick();
                }
                return LogInManager.Instance.IsDone && flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID) != GameFlowContextGroup.ContextID.Boot;
            });
            Assert.True(warned);
            Assert.Equal(GameFlowContextGroup.ContextID.Main, flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID));
        }
    }
}
