/*
 * Tests the debug menu's cheat pages and the distance and thousands formats the menus use. The
 * constructor resets the engine, so each test starts from a fresh engine. Dispose puts the cheat
 * overrides and the stage server variable back, re-reads the server URL, resets the engine again
 * and deletes the data folder, so state one test changes doesn't reach the next test in the
 * collection.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The debug menu's cheats, and the shared number and unit formats the menus rest on. Saved
    /// data goes to a folder of its own.
    /// </summary>
    [Collection("Engine")]
    public class DebugTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own save folder, which Dispose deletes last, after the
        /// engine reset.
        /// </summary>
        private readonly TestDataFolder _data = new TestDataFolder();

        public DebugTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Cheats.ConnectedServerOverride = ServerName.COUNT;
            Cheats.WeekNumberOverride = -1;
            Cheats.CurrentLeagueOverride = -1;
            // Cleared before InitServerURL so the URL is read again without the stage address the
            // server test sets.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL_STAGE", null);
            WWWCache.Instance.InitServerURL();
            Engine.Reset();
            _data.Dispose();
        }

        [Fact]
        public void Page2SoftCurrencyButtonsDepositAndWithdrawFromTheWalletAndItsJsonButtonsRoundTrip()
        {
            UnityService<AssetDownloader>.Instance.Reset();
            // Loads the profile into the fresh folder so the profile wallet exists before the page
            // touches it.
            UnityService<PersistentManager>.Instance.LoadPlayers();
            GameObject pageObject = new GameObject("DebugMenuPage2");
            DebugMenuPage2 page = pageObject.AddComponent<DebugMenuPage2>();
            // The page's value widget and its label are wired by hand, as the scene would do it.
            page.SoftCurrencyValue = pageObject.AddComponent<UIValue>();
            page.SoftCurrencyValue.ValueLabel = pageObject.AddComponent<UILabel>();
            Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
            long before = wallet.GetValue(WalletName.SoftCurrency);

            page.OnDepositSoftCurrencyClick();

            Assert.Equal(before + 6000, wallet.GetValue(WalletName.SoftCurrency));
            // The label shows the plain number with no separators: a starting balance of 0 shows
            // "6000".
            Assert.Equal((before + 6000).ToString(), page.SoftCurrencyValue.ValueLabel.text);

            page.OnWithdrawSoftCurrencyClick();

            // Withdraw takes back the same 6000, so the balance returns to where it started.
            Assert.Equal(before, wallet.GetValue(WalletName.SoftCurrency));

            // The JSON serialize button, then the deserialize button reading its text back.
            page.OnJsonSerialzationClick();
            // No assertion follows, so the round trip passes as long as neither button throws.
            page.OnJsonDeserialzationClick();
        }

        [Fact]
        public void Page10ConnectsToThePickedServerAndRebootsTheGameFlow()
        {
            // Set before InitServerURL below, so the stage entry resolves to this local address.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL_STAGE", "http://127.0.0.1:5099");
            UnityService<GameFlowService>.Instantiate();
            // One frame lets the flow service start before the page asks it for a transition.
            Engine.Run(1, 0.02f);
            WWWCache.Instance.InitServerURL();
            GameObject pageObject = new GameObject("DebugMenuPage10");
            DebugMenuPage10 page = pageObject.AddComponent<DebugMenuPage10>();
            page.ServerNameValue = pageObject.AddComponent<UIValue>();
            page.ServerNameValue.ValueLabel = pageObject.AddComponent<UILabel>();
            page.ConnectServerButton = new GameObject("ConnectServer").AddComponent<UIButton>();
            Cheats.ConnectedServerOverride = ServerName.Live;

            // From Live, the previous-server step lands on Stage, as the asserts below show.
            pageObject.SendMessage("OnPrevServer");
            pageObject.SendMessage("OnConnectServer");

            Assert.Equal("Stage", WWWCache.Instance.ServerEnv);
            Assert.Equal("http://127.0.0.1:5099", WWWCache.Instance.ServerURL);
            // Connecting queues Boot as the next context, which restarts the game flow.
            Assert.Equal((uint)GameFlowContextGroup.ContextID.Boot, UnityService<GameFlowService>.Instance.GetNextContextUid(GameFlowContextGroup.kContextGroupID));
        }

        [Fact]
        public void Page10OpensShowingTheConnectedServerRatherThanAStalePick()
        {
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
            WWWCache.Instance.InitServerURL();
            DebugMenuPage10 page = SceneObjects.Build<DebugMenuPage10>();
            // A server picked earlier and never connected to.
            Cheats.ConnectedServerOverride = ServerName.Dev;

            // OnOpen shows the server actually connected to, Live here, and ignores the Dev
            // override.
            page.OnOpen();

            Assert.Equal("Live", WWWCache.Instance.ServerEnv);
            Assert.Equal("Live", page.ServerNameValue.ValueLabel.text);
        }

        [Fact]
        public void UnitConvertorShowsYardsAndFeetInUSAndMetersInMetric()
        {
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
            Setting setting = UnityService<PersistentManager>.Instance.ProfileSetting;

            setting.SetDistanceUnitSetting(Setting.DistanceUnitValues.US);
            // In US units, 100 shows as "100y" and 10 shows as "30.0ft" (10 × 3).
            Assert.Equal("100y", UnitConvertor.ToBigUnitDistanceShortString(100f, "F0"));
            Assert.Equal("30.0ft", UnitConvertor.ToSmallUnitDistanceShortString(10f, "F1"));
            Assert.Equal(200f, UnitConvertor.GetActualRange(200));

            setting.SetDistanceUnitSetting(Setting.DistanceUnitValues.Metric);
            // In metric, 100 × 0.9144 = 91.44 shows as "91m", and 10 × 0.9144 = 9.144 shows as
            // "9.1m".
            Assert.Equal("91m", UnitConvertor.ToBigUnitDistanceShortString(100f, "F0"));
            Assert.Equal("9.1m", UnitConvertor.ToSmallUnitDistanceShortString(10f, "F1"));
            // In metric, 200 converts to about 218.7, which shows back as "200m".
            Assert.Equal("200m", UnitConvertor.ToBigUnitDistanceShortString(UnitConvertor.GetActualRange(200), "F0"));
        }

        [Fact]
        public void AddCommaBetweenThousandGroupsNegativeNumbersAndFormattedPrices()
        {
            Assert.Equal("999", 999.AddCommaBetweenThousand());
            Assert.Equal("-1,234,567", (-1234567).AddCommaBetweenThousand());
            Assert.Equal("12,345,678,901", 12345678901L.AddCommaBetweenThousand(null));
            // In a price string, only the digits before the decimal point are grouped.
            Assert.Equal("$1,999.99", "$1999.99".AddCommaBetweenThousand());
        }
    }
}
