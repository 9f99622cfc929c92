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
    }
}
