/*
 * Xunit tests that drive the game's menus and services frame by frame through Engine, each test on
 * a fresh engine and a player profile in its own TestDataFolder. NewMenu stands in for a scene: it
 * fills a menu's serialized widget fields by reflection and only then activates it, so the menu
 * wakes with them set. The download tests aim BundleConfig's URL setting at a loopback port
 * through an environment variable and clear it in a finally block. They poll with Engine.Run and
 * short sleeps, because the requests finish off the frame loop.
 */
using System;
using System.Reflection;
using UnityEngine;
using MiviDex.Game.PushNotifications;
using GameServer;
using Xunit;

namespace Game.Tests
{
	using static TestOutput;
	using static TestServer;

	/// <summary>
	/// Jobs of the game's systems: settings and language, notifications and badges, rewarded ads,
	/// course and bundle download, through the game's own menus and services.
	/// </summary>
	[Collection("Engine")]
	public class JobsSystemTests : IDisposable
	{
		/// <summary>
		/// A field initializer runs before the constructor body, so the data folder exists before
		/// Engine.Reset and LoadPlayers run.
		/// </summary>
		private readonly TestDataFolder _data = new TestDataFolder();

		/// <summary>
		/// Xunit builds a new instance for each fact, so every test starts from a reset engine and
		/// downloader with the players loaded anew.
		/// </summary>
		public JobsSystemTests()
		{
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
		}

		/// <summary>
		/// The engine is reset before the data folder is disposed, which is the reverse of the
		/// setup order.
		/// </summary>
		public void Dispose()
		{
			Engine.Reset();
			_data.Dispose();
		}

		/// <summary>
		/// The menu on an object of its own, its widget fields filled as its scene fills them, then
		/// made active so that it wakes.
		/// </summary>
		private static T NewMenu<T>() where T : MonoBehaviour
		{
			GameObject menuObject = new GameObject(typeof(T).Name);
			// Unity does not call Awake on a component of an inactive object, so the menu stays
			// asleep while its fields are filled.
			menuObject.SetActive(false);
			T menu = menuObject.AddComponent<T>();
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				// Only public fields and [SerializeField] fields are filled, the same ones Unity's
				// serializer would set from a scene.
				if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
				{
					continue;
				}
				if (field.FieldType == typeof(GameObject))
				{
					field.SetValue(menu, new GameObject(field.Name));
				}
				else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.DeclaringType == typeof(T))
				{
					field.SetValue(menu, new GameObject(field.Name).AddComponent(field.FieldType));
				}
			}
			// Activation wakes the menu with every filled field already set.
			menuObject.SetActive(true);
			return menu;
		}

		[Fact]
		public void SettingsMenuChangesVolumesUnitAndLanguageAndTheTextsFollowTheLanguage()
		{
			Setting setting = UnityService<PersistentManager>.Instance.ProfileSetting;
			setting.SetLanguageSetting(SystemLanguage.English);
			setting.SetDistanceUnitSetting(Setting.DistanceUnitValues.US);
			// The boot's achievement service gives the achievements their local storage on its start.
			UnityService<AchievementEventManager>.Instantiate();
			// One frame lets the achievement service start before the menu is built.
			Engine.Run(1, 0.1f);
			SettingsMenu menu = NewMenu<SettingsMenu>();
			uint requested = 0;
			// Returning true accepts the menu's context request, and the handler keeps the
			// requested id for the assertion.
			menu.InputSelected += (sender, args) => { requested = args.ContextID; return true; };
			// This English text is the baseline that the French check at the end is compared
			// against.
			Assert.Equal("Yes", Localization.instance.Get("id_common_yes"));

			menu.OnSoundSliderChange(0.2f);
			menu.OnMusicSliderChange(0.6f);
			// Setting the distance slider to 1 turns the US unit set above into Metric.
			menu.OnDistanceSliderChange(1f);
			Assert.Equal(Setting.DistanceUnitValues.Metric, setting.DistanceUnit);
			// One step right from English shows French.
			menu.OnLanguageArrowRight();
			Assert.Equal("French", menu.LanguageLabel.text);
			menu.SendMessage("OnBackSelected");
			// Twenty frames of 0.05 s, one second in all, give the back request and the language
			// change time to apply.
			Engine.Run(20, 0.05f);

			Assert.Equal(0.2f, setting.SoundVolume);
			Assert.Equal(0.6f, setting.MusicVolume);
			Assert.Equal(SystemLanguage.French, setting.Language);
			Assert.Equal((uint)GameFlowContextGroup.ContextID.Boot, requested);
			Assert.Equal("Oui", Localization.instance.Get("id_common_yes"));
		}

		[Fact]
		public void DailyNotificationsAreScheduledThroughTheFacadeWhenTheGamePauses()
		{
			// The facade's list is cleared so that the count below holds only what this test
			// schedules.
			NotificationServicesFacade.AndroidLocalNotifications.Clear();
			UnityService<NotificationManager>.Instance.Init();
			// Once ready, the scheduled notifications make DailyManager push the next daily and
			// its weekly reminder (no daily known, no server).
			Engine.Run(3, 0.1f);
			Assert.True(UnityService<ScheduledNotification>.Instance.IsReady);

			// A pause with true is the event that schedules the notifications through the facade.
			UnityService<ScheduledNotification>.Instance.gameObject.SendMessage("OnApplicationPause", true);

			Assert.Equal(2, NotificationServicesFacade.AndroidLocalNotifications.Count);
		}

		[Fact]
		public void VersusTurnAndNewJobsRaiseTheBadgesAndClearingThemResetsTheCount()
		{
			UnityService<NotificationManager>.Instance.Init();
			Engine.Run(3, 0.1f);
			WWWPlayer.TurnBasedMatch match = new WWWPlayer.TurnBasedMatch();
			match.Id = "match1";
			match.CustomData.IsRandomOpponent = false;
			TurnNotifier turns = new TurnNotifier();
			// The match is reported first as NotMyTurn and then as MyTurn. The assertions expect
			// one versus badge from that pair.
			turns.ProcessMatchInfo(match, TurnBasedMatchManager.MatchState.NotMyTurn);

			turns.ProcessMatchInfo(match, TurnBasedMatchManager.MatchState.MyTurn);
			UnityService<BonusJobsManager>.Instance.PushNewJobsNotification();
			Engine.Run(1, 0.1f);

			Assert.Equal(1, UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.OneVSOne));
			// The expected total of two counts the versus turn and the new-jobs notification.
			Assert.Equal(2, UnityService<NotificationManager>.Instance.CurrentBadgeTotal);

			// As the versus menu and the bonus jobs popup clear them.
			UnityService<MenuBadgeManager>.Instance.BadgeCounts.ResetBadgeCount(BadgeCategory.OneVSOne);
			UnityService<ScheduledNotification>.Instance.MarkAsRead(ScheduledNotification.kNewJobsIds);

			Assert.Equal(0, UnityService<MenuBadgeManager>.Instance.BadgeCounts.GetBadgeCount(BadgeCategory.OneVSOne));
			Assert.Equal(0, UnityService<NotificationManager>.Instance.CurrentBadgeTotal);
		}

		[Fact]
		public void RewardedAdButtonWithNoAdReadyStaysHiddenAndATapEndsInFailureWithoutReward()
		{
			RewardedAdButtonController controller = NewMenu<RewardedAdButtonController>();
			// adButton is private and is read by reflection. NewMenu filled it because it is a
			// serialized GameObject field.
			GameObject adButton = (GameObject)typeof(RewardedAdButtonController).GetField("adButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);
			Engine.Run(2, 0.1f);
			Assert.False(adButton.activeSelf);

			// The tap's console output is captured so that the ad status it logs can be checked.
			string output = CaptureConsole(() =>
			{
				controller.SendMessage("OnRewardedAdSelected");
				Engine.Run(2, 0.1f);
			});

			Assert.Contains("\"adWatchedStatus\":\"Failed\"", output);
			Assert.Equal(0, UnityService<PersistentManager>.Instance.ProfileWallet.GetValue(WalletName.SoftCurrency));
			// With no ad shown, the shown-ads counter in PlayerPrefs stays at its default of 0.
			Assert.Equal(0, PlayerPrefs.GetInt("AdShownCount", 0));
			Assert.False(adButton.activeSelf);
		}

		[Fact]
		public void LevelsOfTheCourseShippedWithTheGameStartWithoutDownloadAndOthersAskForIt()
		{
			GameProgressionMapSettings progression = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance;
			LevelDownloader downloader = UnityService<LevelDownloader>.Instance;

			// As the gear-up, tally and versus menus decide between starting and downloading.
			Assert.True(downloader.IsBuiltInLevel(progression.GetLevelInfoByLevelNumber(2)));
			Assert.False(downloader.IsBuiltInLevel(progression.GetLevelInfoByLevelNumber(20)));
			Assert.Equal(0, downloader.GetAllLevelsDownloadCount());
		}

		[Fact]
		public void CourseDownloadFromABundleServerThatDoesNotAnswerEndsInFailure()
		{
			// No server is started on this port, so every bundle request goes unanswered.
			int port = FreePort();
			Environment.SetEnvironmentVariable(BundleConfig.kBundleUrlSetting, "http://127.0.0.1:" + port + "/");
			try
			{
				LevelInfo level = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(20);
				DownloadResult result = DownloadResult.Unknown;
				UnityService<LevelDownloader>.Instance.OnDownloadCompleted += r => result = r;

				UnityService<LevelDownloader>.Instance.DownloadLevel(level);
				// A twenty-second wall-clock deadline bounds the wait. Each pass runs one frame
				// and sleeps 2 ms so the background request can make progress.
				DateTime deadline = DateTime.UtcNow.AddSeconds(20);
				while (result == DownloadResult.Unknown)
				{
					Assert.True(DateTime.UtcNow < deadline, "the download did not end");
					Engine.Run(1, 0.1f);
					// The error popup is closed each time it shows, so the download can report its
					// result.
					if (MessagePopup.IsActivated)
					{
						// The player closes the error.
						MessagePopup.Instance.OnMiddleButtonClick();
					}
					System.Threading.Thread.Sleep(2);
				}

				Assert.Equal(DownloadResult.Failed, result);
			}
			finally
			{
				// The setting is cleared even on failure, so later tests use the default bundle
				// URL.
				Environment.SetEnvironmentVariable(BundleConfig.kBundleUrlSetting, null);
			}
		}

		[Fact]
		public void CourseDownloadFetchesTheCourseBundlesFromTheBundleServerAndTheHoleThenLoadsFromThem()
		{
			int port = FreePort();
			// The bundle server listens on a free loopback port and serves bundles under
			// /bundles/.
			GameServerHost server = new GameServerHost(port);
			server.Start();
			Environment.SetEnvironmentVariable(BundleConfig.kBundleUrlSetting, server.Url + "/bundles/");
			try
			{
				// The flow service is created so that the context DownloadLevel asks for can be
				// read back.
				UnityService<GameFlowService>.Instantiate();
				Engine.Run(1, 0.1f);
				LevelInfo level = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(20);
				DownloadResult result = DownloadResult.Unknown;
				UnityService<LevelDownloader>.Instance.OnDownloadCompleted += r => result = r;
				DownloadCourseMenu menu = null;
				uint requested = 0;

				// As the gear-up menu's Ready does for a hole that is not built in.
				UnityService<LevelDownloader>.Instance.DownloadLevel(level);
				DateTime deadline = DateTime.UtcNow.AddSeconds(20);
				while (result == DownloadResult.Unknown)
				{
					Assert.True(DateTime.UtcNow < deadline, "the download did not end");
					Engine.Run(1, 0.1f);
					// The menu is built only once, on the first frame where the next context is
					// DownloadCourse.
					if (menu == null && UnityService<GameFlowService>.Instance.GetNextContextUid(GameFlowContextGroup.kContextGroupID) == (uint)GameFlowContextGroup.ContextID.DownloadCourse)
					{
						// The download screen asked for: its scene's menu, slid in by its context.
						menu = NewMenu<DownloadCourseMenu>();
						menu.InputSelected += (sender, args) => { requested = args.ContextID; return true; };
						menu.SetInputEnabled(true);
						menu.SendMessage("OnAnimTweenInFinished");
					}
					System.Threading.Thread.Sleep(2);
				}
				// The extra frames after success let the menu make its request for the Loading
				// context.
				Engine.Run(20, 0.05f);

				Assert.Equal(DownloadResult.Succeeded, result);
				Assert.Equal((uint)GameFlowContextGroup.ContextID.Loading, requested);

				// The hole now loads from the downloaded bundles, with the bundle server gone.
				server.Stop();
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo = level;
				LevelLauncher launcher = new GameObject("LevelLauncher").AddComponent<LevelLauncher>();
				// The wait is capped at 200 frames; the IsReady assertion below reports a launcher
				// that is still not ready.
				for (int frame = 0; frame < 200 && !launcher.IsReady(); frame++)
				{
					Engine.Run(1, 0.1f);
					System.Threading.Thread.Sleep(2);
				}
				Assert.True(launcher.IsReady());
				Assert.True(UnityService<BundleLibrary>.Instance.GetBundleInfo("Hole20", false).IsLoaded);
				Assert.All(launcher.LightMapArray, lightmap => Assert.NotNull(lightmap.lightmapFar));
				Assert.NotNull(launcher.RenderSettingsObj.GetComponent<CourseRenderSettings>());
				Assert.NotNull(launcher.SkyBoxMaterial);

				// The course's next hole, started as the gear-up menu's Ready does, is already on
				// the device.
				LevelInfo nextLevel = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(21);
				// The handler attached earlier still writes into result, so resetting it is enough
				// to wait for the next download.
				result = DownloadResult.Unknown;
				UnityService<LevelDownloader>.Instance.DownloadLevel(nextLevel);
				for (int frame = 0; frame < 200 && result == DownloadResult.Unknown; frame++)
				{
					Engine.Run(1, 0.1f);
					System.Threading.Thread.Sleep(2);
				}
				Assert.Equal(DownloadResult.Succeeded, result);
				// The first launcher is destroyed before a second is created for the next hole.
				UnityEngine.Object.Destroy(launcher.gameObject);
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo = nextLevel;
				launcher = new GameObject("LevelLauncher").AddComponent<LevelLauncher>();
				for (int frame = 0; frame < 200 && !launcher.IsReady(); frame++)
				{
					Engine.Run(1, 0.1f);
					System.Threading.Thread.Sleep(2);
				}
				Assert.True(launcher.IsReady());
				Assert.True(UnityService<BundleLibrary>.Instance.GetBundleInfo("Hole21", false).IsLoaded);
			}
			finally
			{
				server.Stop();
				Environment.SetEnvironmentVariable(BundleConfig.kBundleUrlSetting, null);
			}
		}
	}
}
