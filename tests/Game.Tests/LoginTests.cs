using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The login's account cache, with the saved data in a folder of its own.
    /// </summary>
    [Collection("Engine")]
    public class LoginTests : IDisposable
    {
        private readonly string _dataPath;
        private readonly string _previousDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

        public LoginTests()
        {
            _dataPath = Path.Combine(Path.GetTempPath(), "LoginTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dataPath);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _previousDataPath);
            Directory.Delete(_dataPath, true);
        }

        [Fact]
        public void SavedGuestAccountOutlivesARestartAndComesBackAfterAnotherProvider()
        {
            LoginCache.SetActiveAccountInfo(AccountProvider.Guest, "player1", "Guest1", "Guest1", string.Empty, string.Empty, "session=a");
            LoginCache.SaveGuestAccountInfo();
            LoginCache.SetActiveAccountInfo(AccountProvider.Facebook, "player2", "Ann", "Ann", "fb2", string.Empty, "session=b");
            Engine.Reset();

            Assert.True(LoginCache.HasGuestAccount());
            Assert.Equal(AccountProvider.Facebook, LoginCache.ActiveAccountProvider);
            LoginCache.RestoreGuestAccountInfo();
            Assert.Equal(AccountProvider.Guest, LoginCache.ActiveAccountProvider);
            Assert.Equal("player1", LoginCache.ActiveUserId);
            Assert.Equal("session=a", LoginCache.ActiveCookie);

            LoginCache.ResetGuestAccountInfo();
            LoginCache.ResetActiveAccountInfo();
            Assert.False(LoginCache.HasGuestAccount());
            Assert.Equal(AccountProvider.None, LoginCache.ActiveAccountProvider);
        }
    }
}
