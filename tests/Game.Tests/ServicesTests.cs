using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    using static TestOutput;

    /// <summary>
    /// The game's services: marketing analytics reaching the analytics stand-ins; the IAP shop's
    /// purchases through the billing stand-in and their delivery; customization items bought.
    /// </summary>
    [Collection("Engine")]
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// Product ids the shop buys; the paid test expects the soft-currency pack to add 5000 to a
        /// new profile's wallet.
        /// </summary>
        private const string kSoftCurrencyPack = "com.golf.sc.small";
        private const string kVipPack = "com.golf.membership_vip";
        /// <summary>
        /// Customization item ids: kTopItem is looked up among the tops and costs the buy test 400,
        /// and kVipTopItem starts VIP-locked on a new profile.
        /// </summary>
        private const int kTopItem = 510;
        private const int kVipTopItem = 511;

        /// <summary>
        /// Set only by StartWithNewProfile, so it stays null in tests that never call it, hence the
        /// ?. in Dispose.
        /// </summary>
        private TestDataFolder _data;

        /// <summary>
        /// xUnit calls this after each test, so the next test starts with purchases unapproved and
        /// the server status unknown, whatever this test set.
        /// </summary>
        public void Dispose()
        {
            GoogleIAB.TestOnlyApprovePurchases(false);
            WWWStashboard.SetServerStatus(ServerStatus.Unknown);
            _data?.Dispose();
        }

        /// <summary>
        /// A new player's profile, and the store set up as the logo screen does it.
        /// </summary>
        private Wallet StartWithNewProfile()
        {
            // The engine is cleared first, and the data folder then points GAME_DATA_PATH at a new
            // empty folder before LoadPlayers runs, so the profile starts new.
            Engine.Reset();
            _data = new TestDataFolder();
            UnityService<AssetDownloader>.Instance.Reset();
            UnityService<PersistentManager>.Instance.LoadPlayers();
            // The catalog is set up before the product list asks the store for its products.
            PurchaseCatalog.Instance.InitProductCatalog();
            ProductList.Instance.RetrieveAllProductsFromStore();
            return UnityService<PersistentManager>.Instance.ProfileWallet;
        }

        /// <summary>
        /// The shop's purchase of a pack, as its slot's button makes it, with the game's server
        /// out of reach (its receipt check is then skipped); true when the purchase was confirmed.
        /// </summary>
        private static bool BuyFromTheShop(string productId)
        {
            // Both the server status and the handler are set before Purchase starts, so a
            // confirmation raised during the call itself is still seen.
            WWWStashboard.SetServerStatus(ServerStatus.NotReachable);
            bool confirmed = false;
            PurchaseProduct.OnPurchaseConfirmedHandler onConfirmed = () => confirmed = true;
            PurchaseProduct.Instance.OnConfirmed += onConfirmed;
            PurchaseProduct.Instance.Purchase(productId, 1, PurchaseLocation.Menu);
            // Three 0.1 s frames give the billing callbacks time to arrive; the handler is removed
            // afterwards so later purchases don't set this closure's flag.
            Engine.Run(3, 0.1f);
            PurchaseProduct.Instance.OnConfirmed -= onConfirmed;
            return confirmed;
        }

        [Fact]
        public void FirstBirdieIsSentToBothAnalyticsSystemsWithTheNextVisitOfTheMap()
        {
            using (BootedGame game = new BootedGame())
            {
                game.Boot();
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
                // One under par is a birdie: for example, a par of 3 is stored as a best of 2
                // shots on level 1.
                int par = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(1).Par;
                // The player's first birdie is recorded as the hole ends.
                UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetBestLevelShots(1, par - 1);

                // Then the map opens, as its scene holds it.
                string output = CaptureConsole(() => SceneObject<MapMenu>("MapMenu", m =>
                {
                    // Empty prefab lists give the map nothing to instantiate; SceneObject fills
                    // the remaining widget fields.
                    m.LevelPrefabs = new List<MapLevelController>();
                    m.PropPrefabs = new List<MapPropController>();
                }));

                // The plain menu-visit event, then the visit event with first_birdie appended,
                // once as a GameAnalytics custom event and once as a Swrve event.
                Assert.Contains("\"event_id\":\"" + Analytics.EventId.MenuVisit + "\"", output);
                Assert.Contains("[GameAnalytics] CustomEvent {\"event_id\":\"" + Analytics.EventId.MenuVisitAnyMenuWithEvent + "first_birdie\"", output);
                Assert.Contains("[Swrve] event " + Analytics.EventId.MenuVisitAnyMenuWithEvent + "first_birdie", output);
            }
        }

        [Fact]
        public void FunnelStepIsSentOnlyTheFirstTime()
        {
            // Removing the stored flag makes this run the first time, whatever an earlier run left
            // in PlayerPrefs.
            PlayerPrefs.DeleteKey("MarketingServices.FunnelLogged." + FtueProgress.FunnelEvent.FTUEGearUp);

            // These start as the opposite of the expected results, so the asserts fail if the
            // calls never run.
            bool first = false;
            bool second = true;
            string output = CaptureConsole(() =>
            {
                first = UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEGearUp);
                second = UnityService<MarketingServices>.Instance.LogFtueIfNotCompleted(FtueProgress.FunnelEvent.FTUEGearUp);
            });

            Assert.True(first);
            Assert.False(second);
            // Splitting on a substring gives one more part than it has occurrences, so 2 parts
            // means exactly one Swrve event was written.
            Assert.Equal(2, output.Split("[Swrve] event " + Analytics.EventId.FTUEGearUp).Length);
        }
        [Fact]
        public void UnpaidShopPurchaseDeliversNothing()
        {
            Wallet wallet = StartWithNewProfile();

            // Approval is off here, as Dispose leaves it, so no confirmation arrives.
            Assert.False(BuyFromTheShop(kSoftCurrencyPack));

            // A new wallet starts at 0, which is also the baseline the paid test's 5000 is
            // measured from.
            Assert.Equal(0, wallet.GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void PaidShopPurchaseDeliversThePackToTheWallet()
        {
            Wallet wallet = StartWithNewProfile();
            // Switched on before the purchase; Dispose switches it back off.
            GoogleIAB.TestOnlyApprovePurchases(true);

            Assert.True(BuyFromTheShop(kSoftCurrencyPack));

            Assert.Equal(5000, wallet.GetValue(WalletName.SoftCurrency));
        }

        [Fact]
        public void VipPopupsPurchaseButtonGivesTheMembershipAndUnlocksTheVipItems()
        {
            StartWithNewProfile();
            // Precondition: if the item weren't locked to begin with, the final unlock assert
            // would prove nothing.
            Assert.True(UnityService<CustomizeManager>.Instance.IsItemVIPLocked(kVipTopItem));
            int vipRaised = 0;
            // A count rather than a flag, so a second raise of the event fails Equal(1).
            Action onVip = () => vipRaised++;
            PurchaseCatalog.Instance.OnVipPurchased += onVip;
            GoogleIAB.TestOnlyApprovePurchases(true);
            // The game's server out of reach: its receipt check is skipped.
            WWWStashboard.SetServerStatus(ServerStatus.NotReachable);

            // The game offers VIP (as a VIP-only course does); the player taps the popup's purchase button.
            MessagePopup.Instance.RequestVipMembershipPopup();
            // Ten 0.1 s frames let the popup appear before its button is looked up.
            Engine.Run(10, 0.1f);
            Assert.True(MessagePopup.Instance.IsShowing(MessagePopupType.VipMembership));
            // Transform.Find returns null if the path doesn't match the popup's children, and the
            // .gameObject access then throws.
            MessagePopup.Instance.transform.Find("VipMembershipPopup/PurchaseButton").gameObject.SendMessage("OnClick");
            Engine.Run(3, 0.1f);
            PurchaseCatalog.Instance.OnVipPurchased -= onVip;

            Assert.Equal(1, vipRaised);
            Assert.True(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);
            Assert.False(UnityService<CustomizeManager>.Instance.IsItemVIPLocked(kVipTopItem));
        }

        /// <summary>
        /// A screen's object as its scene holds it: the component, with each widget field that the
        /// scene leaves unset filled by an object of its own (a widget's own widgets in turn), before
        /// the component wakes.
        /// </summary>
        private static T SceneObject<T>(string name, Action<T> scene) where T : MonoBehaviour
        {
            // The object stays inactive while the test's callback and Fill run, so the component's
            // Awake only runs at SetActive(true), once its fields are set.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            scene(component);
            // Depth 1 fills the component's widgets and their widgets in turn, but no further.
            Fill(component, 1);
            go.SetActive(true);
            return component;
        }

        /// <summary>
        /// Only public instance fields are visited, and fields the scene callback has already set
        /// are kept.
        /// </summary>
        private static void Fill(Component component, int depth)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                // Null strings become empty; this happens before the type check, which then skips
                // strings.
                if (type == typeof(string) && field.GetValue(component) == null)
                {
                    field.SetValue(component, string.Empty);
                }
                // Skips every field that isn't a GameObject or a concrete Component type, and
                // every field that already holds a value.
                if ((type != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)) || field.GetValue(component) != null)
                {
                    continue;
                }
                GameObject go = new GameObject(field.Name);
                // GameObject and Transform fields take the new object or its transform; any other
                // component type is added to the new object.
                if (type == typeof(GameObject) || type == typeof(Transform))
                {
                    field.SetValue(component, type == typeof(GameObject) ? go : go.transform);
                    continue;
                }
                // Kept inactive while it is filled, so the widget too wakes with its fields
                // already set.
                go.SetActive(false);
                Component widget = go.AddComponent(type);
                // At depth 0 the widget is added, but its own fields stay as AddComponent left
                // them.
                if (depth > 0)
                {
                    Fill(widget, depth - 1);
                }
                go.SetActive(true);
                field.SetValue(component, widget);
            }
        }

        /// <summary>
        /// An item button of the screen, its image holding a material as the scene gives it.
        /// </summary>
        private static CustomizationMenuItem MenuItem(string name, CustomizationMenu owner)
        {
            // Owner is set in the callback, before the item wakes; the material is set only after
            // SceneObject returns.
            CustomizationMenuItem item = SceneObject<CustomizationMenuItem>(name, i => i.Owner = owner);
            item.Image.material = new Material();
            return item;
        }

        /// <summary>
        /// The golfer customization screen as its scene holds it: the six overview buttons, the
        /// item button its lists are made of, the preview camera, and its select/buy button.
        /// </summary>
        internal static CustomizationMenu OpenCustomization()
        {
            // A plain object holding a Camera, handed to the menu in the callback so it is in
            // place when the menu wakes.
            GameObject cameraPrefab = new GameObject("CustomizationCamera");
            cameraPrefab.AddComponent<Camera>();
            CustomizationMenu menu = SceneObject<CustomizationMenu>("CustomizationMenu", m =>
            {
                m.CustomizationCameraPrefab = cameraPrefab;
                // The item prefab and the six overview buttons are full item objects, each owned
                // by this menu.
                m.ItemPrefab = MenuItem("CustomizationMenuItem", m);
                m.GlobalViewItemSelection = new List<CustomizationMenuItem>();
                for (int i = 0; i < 6; i++)
                {
                    m.GlobalViewItemSelection.Add(MenuItem("GlobalItem" + i, m));
                }
                m.SpecificItemSelection = new List<CustomizationMenuItem>();
                m.HairItemSelection = new List<CustomizationHairItem>();
                m.CustomizationLights = new List<GameObject>();
            });
            // The menu's SelectButton is a GameObject here; the added UIButtonMessage sends its
            // OnClick to the menu's OnItemButtonSelected.
            UIButtonMessage select = menu.SelectButton.AddComponent<UIButtonMessage>();
            select.target = menu.gameObject;
            select.functionName = "OnItemButtonSelected";
            // One 0.05 s frame runs before the menu is returned.
            Engine.Run(1, 0.05f);
            return menu;
        }

        [Fact]
        public void CustomizationScreenBuysTheFocusedItemForItsDiscountedPriceAndSavesIt()
        {
            Wallet wallet = StartWithNewProfile();
            // 1000 is deposited and the asserts expect 600 left, so the item's discounted price
            // must come to 400.
            wallet.Deposit(WalletName.SoftCurrency, 1000, "Test");
            CustomizeManager manager = UnityService<CustomizeManager>.Instance;
            // Refreshes the saved item data before ownership is checked.
            manager.UpdateAllSaveItemsData();
            Assert.False(manager.IsItemOwned(kTopItem));
            CustomizationMenu menu = OpenCustomization();

            // The player opens the tops, taps the item, then the buy button (each button's message).
            menu.gameObject.SendMessage("OnTopClicked");
            // List.Find returns null if kTopItem isn't among the tops, and the next line then
            // throws.
            CustomizationMenuItem top = menu.SpecificItemSelection.Find(item => item.Info.Id == kTopItem);
            // The item's button goes along as the message argument.
            top.gameObject.SendMessage("OnItemClicked", top.ItemButton);
            menu.SelectButton.SendMessage("OnClick");
            Engine.Run(2, 0.05f);

            Assert.Equal(600, wallet.GetValue(WalletName.SoftCurrency));
            Assert.True(manager.IsItemOwned(kTopItem));
            // Reloading the players reads back the saved data, so both the balance and the
            // ownership must have been written, not only held in memory.
            UnityService<PersistentManager>.Instance.LoadPlayers();
            Assert.Equal(600, UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
            Assert.True(UnityService<CustomizeManager>.Instance.IsItemOwned(kTopItem));
        }
        [Fact]
        public void PaidPurchaseWhoseReceiptTheServerRefusesGivesNothing()
        {
            StartWithNewProfile();
            TestServer server = new TestServer();
            WWWCache.Instance.InitServerURL();
            try
            {
                bool failed = false;
                PurchaseProduct.OnPurchaseFailureHandler onFail = () => failed = true;
                PurchaseProduct.Instance.OnFail += onFail;
                GoogleIAB.TestOnlyApprovePurchases(true);

                PurchaseProduct.Instance.Purchase(kVipPack, 1, PurchaseLocation.Menu);
                // Polls for up to 20 s of real time, since the refusal comes back over HTTP; the 2
                // ms sleep spaces out the frames.
                DateTime deadline = DateTime.UtcNow.AddSeconds(20);
                while (!failed && DateTime.UtcNow < deadline)
                {
                    Engine.Run(1, 0.02f);
                    Thread.Sleep(2);
                }
                PurchaseProduct.Instance.OnFail -= onFail;

                // failed stays false if the deadline passed first, so a timeout also fails here.
                Assert.True(failed);
                Assert.False(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);
            }
            finally
            {
                server.Dispose();
            }
        }
    }
}
