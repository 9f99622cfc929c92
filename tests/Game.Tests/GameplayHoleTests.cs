// Kept out of the build until GolfProjectile, RollingPath and ScoreManager build, which needs
// nearly every file of the game (see the gameplay report): define GAMEPLAY_BUILDS, or drop this
// guard, once they are in the build. The score test also needs the profile to load (localized
// club and ball names, the objectives text asset).
#if GAMEPLAY_BUILDS
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Playing a hole: the flight of a drive, a putt rolling to the cup and the score of the hole,
	/// through the game's own classes.
	/// </summary>
	[Collection("Engine")]
	public class GameplayHoleTests
	{
		private const float kStep = 0.02f;

		public GameplayHoleTests()
		{
			Engine.Reset();
		}

		[Fact]
		public void DriveWithMorePowerFliesFarther()
		{
			Assert.True(Carry(45f, Vector3.zero) > Carry(35f, Vector3.zero) + 20f);
		}

		[Fact]
		public void WindAgainstTheShotShortensTheDrive()
		{
			Wind headWind = new Wind();
			headWind.SetWind(new Vector3(0f, 0f, -6f));
			Assert.True(Carry(40f, headWind.WindDirectionalForce) < Carry(40f, Vector3.zero) - 20f);
		}

		[Theory]
		[InlineData(0.95f, true)]
		[InlineData(0.8f, false)]
		[InlineData(1.2f, false)]
		public void PuttSinksOnAFlatGreenOnlyWithTheRightStrength(float speed, bool sinks)
		{
			Hole hole = new GameObject("hole").AddComponent<Hole>();
			hole.Init(new Vector3(0f, 0f, 4f));

			Assert.Equal(sinks, PuttReachesTheCup(hole, speed));
		}

		[Theory]
		[InlineData(3, ScoreManager.Score.Birdie)]
		[InlineData(4, ScoreManager.Score.Par)]
		[InlineData(5, ScoreManager.Score.Bogey)]
		public void ScoreNamesTheStrokesAgainstPar(int strokes, ScoreManager.Score expected)
		{
			string previousDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
			string dataPath = Path.Combine(Path.GetTempPath(), "GameplayHoleTests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
			try
			{
				UnityService<PersistentManager>.Instance.LoadPlayers();
				UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
				LevelInfo level = new LevelInfo();
				level.Par = 4;
				UnityService<TransientDataManager>.Instance.CurrentLevelInfo = level;
				TerrainManager terrain = new GameObject("terrain").AddComponent<TerrainManager>();
				terrain.SetActiveCurrentGround(new GameObject("ball").AddComponent<Ball>());
				terrain.CurrentGround.type = TerrainManager.GroundType.Green;

				ScoreManager score = UnityService<ScoreManager>.Instance;
				score.NewCourse(new int[] { 4 });
				for (int shot = 0; shot < strokes; shot++)
				{
					score.AddShot(10f);
				}
				score.SetFinalScore();

				Assert.Equal(expected, score.FinalScoreForLevel);
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_DATA_PATH", previousDataPath);
				if (Directory.Exists(dataPath))
				{
					Directory.Delete(dataPath, true);
				}
			}
		}

		/// <summary>
		/// Carry of a drive with the driver at launch speed speed, stepped as the aiming curve and
		/// the club curves step it until it lands back at its start height.
		/// </summary>
		private static float Carry(float speed, Vector3 wind)
		{
			Club driver = new GameObject("driver").AddComponent<Club>();
			driver.LoftAngle = 10.5f;
			driver.HeadMass = 0.2f;
			GolfProjectile flight = new GolfProjectile();
			flight.SetupGameInfoForPrecalculation(driver);
			flight.InitGolf(Vector3.zero, new Vector3(0f, 0f, 200f), speed, 0f, wind, 0f, 0f);
			do
			{
				flight.UpdateLocationAndVelocity(kStep);
			}
			while (flight.Position.y >= 0f);
			return flight.Position.z;
		}

		/// <summary>
		/// Rolls a putt toward the hole on a flat green the way the ball rolls it, braking and pulled
		/// by the cup. It reaches the cup when it comes within kSuckBallDistance of it slower than
		/// kSuckBallSpeedMin, where the ball lets go of its brake and the cup takes it.
		/// </summary>
		private static bool PuttReachesTheCup(Hole hole, float speed)
		{
			GroundSetting green = new GroundSetting();
			green.Friction = 0.5f;
			RollingPath roll = new RollingPath();
			roll.InitRolling(Vector3.zero, Vector3.forward * speed, 0f, 1f);
			for (int step = 0; step < 5000 && (step == 0 || roll.Velocity != Vector3.zero); step++)
			{
				Vector3 toHole = hole.CachedTransform.position - roll.Position;
				bool nextToCup = toHole.magnitude <= PhysicsConst.kSuckBallDistance && roll.Velocity.magnitude <= PhysicsConst.kSuckBallSpeedMin;
				if (nextToCup)
				{
					return true;
				}
				roll.SetBreak(true);
				roll.EnableEffectForce(toHole.magnitude, toHole.normalized);
				roll.SetFloorInfo(Vector3.up, green.GetActualFriction(), 0f, 0f, green.GravityMultiplier);
				roll.UpdateLocationAndVelocity(kStep * PhysicsConst.kRollingTimeScaleMultiplier);
			}
			return false;
		}
	}
}
#endif
