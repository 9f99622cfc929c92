using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Jobs of a hole in play: the drive, power-ups, the end of the hole, the tally and the
	/// replay, through the managers and menus the game calls for them.
	/// </summary>
	[Collection("Engine")]
	public class JobsPlayTests : IDisposable
	{
		private const float kStep = 0.02f;

		private readonly TestDataFolder _data;

		public JobsPlayTests()
		{
			Engine.Reset();
			_data = new TestDataFolder();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
		}

		public void Dispose()
		{
			Engine.Reset();
			_data.Dispose();
		}

		[Fact]
		public void DriveGoesFromWaitThroughInputPullAndShootingToDone()
		{
			Level(TerrainManager.GroundType.Tee);
			DriveStateMachine drive = ManagerSingleton<SimulationManager>.Instance.GetComponentInChildren<DriveStateMachine>();
			Engine.Run(1, kStep);
			ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
			Assert.IsType<StateWait>(drive.CurrentState);
			Engine.Run(1, kStep);
			Assert.IsType<StateWaitForInput>(drive.CurrentState);

			Vector2 ball = PressOnTheBall();
			Assert.IsType<StatePull>(drive.CurrentState);

			// The pull back, held a second, then released: the aim circle comes up and is tapped.
			Finger(ball + new Vector2(0f, -150f), GestureRecognitionState.InProgress);
			Engine.Run(50, kStep);
			Finger(ball + new Vector2(0f, -150f), GestureRecognitionState.Ended);
			Engine.Run(120, kStep);
			Assert.IsType<StateAim>(drive.CurrentState);
			// The tap comes as the growing ball fills the perfect ring.
			BallAimCtrl aim = ManagerSingleton<BallAimCtrl>.Instance;
			while (aim.BallIndicator.transform.localScale.x < aim.PerfectSnapSize)
			{
				Engine.Run(1, kStep);
			}
			Vector2 ring = ManagerSingleton<HUDController>.Instance.CameraUI.WorldToScreenPoint(aim.TargetCircle.transform.position);
			Finger(ring, GestureRecognitionState.InProgress);
			aim.OnPress(true);
			Finger(ring, GestureRecognitionState.Ended);
			Engine.Run(60, kStep);
			Assert.IsType<StateShooting>(drive.CurrentState);

			// The swing the golfer asked for plays, and hits the ball halfway through.
			Golfer golfer = ManagerSingleton<Golfer>.Instance;
			golfer.GolferAnimator.Play(golfer.CurAnimState.ToString(), 0, 0f);

			Engine.Run(1500, kStep);
			Assert.IsType<StateDone>(drive.CurrentState);
			Assert.True(Ball.Instance.CachedTransform.position.z > 30f);
		}

		[Fact]
		public void AVersusTurnsReplayDataPlaysBackInAFreshReplayHoleToTheRecordedRest()
		{
			// The turn: a drive played and recorded until the ball rests, and the hole's game over
			// crunching the replay for the versus turn, whose data packs it.
			LevelInfo level = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(1);
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo = level;
			Level(TerrainManager.GroundType.Tee);
			new GameObject("game started").AddComponent<SimulationGameStarted>();
			new GameObject("ready").AddComponent<SimulationReady>();
			new GameObject("game over").AddComponent<SimulationGameOver>();
			ReplayManager replay = ManagerSingleton<ReplayManager>.Instance;
			Engine.Run(1, kStep);
			ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
			replay.SetShotParameters(0.5f, new Vector3(0f, 0f, 100f), new Vector3(0f, 0f, 100f));
			ManagerSingleton<SimulationManager>.Instance.Launch(new Vector3(0f, 0f, 100f), 0f, 0f, 1f);
			Engine.Run(600, kStep);
			Vector3 rest = Ball.Instance.CachedTransform.position;
			replay.StopRecording();
			UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
			ManagerSingleton<SimulationManager>.Instance.GameOver();
			string turnData = ReplayDataUtils.GetDeflatedBase64(UnityService<TransientDataManager>.Instance.CurrentLevelReplay);

			// The opponent's hole: loaded afresh in replay mode with the replay read from the turn's
			// data, as the versus menu starts it; its intro ends and the game starts.
			Engine.Reset();
			UnityService<AssetDownloader>.Instance.Reset();
			UnityService<PersistentManager>.Instance.LoadPlayers();
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo = level;
			LevelReplay turn = ReplayDataUtils.GetReplayFromDeflatedBase64(turnData);
			// The turn shows the opponent's golfer as it was dressed.
			Assert.Equal(UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts().TopId, turn.GolferCustomization.PlayerParts.TopId);
			UnityService<TransientDataManager>.Instance.CurrentLevelReplay = turn;
			UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Replay;
			Level(TerrainManager.GroundType.Tee);
			new GameObject("game started").AddComponent<SimulationGameStarted>();
			new GameObject("ready").AddComponent<SimulationReady>();
			replay = ManagerSingleton<ReplayManager>.Instance;
			Engine.Run(2, kStep);
			ManagerSingleton<SimulationManager>.Instance.GameStarted();
			Engine.Run(30, kStep);
			Golfer golfer = ManagerSingleton<Golfer>.Instance;
			golfer.GolferAnimator.Play(golfer.CurAnimState.ToString(), 0, 0f);
			Engine.Run(60, kStep);
			Assert.True(Ball.Instance.CachedTransform.position.z > 5f);
			Assert.NotEqual(rest, Ball.Instance.CachedTransform.position);

			for (int frame = 0; frame < 1000 && !replay.ReplayDone; frame++)
			{
				Engine.Run(1, kStep);
			}
			Assert.True(replay.ReplayDone);
			Assert.Equal(rest, Ball.Instance.CachedTransform.position);
		}

		[Fact]
		public void SinkingThePuttRecordsTheBestScoreAndTheParStarAndTheFlowGoesToTheTally()
		{
			using (BootedGame game = new BootedGame())
			{
				GameFlowService flow = BootedPastTheTutorial(game);
				PlayerScore score = UnityService<PersistentManager>.Instance.ProfilePlayerScore;
				PuttTowardTheCup(2f, () => BackToTheHole(flow));

				Assert.True(Ball.Instance.IsInsideHole);
				Assert.Equal(ScoreManager.Score.HoleInOne, UnityService<ScoreManager>.Instance.FinalScoreForLevel);
				Assert.Equal(1, score.GetBestLevelShots(1));
				Assert.True(score.GetObjectivesEarnedPerLevel(1)[0]);

				// The sink's effects, then the golfer's emotion; once it has played, the flow leaves the hole.
				Golfer golfer = ManagerSingleton<Golfer>.Instance;
				for (int frame = 0; frame < 500 && flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID) != GameFlowContextGroup.ContextID.Tally; frame++)
				{
					if (golfer.CurAnimState == Golfer.AnimState.Emotion && golfer.GolferAnimator.GetCurrentAnimatorStateInfo(0).nameHash != Animator.StringToHash("Emotion"))
					{
						golfer.GolferAnimator.Play(Golfer.AnimState.Emotion.ToString(), 0, 0f);
					}
					Engine.Run(1, kStep);
				}
				Assert.Equal(GameFlowContextGroup.ContextID.Tally, flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID));
			}
		}

		/// <summary>
		/// The game booted to its hole loading, for a player past the tutorial; the player steps
		/// out to the shop, as the hole's power-up menu sends a player short of coins.
		/// </summary>
		private static GameFlowService BootedPastTheTutorial(BootedGame game)
		{
			Assert.Equal(GameFlowContextGroup.ContextID.Loading, game.Boot(LoadingMenuRoot));
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetHasCompletedFtue();
			GameFlowService flow = UnityService<GameFlowService>.Instance;
			flow.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.IAPShop);
			Engine.Run(3, kStep);
			Assert.Equal(GameFlowContextGroup.ContextID.IAPShop, flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID));
			return flow;
		}

		/// <summary>
		/// Back from the shop to the loaded hole, which the flow plays on.
		/// </summary>
		private static void BackToTheHole(GameFlowService flow)
		{
			flow.RequestBackTransition(GameFlowContextGroup.kContextGroupID);
			Engine.Run(3, kStep);
			Assert.Equal(GameFlowContextGroup.ContextID.Loading, flow.GetCurrentContext(GameFlowContextGroup.kContextGroupID));
		}

		/// <summary>
		/// The loading scene's menu root, which the hole's loading reads from its first frame.
		/// </summary>
		private static void LoadingMenuRoot()
		{
			if (GameObject.FindGameObjectWithTag(GameConst.kTagMenu) == null)
			{
				GameObject root = new GameObject("LoadingMenu");
				root.tag = GameConst.kTagMenu;
				UnityEngine.Object.DontDestroyOnLoad(root);
			}
		}

		[Fact]
		public void APuttTooWeakStopsShortAndTheHoleIsNotFinished()
		{
			PuttTowardTheCup(0.4f);

			Assert.False(Ball.Instance.IsInsideHole);
			Assert.True(Ball.Instance.CachedTransform.position.z < 1.7f);
			Assert.Equal(ScoreManager.Score.none, UnityService<ScoreManager>.Instance.FinalScoreForLevel);
			Assert.Equal(0, UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(1));
		}

		/// <summary>
		/// On a flat green of level 1, the ball putted straight at the cup 2 m ahead with the force;
		/// the frames run until it stops, and two more for the end of the shot. The flow's part, if
		/// any, is done once the hole is there.
		/// </summary>
		private static void PuttTowardTheCup(float force, Action flow = null)
		{
			LevelInfo level = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(1);
			UnityService<TransientDataManager>.Instance.SetupLevel(level, TransientDataManager.GameMode.SinglePlayer);
			UnityService<ScoreManager>.Instance.NewCourse(new int[] { level.Par });
			Level(TerrainManager.GroundType.Green);
			ManagerSingleton<Hole>.Instance.Init(new Vector3(0f, 0f, 2f));
			new GameObject("ready").AddComponent<SimulationReady>();
			new GameObject("shot ended").AddComponent<SimulationShotEnded>();
			new GameObject("game over").AddComponent<SimulationGameOver>();
			// The cup's trigger, which the engine reports the ball entering.
			GameObject cup = new GameObject("HoleInterior");
			cup.layer = GameConst.kHoleInteriorLayerMask;
			cup.transform.position = ManagerSingleton<Hole>.Instance.CachedTransform.position;
			SphereCollider cupTrigger = cup.AddComponent<SphereCollider>();
			cupTrigger.radius = 0.1f;
			cupTrigger.isTrigger = true;
			flow?.Invoke();
			Engine.Run(1, kStep);

			ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
			ManagerSingleton<SimulationManager>.Instance.Putt(Vector3.forward, force);
			for (int frame = 0; frame < 500 && Ball.Instance.Velocity != Vector3.zero; frame++)
			{
				Engine.Run(1, kStep);
			}
			Engine.Run(2, kStep);
		}

		[Fact]
		public void TallyAndScoreCardShowTheStrokesAgainstParAndShareIsNotOfferedWithNobodySignedIn()
		{
			LevelInfo level = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(1);
			UnityService<TransientDataManager>.Instance.SetupLevel(level, TransientDataManager.GameMode.SinglePlayer);
			Level(TerrainManager.GroundType.Green);
			// The hole is played in one stroke under par.
			ScoreManager score = UnityService<ScoreManager>.Instance;
			score.NewCourse(new int[] { level.Par });
			for (int shot = 0; shot < level.Par - 1; shot++)
			{
				score.AddShot(10f);
			}
			score.SetFinalScore();

			TallyMenu tally = Build<TallyMenu>(t =>
			{
				t.FullStars = Children<UISprite>(t.gameObject, 3);
				t.Checkmarks = Children<UISprite>(t.gameObject, 3);
				t.CoinIcons = Children<UISprite>(t.gameObject, 3);
				t.CoinLabels = Children<UILabel>(t.gameObject, 3);
				t.ObjectiveLabels = Children<UILabel>(t.gameObject, 3);
				t.FbSharedButtons = Children<FacebookShareButton>(t.gameObject, 2);
				t.DailyRewards = Child<DailyRewardsTable>(t.gameObject);
				t.EndOfHoleResult = Child<EndOfHoleResultMenu>(t.gameObject);
				t.CourseTexture = Child<CourseTextureSwitcher>(t.gameObject);
			});
			ScoreCardManager card = Build<ScoreCardManager>(c =>
			{
				c.MapInfo = Add<MapLevelController>(c.gameObject);
				foreach (string column in new string[] { "idForHole", "parForHole", "scoreForHole" })
				{
					for (int hole = 1; hole <= 18; hole++)
					{
						Child<UILabel>(c.gameObject).name = column + hole.ToString("00");
					}
				}
			});
			Engine.Run(1, kStep);

			Assert.Equal(score.GetFinalScoreDescription(), tally.Score.text);
			Assert.Equal("1", tally.HoleNumber.text);
			Assert.False(tally.FbSharedButtons[0].gameObject.activeSelf);
			Assert.Equal("-1", GameObject.Find("scoreForHole01").GetComponent<UILabel>().text);
			Assert.Equal(level.Par.ToString(), GameObject.Find("parForHole01").GetComponent<UILabel>().text);
		}

		[Fact]
		public void ARankedFirstHoleLeftUnfinishedCostsOneRankBall()
		{
			// A competitive player with three balls starts a new ranked match: no match id yet,
			// no opponent, and the hole ends without the ball sunk.
			PlayerStats stats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
			stats.RankLevel = 20;
			stats.SetRankBallsCollected(3);
			WWWPlayer.TurnBasedMatchCreationData creationData = new WWWPlayer.TurnBasedMatchCreationData();
			creationData.IsRandomOpponent = true;
			creationData.LevelsToPlay.Add(1);
			UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData = creationData;
			LevelInfo level = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(1);
			UnityService<TransientDataManager>.Instance.SetupLevel(level, TransientDataManager.GameMode.Versus);
			UnityService<TransientDataManager>.Instance.CurrentVersusMode = TransientDataManager.VersusMode.Ranked;
			Build<SimulationStats>();

			Build<EndOfHoleResultMenu>(m =>
			{
				m.P1Avatar = Add<WebImageDisplay>(Child<Transform>(m.gameObject).gameObject);
				m.P2Avatar = Add<WebImageDisplay>(Child<Transform>(m.gameObject).gameObject);
				m.FbSharedButtons = Children<FacebookShareButton>(m.gameObject, 2);
			});

			Assert.Equal(20, stats.RankLevel);
			Assert.Equal(2, stats.RankBallsCollected);
		}

		[Fact]
		public void AQuickPullReleasedIsCancelledWithoutAShot()
		{
			Level(TerrainManager.GroundType.Tee);
			DriveStateMachine drive = ManagerSingleton<SimulationManager>.Instance.GetComponentInChildren<DriveStateMachine>();
			Engine.Run(1, kStep);
			ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
			Engine.Run(1, kStep);
			Vector2 ball = PressOnTheBall();

			Finger(ball + new Vector2(0f, -150f), GestureRecognitionState.InProgress);
			Finger(ball + new Vector2(0f, -150f), GestureRecognitionState.Ended);
			Engine.Run(3, kStep);

			Assert.IsType<StateWaitForInput>(drive.CurrentState);
			Assert.False(Ball.Instance.Launched);
		}

		[Fact]
		public void PowerUpChosenInTheMenuIsTakenFromTheInventoryAndLengthensTheShot()
		{
			PowerUpInventory inventory = UnityService<PersistentManager>.Instance.ProfilePowerUpInventory;
			inventory.Add(PowerUpType.PowerShot, 2);
			Level(TerrainManager.GroundType.Fairway);
			ClubSet clubs = ClubSet.Instance;
			float range = clubs.GetLongestClubRange();
			new GameObject("shot started").AddComponent<SimulationShotStarted>();
			PowerUpMenu menu = PowerUpMenu();

			TapThePowerUpButton(menu);
			menu.SetFocusItem(PowerUpType.PowerShot);
			Assert.Equal("Power Shot", menu.PowerUpName.text);
			menu.OnPowerUpSelected();
			// The shot starts: the power-ups in use are taken from the inventory.
			ManagerSingleton<SimulationManager>.Instance.Launch(new Vector3(0f, 0f, 100f), 0f, 0f, 1f);

			Assert.Equal(1, inventory.GetQuantity(PowerUpType.PowerShot));
			Assert.Equal(range * 1.25f, clubs.GetLongestClubRange(), 3);
		}

		/// <summary>
		/// Once the drive camera has settled, a finger goes down on the ball and moves down, which
		/// starts a pull; gives the ball's screen position.
		/// </summary>
		private static Vector2 PressOnTheBall()
		{
			Engine.Run(60, kStep);
			Vector2 ball = ManagerSingleton<CameraController>.Instance.CachedCamera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
			Finger(ball, GestureRecognitionState.InProgress);
			Engine.Run(1, kStep);
			Finger(ball + new Vector2(0f, -10f), GestureRecognitionState.InProgress);
			Engine.Run(2, kStep);
			return ball;
		}

		/// <summary>
		/// A finger on the screen, as the gesture plug-in reports it.
		/// </summary>
		private static void Finger(Vector2 position, GestureRecognitionState state)
		{
			Gesture gesture = new Gesture();
			gesture.Position = position;
			gesture.State = state;
			FingerGestures.FireEvent(gesture);
		}

		[Fact]
		public void OnTheGreenNoPowerUpCanBeChosenBeforeTheFirstShot()
		{
			PowerUpInventory inventory = UnityService<PersistentManager>.Instance.ProfilePowerUpInventory;
			inventory.Add(PowerUpType.PowerShot, 1);
			inventory.Add(PowerUpType.Mulligan, 1);
			Level(TerrainManager.GroundType.Green);
			PowerUpMenu menu = PowerUpMenu();

			TapThePowerUpButton(menu);
			menu.SetFocusItem(PowerUpType.PowerShot);
			menu.OnPowerUpSelected();

			Assert.False(ManagerSingleton<PowerUpManager>.Instance.HasPowerUpActivated());
			Assert.Equal(1, inventory.GetQuantity(PowerUpType.PowerShot));
			Assert.Equal(1, inventory.GetQuantity(PowerUpType.Mulligan));
		}

		#region Scene
		/// <summary>
		/// The objects of a level scene that the jobs touch, each with the widgets its scene fills.
		/// </summary>
		private static void Level(TerrainManager.GroundType ground)
		{
			Build<CameraController>(c =>
			{
				c.gameObject.AddComponent<Camera>();
				c.transform.position = new Vector3(0f, 2f, -6f);
				Add<DriveCameraState>(c.gameObject).State = CameraState.Drive;
				Add<PuttingCameraState>(c.gameObject).State = CameraState.Putting;
			});
			Build<HUDController>(h =>
			{
				h.ChipPuttButton.AddComponent<UIButtonMessage>();
				Child<UILabel>(h.ChipPuttButton);
				UIButtonMessage powerUpMessage = h.PowerUpButton.AddComponent<UIButtonMessage>();
				powerUpMessage.target = h.gameObject;
				powerUpMessage.functionName = "OnPowerUpClick";
				Add<HUDPowerUpButton>(h.PowerUpButton);
				h.FadeOutTexture.material = new Material();
				// NGUI's camera: one unit is half the screen's height.
				h.CameraUI.orthographic = true;
				h.CameraUI.orthographicSize = 1f;
				foreach (GameObject feedback in new GameObject[] { h.AimFeedbackEarly, h.AimFeedbackLate, h.AimFeedbackMissed, h.AimFeedbackGood, h.AimFeedbackPerfect })
				{
					Child<UILabel>(feedback).name = "Label";
				}
			});
			// The ball comes before the simulation, as the level creates them, so it moves first in a physics step.
			Build<Ball>(b =>
			{
				b.BallMesh.gameObject.AddComponent<MeshRenderer>();
				b.BallMesh.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
				// The ball's body, for which the engine reports the triggers its mesh's collider enters.
				b.gameObject.AddComponent<Rigidbody>();
				b.Curve = Child<Transform>(b.gameObject).gameObject.AddComponent<BallCurve>();
				LineRenderer line = new GameObject("Line").AddComponent<LineRenderer>();
				line.material.mainTexture = new Texture2D();
				b.Curve._lineRendererObjectPrefab = line.gameObject;
			});
			Build<SimulationManager>(m =>
			{
				GameObject shots = Child<Transform>(m.gameObject).gameObject;
				Add<DriveManager>(shots);
				Add<DriveStateMachine>(shots);
				Add<PuttingManager>(shots);
				Add<PuttingStateMachine>(shots);
			});
			Build<FlagFeedback>();
			Build<AimDistance>();
			Build<BallAimCtrl>(a =>
			{
				a.BallIndicator = Child<UIBall3DIndicator>(a.gameObject);
				a.BallIndicator.gameObject.AddComponent<MeshRenderer>();
				a.ClickFx.AddComponent<ParticleSystem>();
				a.PerfectFx.AddComponent<ParticleSystem>();
				a.PerfectSnapSize = 100f;
			});
			Build<PuttingTarget>();
			Build<GridTarget>();
			Build<HoleTarget>();
			Build<Golfer>(g =>
			{
				g.gameObject.AddComponent<Animator>();
				foreach (string joint in new string[] { "joint_Pelvis_01", "joint_ToeLT_01", "joint_ToeRT_01" })
				{
					Child<Transform>(g.gameObject).name = joint;
				}
				// The golfer's animation prefab: a state script for each animation of a hole.
				GameObject anim = new GameObject("GolferAnim");
				anim.AddComponent<GolferAnimSetting>();
				AnimState<DriveSetupAnimState>(anim, Golfer.AnimState.DriveSetup);
				AnimState<DriveStandAnimState>(anim, Golfer.AnimState.DriveStand);
				AnimState<DriveStandInAnimState>(anim, Golfer.AnimState.DriveStandIn);
				AnimState<SmallChipAnimState>(anim, Golfer.AnimState.SmallChip).MaxDistance = 10f;
				AnimState<MediumChipAnimState>(anim, Golfer.AnimState.MediumChip).MaxDistance = 20f;
				AnimState<StrongChipAnimState>(anim, Golfer.AnimState.StrongChip).MaxDistance = 40f;
				AnimState<SwingAnimState>(anim, Golfer.AnimState.Swing).HitBallTime = 0.5f;
				AnimState<PuttSetupAnimState>(anim, Golfer.AnimState.PuttSetup);
				AnimState<PuttStandAnimState>(anim, Golfer.AnimState.PuttStand);
				AnimState<PuttInAnimState>(anim, Golfer.AnimState.PuttIn);
				EmotionAnimState emotion = AnimState<EmotionAnimState>(anim, Golfer.AnimState.Emotion);
				emotion.DefaultCameraTransform = Child<Transform>(anim);
				emotion.CameraTransforms = new System.Collections.Generic.List<EmotionAnimState.AnimTransformInfo>();
				g.GolferAnimPrefab = anim.transform;
			});
			Build<PauseMenu>(p => Child<Transform>(p.gameObject).name = "Objectives");
			Build<SimulationStats>();
			Build<AmbianceManager>();
			Build<PowerUpManager>();
			Build<ReplayManager>(r => Add<ReplayStateMachine>(r.gameObject));
			Build<GolfTarget>();
			Build<Hole>().Init(new Vector3(0f, 0f, 150f));
			GameObject holes = new GameObject("HolePositions");
			Child<Transform>(holes).name = "Easy1";
			holes.transform.GetChild(0).position = new Vector3(0f, 0f, 150f);
			Build<HolePositionManager>(h =>
			{
				h.EasyHolePositions = new System.Collections.Generic.List<Transform>();
				h.MediumHolePositions = new System.Collections.Generic.List<Transform>();
				h.HardHolePositions = new System.Collections.Generic.List<Transform>();
			});
			// A flat course of one ground, its collider given to the terrain as the level gives it.
			GameObject floor = new GameObject("Floor");
			floor.layer = GameConst.kFloorLayerMask;
			floor.AddComponent<MeshRenderer>();
			floor.AddComponent<TerrainPlayground>().GroundType = ground;
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[] { new Vector3(-500f, 0f, -500f), new Vector3(-500f, 0f, 500f), new Vector3(500f, 0f, 500f), new Vector3(500f, 0f, -500f) };
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
			MeshCollider collider = floor.AddComponent<MeshCollider>();
			collider.sharedMesh = mesh;
			TerrainManager terrain = Build<TerrainManager>(t =>
			{
				foreach (FieldInfo field in typeof(TerrainManager).GetFields())
				{
					if (field.FieldType == typeof(GroundProperty))
					{
						// A green's ball rolls far; elsewhere the grass holds it.
						GroundProperty property = new GroundProperty();
						property.Setting.Friction = field.Name == "GreenProperty" ? 0.5f : 3f;
						property.Setting.HorizontalBounciness = 0.5f;
						field.SetValue(t, property);
					}
				}
			});
			terrain.TerrainCollider = collider;
			terrain.StartTerrainManager();
			Ball.Instance.Spawn(terrain.GetAboveGroundPos(Vector3.zero, Ball.Instance.Radius));
			terrain.ForceUpdateCurrentGround(Ball.Instance, Ball.Instance.RawPosition);
			terrain.SetActiveCurrentGround(Ball.Instance);
			SimulationStats.Instance.Reset();
			// The hole's distance from the tee, as the level's setup measures it.
			SimulationStats.Instance.DistanceToHole = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude;
			ClubSet clubs = Build<ClubSet>(c =>
			{
				Club driver = new GameObject("Driver").AddComponent<Club>();
				driver.ClubId = Club.ClubIds.Driver;
				driver.ClubType = Club.ClubTypes.Wood;
				driver.Length = 200f;
				driver.LoftAngle = 10.5f;
				driver.HeadMass = 0.2f;
				Club putter = new GameObject("Putter").AddComponent<Club>();
				putter.ClubId = Club.ClubIds.Putter;
				putter.ClubType = Club.ClubTypes.Putter;
				putter.Length = 20f;
				// Off the tee, an iron takes the driver's place.
				Club iron = new GameObject("Iron5").AddComponent<Club>();
				iron.ClubId = Club.ClubIds.Iron5;
				iron.ClubType = Club.ClubTypes.Iron;
				iron.Length = 100f;
				c.Clubs = new Club[] { driver, iron, putter };
				c.WindRatioVsHeight = c.UpTimeScaleVsHeightRatio = c.DownTimeScaleVsHeightRatio = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
				// The club's curves as the game's curve tool saves them in the club set (launch
				// speed, apex and air time for a carry, in hundreds), from its flights at 10 to 40.
				foreach (FieldInfo field in typeof(Club.Coefficient).GetFields())
				{
					object value = Activator.CreateInstance(field.FieldType);
					if (value is Club.CurveData curve)
					{
						curve.Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.093f, 0.1f), new Keyframe(0.7f, 0.2f), new Keyframe(1.85f, 0.3f), new Keyframe(2.81f, 0.4f));
					}
					field.SetValue(driver.PrecalculatedCurve, value);
				}
				driver.PrecalculatedCurve.NoSpinApexHeight.Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.093f, 0.0042f), new Keyframe(0.7f, 0.041f), new Keyframe(1.85f, 0.184f), new Keyframe(2.81f, 0.486f));
				driver.PrecalculatedCurve.NoSpinAirTime.Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.093f, 0.0068f), new Keyframe(0.7f, 0.029f), new Keyframe(1.85f, 0.069f), new Keyframe(2.81f, 0.11f));
				driver.PrecalculatedCurve.NoSpinSpeedVsHeight.Add(new Club.DistanceCurveData());
				iron.PrecalculatedCurve = driver.PrecalculatedCurve;
			});
		}

		/// <summary>
		/// The power-up menu with one shop item and stock label for each power-up of the config,
		/// held by the HUD and its power-up button.
		/// </summary>
		private static PowerUpMenu PowerUpMenu()
		{
			PowerUpMenu menu = Build<PowerUpMenu>(m =>
			{
				m.BuyButton.AddComponent<UIImageButton>();
				Child<UISprite>(m.BuyButton);
				Child<UILabel>(m.BuyButton);
				m.PowerUpItems = new PowerUpShopItem[(int)PowerUpType.COUNT];
				m.PowerUpQuantities = new UILabel[(int)PowerUpType.COUNT];
				for (int i = 0; i < m.PowerUpItems.Length; i++)
				{
					m.PowerUpItems[i] = Child<PowerUpShopItem>(m.gameObject);
					Child<UISprite>(m.PowerUpItems[i].gameObject);
					m.PowerUpQuantities[i] = Child<UILabel>(m.gameObject);
				}
			});
			ManagerSingleton<HUDController>.Instance.PowerUpMenu = menu;
			ManagerSingleton<HUDController>.Instance.PowerUpButton.GetComponent<HUDPowerUpButton>().PowerUpMenu = menu;
			return menu;
		}

		/// <summary>
		/// The shot is prepared; once its wait for input shows the HUD's power-up button, the
		/// button is tapped and the menu opens.
		/// </summary>
		private static void TapThePowerUpButton(PowerUpMenu menu)
		{
			Engine.Run(1, kStep);
			ManagerSingleton<SimulationManager>.Instance.PrepareForNextShot();
			Engine.Run(30, kStep);
			ManagerSingleton<HUDController>.Instance.PowerUpButton.SendMessage("OnClick");
			Engine.Run(30, kStep);
			Assert.True(menu.IsOpened);
			Assert.True(menu.gameObject.activeSelf);
		}

		/// <summary>
		/// A component as its scene holds it: its object and widget fields (public or serialized)
		/// get objects of their own under it before it wakes, as the scene's saved values would (the
		/// game's own scripts among them are left to the test's fill), and its curves are flat.
		/// </summary>
		private static T Build<T>(Action<T> fill = null) where T : Component
		{
			GameObject owner = new GameObject(typeof(T).Name);
			owner.SetActive(false);
			T component = Add<T>(owner);
			if (fill != null)
			{
				fill(component);
			}
			owner.SetActive(true);
			return component;
		}

		/// <summary>
		/// Adds the component to an object that is not awake yet, with its widget fields filled.
		/// </summary>
		private static T Add<T>(GameObject owner) where T : Component
		{
			T component = owner.AddComponent<T>();
			for (Type type = typeof(T); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					if (!serialized || field.GetValue(component) as UnityEngine.Object != null)
					{
						continue;
					}
					if (field.FieldType == typeof(AnimationCurve) && field.GetValue(component) == null)
					{
						field.SetValue(component, new AnimationCurve());
					}
					else if (field.FieldType == typeof(GameObject))
					{
						field.SetValue(component, Child<Transform>(owner).gameObject);
					}
					else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.FieldType.Assembly != typeof(HUDController).Assembly)
					{
						field.SetValue(component, Child(owner, field.FieldType));
					}
				}
			}
			return component;
		}

		private static T AnimState<T>(GameObject prefab, Golfer.AnimState state) where T : BaseAnimState
		{
			T animState = Child<T>(prefab);
			animState.AnimState = state;
			animState.AnimName = state.ToString();
			return animState;
		}

		private static T[] Children<T>(GameObject parent, int count) where T : Component
		{
			T[] children = new T[count];
			for (int i = 0; i < count; i++)
			{
				children[i] = Child<T>(parent);
			}
			return children;
		}

		private static T Child<T>(GameObject parent) where T : Component
		{
			return (T)Child(parent, typeof(T));
		}

		private static Component Child(GameObject parent, Type type)
		{
			GameObject child = new GameObject(type.Name);
			child.transform.parent = parent.transform;
			return type == typeof(Transform) ? child.transform : child.GetComponent(type) ?? child.AddComponent(type);
		}
		#endregion Scene
	}
}
