using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Gear-up: the screen's wheels of clubs and balls, its buy/upgrade buttons and the popup
	/// that confirms them, on a new player's profile saved in a folder of its own.
	/// </summary>
	[Collection("Engine")]
	public class JobsGearTests : IDisposable
	{
		private readonly TestDataFolder _data = new TestDataFolder();

		public JobsGearTests()
		{
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			// The game's flow starts (its first screen's level loads), its login loads the
			// players and the tutorial is set up for the loaded one.
			UnityService<GameFlowService>.Instantiate();
			Engine.Run(1, 0.05f);
			UnityService<PersistentManager>.Instance.LoadPlayers();
			NFtueManager.Instance.Setup();
		}

		public void Dispose()
		{
			Engine.Reset();
			_data.Dispose();
		}

		private static PlayerStats Stats
		{
			get { return UnityService<PersistentManager>.Instance.ProfilePlayerStats; }
		}

		private static Wallet Wallet
		{
			get { return UnityService<PersistentManager>.Instance.ProfileWallet; }
		}

		/// <summary>
		/// A screen's object as its scene holds it: the component, with each widget field that the
		/// scene fills (objects, components, arrays of them, and the widgets' own widgets in turn)
		/// on an object of its own, before the component wakes. Fields that scene sets first keep
		/// their value.
		/// </summary>
		private static T SceneObject<T>(string name, Action<T> scene) where T : MonoBehaviour
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			T component = go.AddComponent<T>();
			scene(component);
			Fill(component, 1);
			go.SetActive(true);
			return component;
		}

		private static void Fill(Component component, int depth)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
				bool widget = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
				if (!widget || field.GetValue(component) != null)
				{
					continue;
				}
				if (field.FieldType.IsArray)
				{
					Array items = Array.CreateInstance(type, 3);
					for (int i = 0; i < items.Length; i++)
					{
						items.SetValue(Widget(type, field.Name + i, depth), i);
					}
					field.SetValue(component, items);
				}
				else
				{
					field.SetValue(component, Widget(type, field.Name, depth));
				}
			}
		}

		private static UnityEngine.Object Widget(Type type, string name, int depth)
		{
			GameObject go = new GameObject(name);
			if (type == typeof(GameObject) || type == typeof(Transform))
			{
				return type == typeof(GameObject) ? go : go.transform;
			}
			go.SetActive(false);
			Component component = go.AddComponent(type);
			if (depth > 0)
			{
				Fill(component, depth - 1);
			}
			go.SetActive(true);
			return component;
		}

		/// <summary>
		/// A wheel of the screen: a clipped panel dragged up and down, holding the grid of items
		/// that centres the one the drag stops on.
		/// </summary>
		private static UIPanel Wheel(string name, out UIGrid grid)
		{
			GameObject panel = new GameObject(name);
			UIPanel uiPanel = panel.AddComponent<UIPanel>();
			panel.AddComponent<UIDraggablePanel>().scale = new Vector3(0f, 1f, 0f);
			grid = new GameObject(name + "Grid").AddComponent<UIGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 100f;
			grid.gameObject.AddComponent<UICenterOnChild>();
			grid.transform.parent = panel.transform;
			return uiPanel;
		}

		/// <summary>
		/// The gear-up screen as its scene holds it, awake, with its wheels settled on the equipped
		/// club and ball (a drag's end centres the item in the middle) and its buttons wired.
		/// </summary>
		private static GearUpMenu OpenGearUp()
		{
			GameObject clubSetPrefab = new GameObject("StandardClubSet");
			clubSetPrefab.SetActive(false);
			ClubSet standardClubSet = clubSetPrefab.AddComponent<ClubSet>();
			standardClubSet.Clubs = new[] { new GameObject("Driver").AddComponent<Club>() };
			GearUpMenu menu = SceneObject<GearUpMenu>("GearUpMenu", m =>
			{
				m.StandardClubSetPrefab = standardClubSet;
				m.ClubSetPrefab = SceneObject<ClubShopItem>("ClubShopItem", item => item.Owner = m);
				m.BallPrefab = SceneObject<BallShopItem>("BallShopItem", item => item.Owner = m);
				m.ClubsPanel = Wheel("ClubsPanel", out m.ShopClubGrid);
				m.BallsPanel = Wheel("BallsPanel", out m.ShopBallGrid);
				m.BackButton = new GameObject("BackButton").AddComponent<UIImageButton>();
				m.BackButton.transform.parent = new GameObject("BackButtonGroup").transform;
				m.ReadyButton = new GameObject("ReadyButton").AddComponent<UIImageButton>();
				m.ReadyButton.transform.parent = new GameObject("ReadyButtonGroup").transform;
			});
			Wire(menu.BuyClubsButton, menu, "OnClubBuyUpgradeSelected");
			Wire(menu.BuyBallsButton, menu, "OnBallBuyUpgradeSelected");
			Engine.Run(1, 0.05f);
			menu.ShopClubGrid.GetComponent<UICenterOnChild>().Recenter();
			menu.ShopBallGrid.GetComponent<UICenterOnChild>().Recenter();
			Engine.Run(2, 0.05f);
			return menu;
		}

		private static void Wire(UIImageButton button, GearUpMenu menu, string functionName)
		{
			UIButtonMessage message = button.gameObject.AddComponent<UIButtonMessage>();
			message.target = menu.gameObject;
			message.functionName = functionName;
		}

		/// <summary>
		/// Taps the button and waits for the popup it brings up.
		/// </summary>
		private static void Tap(UIImageButton button)
		{
			button.gameObject.SendMessage("OnClick");
			Engine.Run(10, 0.1f);
			Assert.True(MessagePopup.IsActivated);
		}

		/// <summary>
		/// Taps the popup's button: "Left" (no) or "Right" (yes).
		/// </summary>
		private static void Answer(string button)
		{
			MessagePopup.Instance.transform.Find("GenericPopup/Button " + button).gameObject.SendMessage("OnClick");
			Engine.Run(10, 0.1f);
			Assert.False(MessagePopup.Instance.IsShowing());
		}

		private static void TapAndAnswer(UIImageButton button, string answer)
		{
			Tap(button);
			Answer(answer);
		}

		private static void EarnStars(params int[] levels)
		{
			foreach (int level in levels)
			{
				UnityService<PersistentManager>.Instance.ProfilePlayerScore.SetObjectivesEarnedPerLevel(level, new List<bool> { true, true, true });
			}
		}

		[Fact]
		public void GearUpScreenBuysTheClubOnItsWheelAndUpgradesTheBallForTheirPricesWhenThePlayerSaysYes()
		{
			Wallet.Deposit(WalletName.SoftCurrency, 1500, "Test");
			Wallet.Deposit(WalletName.HardCurrency, 25, "Test");
			EarnStars(1, 2);
			// The club wheel was left on the second club, which a new player doesn't own.
			Stats.SetEquippedClubName("club_02");
			GearUpMenu menu = OpenGearUp();
			Assert.True(menu.BuyClubsButton.isEnabled);
			Assert.Equal("20", menu.ClubCostLabel.text);

			TapAndAnswer(menu.BuyClubsButton, "Right");

			Assert.Equal(5, Wallet.GetValue(WalletName.HardCurrency));
			Assert.Equal(0, Stats.ClubLevels[1]);
			Assert.Equal("club_02", Stats.EquippedClubName);
			Assert.Equal(0, Stats.EquippedClubLevel);

			// The first ball, owned at its first level, goes up one.
			Assert.Equal("1,000", menu.BallCostLabel.text);
			TapAndAnswer(menu.BuyBallsButton, "Right");

			Assert.Equal(500, Wallet.GetValue(WalletName.SoftCurrency));
			Assert.Equal(1, Stats.BallLevels[0]);
			Assert.Equal(1, Stats.EquippedBallLevel);

			// The game started again loads the profile from its saved files: the gear and its
			// price paid.
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
			Assert.Equal(0, Stats.ClubLevels[1]);
			Assert.Equal(1, Stats.BallLevels[0]);
			Assert.Equal(5, Wallet.GetValue(WalletName.HardCurrency));
			Assert.Equal(500, Wallet.GetValue(WalletName.SoftCurrency));
		}

		[Fact]
		public void AClubThePlayerCantAffordIsRefusedWithTheStoreOfferAndNothingChanges()
		{
			Wallet.Deposit(WalletName.HardCurrency, 19, "Test");
			EarnStars(1, 2);
			Stats.SetEquippedClubName("club_02");
			GearUpMenu menu = OpenGearUp();
			Assert.True(menu.BuyClubsButton.isEnabled);

			Tap(menu.BuyClubsButton);
			Assert.Equal(Localization.instance.Get("id_not_enough_money_popupMsg"), MessagePopup.Instance.transform.Find("GenericPopup/MessageLabel").GetComponent<UILabel>().text);
			Answer("Left");

			Assert.Equal(19, Wallet.GetValue(WalletName.HardCurrency));
			Assert.Equal(-1, Stats.ClubLevels[1]);
			Assert.Equal(-1, Stats.EquippedClubLevel);
			// The screen takes the next tap again.
			Tap(menu.BuyClubsButton);
		}

		[Fact]
		public void ABallUpgradedToItsLastLevelIsOfferedNoFurtherUpgrade()
		{
			Wallet.Deposit(WalletName.SoftCurrency, 5000, "Test");
			EarnStars(1, 2);
			GearUpMenu menu = OpenGearUp();

			TapAndAnswer(menu.BuyBallsButton, "Right");
			TapAndAnswer(menu.BuyBallsButton, "Right");

			Assert.Equal(2, Stats.BallLevels[0]);
			Assert.Equal(1000, Wallet.GetValue(WalletName.SoftCurrency));
			Assert.False(menu.BuyBallsButton.isEnabled);
			Assert.False(menu.BallCostObject.activeSelf);
			Assert.Equal(Localization.instance.Get("id_gearUpMenu_fullyUpgraded"), menu.BuyBallsButtonLabel.text);
			Assert.True(menu.BuyClubsButton.isEnabled);
		}
	}
}
