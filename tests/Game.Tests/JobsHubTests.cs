using System;
using System.IO;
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
		private readonly string _dataPath;
		private readonly string _previousDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

		public JobsHubTests()
		{
			_dataPath = Path.Combine(Path.GetTempPath(), "JobsHubTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(_dataPath);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", _dataPath);
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
		}

		public void Dispose()
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", _previousDataPath);
			Directory.Delete(_dataPath, true);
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
	}
}
