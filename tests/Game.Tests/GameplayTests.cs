using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Playing a hole: the flight of a drive, a putt rolling to the cup, the score of the hole, and
	/// the fly-through and terrain it rests on, through the game's own classes.
	/// </summary>
	[Collection("Engine")]
	public class GameplayTests
	{
		private const float kStep = 0.02f;

		public GameplayTests()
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
			using (new TestDataFolder())
			{
				UnityService<AssetDownloader>.Instance.Reset();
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
		}

		[Fact]
		public void LandingOnTheGreenPaysTheBandOfAnEntryInYards()
		{
			using (new TestDataFolder())
			{
				UnityService<AssetDownloader>.Instance.Reset();
				UnityService<PersistentManager>.Instance.LoadPlayers();
				UnityService<ScoreManager>.Instance.NewCourse(new int[] { 4 });
				ScoreBonusLandGreen closest = UnityService<ScoreBonusManager>.Instance.ScoreBonusData.LandOnGreen[0];
				closest.Units = ScoreBonusLandGreen.DistanceUnits.Yards;
				try
				{
					// Two yards from the pin on a birdie chance, as the HUD passes it: inside the
					// 0 to 3 yards band.
					string bonus = UnityService<ScoreBonusManager>.Instance.SetLandOnGreenScore(2f, TerrainManager.GroundType.Green, ScoreManager.Score.Birdie);

					Assert.Equal(closest.ScoreValue.ToString(), bonus);
				}
				finally
				{
					closest.Units = ScoreBonusLandGreen.DistanceUnits.Feet;
				}
			}
		}

		[Fact]
		public void FlyThroughCameraPassesItsNodesAndCallsBackAtTheEnd()
		{
			GameObject nodes = new GameObject("spline");
			for (int i = 0; i < 3; i++)
			{
				GameObject node = new GameObject("node" + i);
				node.transform.parent = nodes.transform;
				node.transform.position = new Vector3(0f, 10f, 50f * i);
			}
			GameObject camera = new GameObject("camera");
			SplineInterpolator interpolator = camera.AddComponent<SplineInterpolator>();
			SplineController controller = camera.AddComponent<SplineController>();
			controller.SplineRoot = nodes;
			controller.Duration = 2f;
			controller.OrientationMode = SplineController.OrientationModes.Tangent;
			controller.AutoStart = false;
			controller.HideOnExecute = false;
			bool done = false;
			Engine.Run(1, 0.02f);

			// As the fly-through camera starts it.
			controller.Start();
			interpolator.SetupInterpolator(() => done = true, true);
			interpolator.StartInterpolation(SplineInterpolator.WrapModes.Once);
			Engine.Run(50, 0.02f);

			Assert.True((camera.transform.position - new Vector3(0f, 10f, 50f)).magnitude < 0.01f);
			Assert.True(camera.transform.forward.z > 0.99f);
			Assert.False(done);

			Engine.Run(51, 0.02f);
			Assert.True(done);
			Assert.False(interpolator.IsRunning());
			Assert.True((camera.transform.position - new Vector3(0f, 10f, 100f)).magnitude < 0.01f);
		}

		[Fact]
		public void TerrainMeshIsCutIntoTilesEachWithItsOwnVertices()
		{
			// Two quads, one in each 10 x 10 tile, sharing the edge at x = 10.
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] { new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), new Vector3(0f, 0f, 10f), new Vector3(20f, 0f, 0f), new Vector3(20f, 0f, 10f) };
			mesh.colors = new Color[] { Color.red, Color.green, Color.blue, Color.white, Color.black, Color.yellow };
			mesh.triangles = new int[] { 0, 2, 1, 0, 3, 2, 1, 5, 4, 1, 2, 5 };

			System.Collections.Generic.List<Mesh> tiles = new SplitMesh(new Vector2(10f, 10f)).Split(mesh, new ProgressBar("Split"));

			Assert.Equal(2, tiles.Count);
			Assert.Equal(4, tiles[1].vertices.Length);
			Assert.Equal(6, tiles[1].triangles.Length);
			Assert.Equal(new Vector3(20f, 0f, 10f), tiles[1].vertices[tiles[1].triangles[1]]);
			Assert.Equal(Color.yellow, tiles[1].colors[tiles[1].triangles[1]]);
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
