/*
 * Drives the game's start-up login and its account cache against an in-process game server, with
 * the saved data kept in a folder of each test's own. Each test instance starts the server in its
 * constructor and tears it down in Dispose, along with the engine and the data folder. StartGame
 * replays the boot and logo-screen calls, then runs frames until the login reports done, answering
 * and counting any popups it raises. The tests then check that count, the login end point, the
 * server's player records and the loaded profile. RunUntil runs the same frame loop for any
 * condition and is used to wait for uploads to reach the server.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start-up login as the logo screen runs it (LogInManager.Init, Reset, LogInUser, then
    /// frames until IsDone), against the game server's stand-in started in-process, with the saved
    /// data in a folder of its own; and the Facebook login through the Facebook stand-in.
    /// </summary>
    [Collection("Engine")]
    public class LoginTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the data folder exists before the
        /// engine is reset and the server started.
        /// </summary>
        private readonly TestDataFolder _data = new TestDataFolder();
        private readonly TestServer _server;

        public LoginTests()
        {
            Engine.Reset();

            _server = new TestServer();
            // Called after the server is created, the same order ServerTests keeps, where
            // InitServerURL is the call that picks up a changed server address.
            WWWCache.Instance.Reset();
            WWWCache.Instance.InitServerURL();
        }

        public void Dispose()
        {
            // Teardown runs in the reverse order of setup, so the data folder is removed only
            // after the engine has been reset.
            _server.Dispose();
            Engine.Reset();
            _data.Dispose();
        }

        /// <summary>
        /// A start of the game as far as the login: the engine starts from nothing but the saved
        /// data. A popup the login raises is answered with its one button (or the given slot); the
        /// number of popups answered is returned.
        /// </summary>
        private int StartGame(int slotChoice = 0)
        {
            // Resets again on every call, so a second StartGame in one test behaves like a
            // relaunch that keeps only the saved data and PlayerPrefs, not the objects from the
            // first run.
            Engine.Reset();
            WWWCache.Instance.Reset();
            WWWCache.Instance.InitServerURL();

            // The boot object's Init, then what the logo screen does before its login step.
            LogInManager.Instance.Init();
            UnityService<AssetDownloader>.Instance.Reset();
            LogInManager.Instance.Reset();
            // Precondition: if Reset does not leave the manager ready, the test fails here rather
            // than somewhere in the frame loop.
            Assert.True(LogInManager.Instance.IsReadyToLogIn);
            LogInManager.Instance.LogInUser();

            int answers = 0;
            bool wasUp = false;
            // A wall-clock limit of 20 seconds, checked on each pass, makes a login that never
            // finishes fail the test instead of hanging it.
            DateTime deadline = DateTime.UtcNow.AddSeconds(20);
            while (!LogInManager.Instance.IsDone)
            {
                Assert.True(DateTime.UtcNow < deadline, "the login did not end");
                Engine.Run(1, 0.1f);
                bool popupUp = MessagePopup.IsActivated;
                if (popupUp)
                {
                    // A popup is counted only on the frame it appears, because wasUp holds the
                    // previous frame's state: a popup showing on frames 3 and 4, gone on 5 and
                    // back on 6, counts 2.
                    answers += wasUp ? 0 : 1;
                    if (MessagePopup.Instance.IsShowing(MessagePopupType.SaveGameData))
                    {
                        // The save-slot choice is the only popup with two options: a slotChoice of
                        // 0 picks the first slot, and any other value, such as the 1 the
                        // even-profiles test passes, picks the second.
                        if (slotChoice == 0)
                        {
                            MessagePopup.Instance.OnFirstSlotSelected();
                        }
                        else
                        {
                            MessagePopup.Instance.OnSecondSlotSelected();
                        }
                    }
                    else
                    {
                        // Any other popup is closed with its middle button.
                        MessagePopup.Instance.OnMiddleButtonClick();
                    }
                }
                wasUp = popupUp;
                // A 2 ms pause between frames keeps the loop from spinning at full speed while the
                // login waits on the server.
                Thread.Sleep(2);
            }
            return answers;
        }

        [Fact]
        public void FirstStartLogsInAsGuestAndLoadsTheProfile()
        {
            int answers = StartGame();

            Assert.Equal(1, answers); // the guest warning of a first start
            Assert.True(UnityService<PersistentManager>.Instance.IsLoaded());
            Assert.Equal(AccountProvider.Guest, LoginCache.ActiveAccountProvider);
            // A valid cookie shows the login reached the server, and the next line checks that the
            // server recorded this user id.
            Assert.True(WWWCache.Instance.IsCookieValid);
            Assert.True(_server.State.Players.ContainsKey(WWWCache.Instance.LoginUserId));
        }

        [Fact]
        public void SecondStartWithABetterOnlineProfileTakesTheOnlineOneAutomatically()
        {
            StartGame();
            // Kept for after the relaunch, to prove that the same account was logged back in.
            string playerId = WWWCache.Instance.LoginUserId;
            // The deposit and the one recorded purchase make the saved profile differ from a fresh
            // one; once the local copy is deleted, they can only come back from the server.
            UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, 1234, "Test");
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.IAPStat.UpdatePurchasedCount(PurchaseProductType.SoftCurrency, "coins", 1, PurchaseLocation.Menu);
            UnityService<PersistentManager>.Instance.Profile.FlagForSave();
            // Waits until the server has stored the PlayerStats part, so the upload has landed
            // before the restart.
            RunUntil(() => _server.State.Players[playerId].Profiles.ContainsKey("PlayerStats"));

            // The device's copy is lost; the account (PlayerPrefs) stays.
            Directory.Delete(Path.Combine(_data.DataPath, "LocalUser"), true);
            // No popup is expected: neither the guest warning nor a slot choice is shown.
            int answers = StartGame();

            Assert.Equal(0, answers);
            Assert.Equal(playerId, WWWCache.Instance.LoginUserId);
            Assert.Equal(LoginStatistics.LoginEndPoint.AutoResolveOnline, LogInManager.Instance.LoginStats.EndPoint);
            Assert.Equal(1234, UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void SecondStartWithEvenProfilesAsksThePlayerAndKeepsTheChoice()
        {
            StartGame();
            // Only the wallet changes and the local folder is kept, so the device and the server
            // both hold the data and the login asks which copy to use.
            UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, 50, "Test");
            UnityService<PersistentManager>.Instance.Profile.FlagForSave();
            RunUntil(() => _server.State.Players[WWWCache.Instance.LoginUserId].Profiles.ContainsKey("Wallet"));

            // Slot 1 means the second option; the one answer expected is that slot choice.
            int answers = StartGame(1);

            Assert.Equal(1, answers);
            Assert.Equal(LoginStatistics.LoginEndPoint.ManualResolveOnline, LogInManager.Instance.LoginStats.EndPoint);
            Assert.Equal(50, UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void WithoutTheServerTheLoginEndsOfflineWithTheLocalProfile()
        {
            // The server is stopped before the start, so every server call the login makes finds
            // nothing there.
            _server.Stop();

            int answers = StartGame();

            Assert.Equal(1, answers); // the guest warning only: the start's login fails silently
            // No valid cookie and an end point of None show the login never reached the server,
            // yet the local profile still loads.
            Assert.False(WWWCache.Instance.IsCookieValid);
            Assert.True(UnityService<PersistentManager>.Instance.IsLoaded());
            Assert.Equal(LoginStatistics.LoginEndPoint.None, LogInManager.Instance.LoginStats.EndPoint);
        }

        [Fact]
        public void RefusedFacebookLoginFromTheMainMenuEndsInTheLoginFailedFeedbackAndTheMenuTakesInputAgain()
        {
            // Only the start-up steps the menu needs are run: the asset state is reset and the
            // players loaded, with no login.
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
            // The main menu as its scene holds it, with its Facebook login button.
            GameObject menuObject = new GameObject("MainMenu");
            // The object stays inactive while components are added, so Unity defers their Awake
            // until the button is wired into the menu and the object is activated below.
            menuObject.SetActive(false);
            MainMenu menu = menuObject.AddComponent<MainMenu>();
            GameObject buttonObject = new GameObject("FacebookLoginButton");
            buttonObject.transform.parent = menuObject.transform;
            menu.FacebookLoginBtn = buttonObject.AddComponent<FacebookLoginButton>();
            menu.FacebookLoginBtn.UseInMainMenu = true;
            menu.FacebookLoginBtn.ButtonRoot = buttonObject;
            menuObject.SetActive(true);
            menu.CheckWeekCompleted = false;
            menu.InputAvailable = true;
            // One frame lets the menu and the button start before the tap.
            Engine.Run(1, 0.1f);
            // Nullable, so a callback that never fires leaves null, which Assert.False also
            // rejects.
            bool? succeeded = null;
            UserLogin.ErrorCode errorCode = UserLogin.ErrorCode.None;
            UserLogin.Instance.OnLoginCompleted += (bool ok, UserLogin.ErrorCode code) => { succeeded = ok; errorCode = code; };

            // The player taps the button and refuses the login.
            buttonObject.SendMessage("OnClick");
            Engine.Run(5, 0.1f);

            Assert.False(succeeded);
            Assert.Equal(UserLogin.ErrorCode.FacebookLoginFailed, errorCode);
            Assert.True(MessagePopup.IsActivated);
            Assert.False(FacebookManager.Instance.IsLoggedIn());
            // The menu must clear its pending flag and take input again, or it would stay locked
            // after the failure.
            Assert.False(menu.FacebookLoginPending);
            Assert.True(menu.InputAvailable);
        }

        [Fact]
        public void SavedGuestAccountOutlivesARestartAndComesBackAfterAnotherProvider()
        {
            // A guest account is saved, then a Facebook account becomes the active one;
            // Engine.Reset acts as a restart, after which both the saved guest and the active
            // Facebook account must still be there.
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

            // Clearing both leaves no guest to restore and sets the provider back to None.
            LoginCache.ResetGuestAccountInfo();
            LoginCache.ResetActiveAccountInfo();
            Assert.False(LoginCache.HasGuestAccount());
            Assert.Equal(AccountProvider.None, LoginCache.ActiveAccountProvider);
        }

        /// <summary>
        /// The frame loop of StartGame without the popup handling, with the same 20-second
        /// wall-clock limit.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(20);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Engine.Run(1, 0.1f);
                Thread.Sleep(2);
            }
        }
    }
}
