using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tutorial, gender and golfer customization, the main hub's map and course unlock, and
	/// gear-up, through the game's own managers and menus on a new player's profile saved in a
	/// folder of its own.
	/// </summary>
	[Collection("Engine")]
	public class JobsHubTests : IDisposable
	{
		private readonly TestDataFolder _data = new TestDataFolder();

		public JobsHubTests()
		{
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
		}

		public void Dispose()
		{
			Engine.Reset();
			_data.Dispose();
		}

		private static FtueProgress Ftue
		{
			get { return UnityService<PersistentManager>.Instance.ProfileFtue; }
		}

		private static FtueProgress.FtueStageState StateOf(FtueProgress.FtueStage stage)
		{
			return Ftue.FtueStages.GetStageStateValue(stage.ToString());
		}

		/// <summary>
		/// Saves what is flagged and reads the profile back from its files, as a restart does.
		/// </summary>
		private static void Restart()
		{
			UnityService<PersistentManager>.Instance.Update();
			UnityService<PersistentManager>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
		}


		/// <summary>
		/// A screen's object as its scene holds it: the component, with each widget field that the
		/// scene fills (objects, components, and the game's own components' widgets in turn) on an
		/// object of its own, before the component wakes.
		/// </summary>
		private static T SceneObject<T>(string name) where T : MonoBehaviour
		{
			return (T)SceneObject(typeof(T), name, 2);
		}

		private static Component SceneObject(Type type, string name, int depth)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			Component component = go.AddComponent(type);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.GetValue(component) != null && !(field.GetValue(component) is UnityEngine.Object))
				{
					continue;
				}
				if (field.FieldType == typeof(GameObject))
				{
					field.SetValue(component, new GameObject(field.Name));
				}
				else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
				{
					bool ownType = field.FieldType.Assembly == typeof(PersistentManager).Assembly;
					if (ownType && depth == 0)
					{
						continue;
					}
					field.SetValue(component, ownType ? SceneObject(field.FieldType, field.Name, depth - 1) : new GameObject(field.Name).AddComponent(field.FieldType));
				}
			}
			go.SetActive(true);
			return component;
		}

		[Fact]
		public void NewPlayersTutorialStartsAtItsFirstStageAndAStageCompletedByItsMenuIsPassedOver()
		{
			UnityService<GameFlowService>.Instantiate();
			Engine.Run(1, 0.05f);
			// The boot starts over with the saved players; its login loads them again.
			UnityService<PersistentManager>.Instance.LoadPlayers();
			GameObject caddyObject = new GameObject("CaddyPopup");
			caddyObject.SetActive(false);
			CaddyPopup caddy = caddyObject.AddComponent<CaddyPopup>();
			caddy.Visual = new GameObject("Visual");
			caddy.MessageLabel = caddy.Visual.AddComponent<UILabel>();
			caddyObject.SetActive(true);

			// As the logo screen ends the boot.
			Ftue.CheckFtueData();
			NFtueManager.Instance.Setup();
			Assert.True(NFtueManager.Instance.InFtue);
			NFtueManager.Instance.ExecuteTutorial("LogLoading");

			Assert.Equal(FtueProgress.FtueStageState.Started, StateOf(FtueProgress.FtueStage.SelectGender));
			Assert.Equal(FtueProgress.FtueStageState.NotStarted, StateOf(FtueProgress.FtueStage.CompleteTutorialHole));

			// As the daily menu completes its visit stage once the dailies arrive.
			NFtueManager.Instance.ForceCompletingTutorialActionGroup(FtueProgress.FtueStage.VisitDaily.ToString());
			Engine.Run(2, 0.05f);
			Assert.Equal(FtueProgress.FtueStageState.Completed, StateOf(FtueProgress.FtueStage.VisitDaily));

			// The stage that the player is in is still the earliest one left: the next step waits for its screen.
			NFtueManager.Instance.ExecuteTutorial();
			Assert.Equal(FtueProgress.FtueStage.SelectGender.ToString(), NFtueManager.Instance.GetTagId);
			Assert.Equal("GolferGender", NFtueManager.Instance.GetTaId);
			Assert.Equal(FtueProgress.FtueStageState.Started, StateOf(FtueProgress.FtueStage.SelectGender));
		}

		[Fact]
		public void StageCompletedByItsMenuAfterItsStepWasPassedOverLeavesTheNextStageStartedAfterItsFirstStep()
		{
			UnityService<GameFlowService>.Instantiate();
			Engine.Run(1, 0.05f);
			UnityService<PersistentManager>.Instance.LoadPlayers();
			Ftue.CheckFtueData();
			for (FtueProgress.FtueStage stage = FtueProgress.FtueStage.SelectGender; stage <= FtueProgress.FtueStage.VisitMyGolfer; stage++)
			{
				Ftue.UpdateFtueStageState(stage.ToString(), FtueProgress.FtueStageState.Completed);
			}
			NFtueManager.Instance.Setup();

			// Away from the golfer's customization, the purchase step, the stage's last, waits.
			NFtueManager.Instance.ExecuteTutorial();
			Assert.Equal("BuyItem", NFtueManager.Instance.GetTaId);

			// As the golfer's customization completes it on a purchase.
			NFtueManager.Instance.ForceCompletingTutorialActionGroup(FtueProgress.FtueStage.BuyItem.ToString(), true);
			Assert.Equal(FtueProgress.FtueStageState.Completed, StateOf(FtueProgress.FtueStage.BuyItem));

			// As the jobs popup opens: the versus lock's first step runs, its second is still to come.
			NFtueManager.Instance.NonContextMenuName = NFtueManager.kJobsMenu;
			NFtueManager.Instance.ExecuteTutorial();
			Assert.Equal("EnteringNewJobPlayVersus", NFtueManager.Instance.GetTaId);
			Assert.Equal(FtueProgress.FtueStageState.Started, StateOf(FtueProgress.FtueStage.BreakVersusLock));
		}

		[Fact]
		public void GenderPickedOnTheGenderScreenIsTheProfilesAndAnOwnedItemEquippedDressesThatGolfer()
		{
			UnityService<GameFlowService>.Instantiate();
			Engine.Run(1, 0.05f);
			UnityService<PersistentManager>.Instance.LoadPlayers();
			NFtueManager.Instance.Setup();
			GenderSelectionMenu menu = SceneObject<GenderSelectionMenu>("GenderSelectionMenu");
			// The context component's part: it takes the menu's input once the menu has slid in.
			uint requested = 0;
			menu.AssociatedContextComponent = new GenderSelectionContextComponent("GenderSelectionMenu");
			menu.InputSelected = (sender, arg) => { requested = arg.ContextID; return true; };
			menu.SetInputEnabled(true);
			Assert.True(menu.maleItem.IconSelected.enabled);

			menu.gameObject.SendMessage("OnSelectFemale", menu.femaleItem.gameObject);
			menu.gameObject.SendMessage("OnOkClicked");

			Assert.Equal((uint)GameFlowContextGroup.ContextID.Loading, requested);
			Restart();
			Assert.Equal(GolferGender.Female, UnityService<PersistentManager>.Instance.ProfileCustomization.Gender);
			Assert.True(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGenderSelectionMenu);

			// My Golfer: the top bought earlier is owned; the player opens the tops, taps it, then
			// the select button, which wears it.
			CustomizeManager customize = UnityService<CustomizeManager>.Instance;
			customize.UpdateAllSaveItemsData();
			customize.UpdateOwnedSaveItem(1507, true, true);
			Assert.True(customize.IsItemOwned(1507));
			CustomizationMenu screen = ServicesTests.OpenCustomization();
			screen.gameObject.SendMessage("OnTopClicked");
			CustomizationMenuItem top = screen.SpecificItemSelection.Find(item => item.Info.Id == 1507);
			top.gameObject.SendMessage("OnItemClicked", top.ItemButton);
			Engine.Run(2, 0.05f);
			screen.SelectButton.SendMessage("OnClick");
			Engine.Run(2, 0.05f);

			Restart();
			Customization golfer = UnityService<PersistentManager>.Instance.ProfileCustomization;
			Assert.Equal(1507, golfer.GetGolferParts().TopId);
			Assert.Equal(golfer.GetDefaultParts(GolferGender.Male).TopId, golfer.MaleParts.TopId);
		}

		[Fact]
		public void ACourseUnlocksForItsFeeOnceItsStarsAreEarnedAndAfterARestartItsTravelShowsItsMapOfEighteenHoles()
		{
			PlayerScore score = UnityService<PersistentManager>.Instance.ProfilePlayerScore;
			Wallet wallet = UnityService<PersistentManager>.Instance.ProfileWallet;
			wallet.Deposit(WalletName.SoftCurrency, 6000, "Test");
			CourseInfo hawaii = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[1];
			CourseSelectItem item = SceneObject<CourseSelectItem>("CourseSelectItem");

			// The course select popup shows the course: 6 stars needed, none earned.
			item.InitInfo(hawaii);
			Assert.False(item.UnlockButtonCollider.enabled);
			Assert.False(score.IsCourseUnlocked(1));

			// Two holes with their three objectives each.
			score.SetObjectivesEarnedPerLevel(1, new System.Collections.Generic.List<bool> { true, true, true });
			score.SetObjectivesEarnedPerLevel(2, new System.Collections.Generic.List<bool> { true, true, true });
			item.InitInfo(hawaii);
			Assert.True(item.UnlockButtonCollider.enabled);
			item.gameObject.SendMessage("OnUnlockCourseSelected");

			Assert.True(score.IsCourseUnlocked(1));
			Assert.Equal(1000, wallet.GetValue(WalletName.SoftCurrency));
			Assert.Equal(1, UnityService<TransientDataManager>.Instance.CurrentCourseIndex);

			// A fresh start: Career opens the popup on the course last chosen, and its Travel shows
			// that course's map, its two sections filled with its 18 holes.
			UnityService<PersistentManager>.Instance.Update();
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<GameFlowService>.Instantiate();
			Engine.Run(1, 0.05f);
			UnityService<PersistentManager>.Instance.LoadPlayers();
			Assert.Null(UnityService<TransientDataManager>.Instance.CurrentCourseInfo);
			CourseSelectPopup popup = (CourseSelectPopup)SceneObject(typeof(CourseSelectPopup), "CourseSelectPopup", 3);
			CourseInfo last = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses[UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastCourseIndexSelected];
			popup.InitInfo(last, true, true);
			popup.InitLastCourseInfoIndex(last);
			popup.CourseItem.gameObject.SendMessage("OnUnlockCourseSelected");

			MapMenu mapMenu = (MapMenu)SceneObject(typeof(MapMenu), "MapMenu", 2);
			mapMenu.LevelPrefabs = new System.Collections.Generic.List<MapLevelController>();
			for (int i = 0; i < 18; i++)
			{
				mapMenu.LevelPrefabs.Add(MapHole(i, mapMenu));
			}
			GameObject map = new GameObject("MapScrollingManager");
			map.SetActive(false);
			map.AddComponent<UIDraggablePanel>();
			MapScrollingManager scrolling = map.AddComponent<MapScrollingManager>();
			scrolling.ComingSoonPanel = new GameObject("ComingSoonPanel");
			scrolling.BeginSectionCourse = MapSection(1, map.transform, mapMenu);
			scrolling.EndSectionCourse = MapSection(2, map.transform, mapMenu);
			scrolling.BeginSectionCourse.OtherSection = scrolling.EndSectionCourse;
			scrolling.EndSectionCourse.OtherSection = scrolling.BeginSectionCourse;
			map.SetActive(true);
			UnityService<MapMenuController>.Instance.InitMapMenu(null);

			Assert.Same(hawaii, UnityService<TransientDataManager>.Instance.CurrentCourseInfo);
			Assert.Equal(2, scrolling.BeginSectionCourse.CourseIdx);
			Assert.Equal(18, hawaii.Levels.Count);
			for (int i = 0; i < 18; i++)
			{
				Assert.Equal(19 + i, mapMenu.LevelPrefabs[i].CurrentLevelInfo.LevelNumber);
			}
		}

		/// <summary>
		/// A hole's button of the map, as the map scene holds it: its collider, its widgets, no
		/// friends' pictures.
		/// </summary>
		private static MapLevelController MapHole(int index, MapMenu mapMenu)
		{
			GameObject go = new GameObject("Hole" + (index + 1));
			go.SetActive(false);
			go.AddComponent<BoxCollider>();
			MapLevelController hole = go.AddComponent<MapLevelController>();
			hole.MapMenu = mapMenu;
			hole.FriendsPicture = new System.Collections.Generic.List<UITexture>();
			hole.FriendsShadow = new System.Collections.Generic.List<UISprite>();
			hole.ScaleTweener = new GameObject("ScaleTweener").AddComponent<TweenScale>();
			foreach (FieldInfo field in typeof(MapLevelController).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.GetValue(hole) == null && field.FieldType == typeof(GameObject))
				{
					field.SetValue(hole, new GameObject(field.Name));
				}
				else if (field.GetValue(hole) == null && typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
				{
					field.SetValue(hole, new GameObject(field.Name).AddComponent(field.FieldType));
				}
			}
			go.SetActive(true);
			return hole;
		}

		/// <summary>
		/// A section of the map's scrolling background, as the map scene holds it.
		/// </summary>
		private static UIInfinitelyScrollingGridElement MapSection(int mapNumber, Transform parent, MapMenu mapMenu)
		{
			GameObject go = new GameObject("Section" + mapNumber);
			go.SetActive(false);
			go.transform.parent = parent;
			go.AddComponent<BoxCollider>();
			UIInfinitelyScrollingGridElement section = go.AddComponent<UIInfinitelyScrollingGridElement>();
			section.MapNumber = mapNumber;
			section.MapMenu = mapMenu;
			section.Background = new GameObject("Background").AddComponent<UITexture>();
			go.SetActive(true);
			return section;
		}

		[Fact]
		public void TheTutorialsGenderAndHoleStagesAreSavedAndGoOnAtTheCareerLockWhoseCareerTapOpensTheClubhouseToBuy()
		{
			using (BootedGame game = new BootedGame())
			{
				Assert.Equal(GameFlowContextGroup.ContextID.Loading, game.Boot(KeepSceneRoots));
				GameFlowService flow = UnityService<GameFlowService>.Instance;

				// The tutorial hole's loading shows the gender screen first, as it does once the hole is loaded.
				flow.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.GenderSelection);
				Engine.Run(3, 0.05f);
				GenderSelectionMenu gender = SceneObject<GenderSelectionMenu>("GenderSelectionMenu");
				uint requested = 0;
				gender.AssociatedContextComponent = new GenderSelectionContextComponent("GenderSelectionMenu");
				gender.InputSelected = (sender, arg) => { requested = arg.ContextID; return true; };
				gender.SetInputEnabled(true);
				gender.gameObject.SendMessage("OnOkClicked");
				flow.RequestTransition(GameFlowContextGroup.kContextGroupID, requested);
				Engine.Run(3, 0.05f);

				// The hole: its loading greets the player, its last shot completes it.
				Assert.Equal(GameFlowContextGroup.ContextID.Loading, flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID));
				NFtueManager.Instance.ExecuteTutorial("Viv-Hello");
				NFtueManager.Instance.ExecuteTutorial("CompletedHoleTutorial", "CompletedHole1", "CompletedHole9");
				Engine.Run(3, 0.05f);

				// The player stats' FTUE flag comes only with the career lock in the main menu: the
				// boot starts the tutorial hole again, and the tutorial goes on at the career lock.
				Assert.Equal(GameFlowContextGroup.ContextID.Loading, game.Boot(KeepSceneRoots));
				Assert.Equal(FtueProgress.FtueStageState.Completed, StateOf(FtueProgress.FtueStage.SelectGender));
				Assert.Equal(FtueProgress.FtueStageState.Completed, StateOf(FtueProgress.FtueStage.CompleteTutorialHole));
				Assert.True(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGenderSelectionMenu);
				NFtueManager.Instance.ExecuteTutorial();
				Assert.Equal(FtueProgress.FtueStage.BreakCareerLock.ToString(), NFtueManager.Instance.GetTagId);

				// A player who quits on the main menu's career lock finds the main menu at the next
				// start, the lock's step having given the player stats the tutorial's flag (the hole's
				// tally, which leads there first, needs the hole's scenes).
				UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
				Engine.Run(5, 1f / 30f);
				Assert.Equal(GameFlowContextGroup.ContextID.Main, game.Boot(KeepSceneRoots));

				// The main menu: its slide-in ends on the career lock broken; the player taps Career and
				// the course select popup opens, where the caddy points at the clubhouse to buy.
				MainMenu menu = HubMenu();
				menu.gameObject.SendMessage("OnAnimTweenInFinished");
				Engine.Run(10, 0.1f);
				Assert.True(Ftue.AllowMainMenuButtons[3]);
				menu.gameObject.SendMessage("OnCareerSelected");
				Engine.Run(10, 0.1f);

				Assert.True(menu.CourseSelectPopup.IsOpened);
				Assert.Equal("BuyClubhouse", NFtueManager.Instance.GetTaId);
				Assert.False(menu.CourseSelectPopup.BackgroundCollider.enabled);
				Assert.Equal(Localization.instance.Get("id_ftue_buyfirstcourse"), CaddyPopup.Instance.MessageLabel.text);
			}
		}

		/// <summary>
		/// The main menu as its scene holds it: its five hub buttons (collider, blinking highlight,
		/// lock icon, widgets dimmed while locked, focus), its widgets and the course select popup.
		/// </summary>
		private static MainMenu HubMenu()
		{
			GameObject go = new GameObject("MainMenu");
			go.SetActive(false);
			MainMenu menu = go.AddComponent<MainMenu>();
			menu.CourseSelectPopup = (CourseSelectPopup)SceneObject(typeof(CourseSelectPopup), "CourseSelectPopup", 3);
			menu.ButtonColliders = new Collider[5];
			menu.BottomButtonColliders = new Collider[0];
			menu.FtueBlinkingButtons = new Animation[5];
			menu.FtueLockIcons = new Animation[5];
			menu.FtueDisabledButtons = new MainMenu.FtueDisabledButton[5];
			menu.FtueFocusOnButtons = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				menu.ButtonColliders[i] = new GameObject("Button" + i).AddComponent<BoxCollider>();
				GameObject blink = new GameObject("Blink" + i);
				blink.AddComponent<UITexture>();
				menu.FtueBlinkingButtons[i] = blink.AddComponent<Animation>();
				menu.FtueLockIcons[i] = new GameObject("Lock" + i).AddComponent<Animation>();
				menu.FtueDisabledButtons[i] = new MainMenu.FtueDisabledButton { Widgets = new UIWidget[] { new GameObject("Icon" + i).AddComponent<UISprite>() } };
				menu.FtueFocusOnButtons[i] = new GameObject("Focus" + i);
			}
			foreach (FieldInfo field in typeof(MainMenu).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.GetValue(menu) == null && field.FieldType == typeof(GameObject))
				{
					field.SetValue(menu, new GameObject(field.Name));
				}
				else if (field.GetValue(menu) == null && typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
				{
					field.SetValue(menu, field.FieldType.Assembly == typeof(MainMenu).Assembly ? SceneObject(field.FieldType, field.Name, 1) : new GameObject(field.Name).AddComponent(field.FieldType));
				}
			}
			go.SetActive(true);
			menu.InputAvailable = true;
			return menu;
		}

		/// <summary>
		/// What the scenes hold that the flow reads: a menu root, and the caddy.
		/// </summary>
		private static void KeepSceneRoots()
		{
			if (GameObject.FindGameObjectWithTag(GameConst.kTagMenu) == null)
			{
				GameObject root = new GameObject("SceneRoot");
				root.tag = GameConst.kTagMenu;
				UnityEngine.Object.DontDestroyOnLoad(root);
				CaddyPopup caddy = SceneObject<CaddyPopup>("CaddyPopup");
				caddy.transform.parent = root.transform;
			}
		}
	}
}
