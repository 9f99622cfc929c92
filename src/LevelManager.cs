using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level manager. Here you initialize objects from the level, and
/// Instantiate the required objects.
/// </summary>
public class LevelManager : ManagerSingleton<LevelManager>
{
	/// <summary>
	/// The level collider. Here we can also assign a
	/// TCollider-derived interface class.
	/// </summary>
    public Collider LevelCollider;
	
	/// <summary>
	/// The map path.
	/// </summary>
    public SplineController LevelPath;
	
	/// <summary>
	/// The left shots bounds of the play area.
	/// </summary>
	public SplineController LevelPathLeft;
	
	/// <summary>
	/// The right shots bounds of the play area.
	/// </summary>
	public SplineController LevelPathRight;
		
	/// <summary>
	/// The hole in the green.
	/// </summary>
    public Hole LevelHole;

	/// <summary>
	/// The level decorations.
	/// </summary>
    public GameObject LevelDecorations;
    /// <summary>
    /// The level objects.
    /// </summary>
    public GameObject LevelObjects;

    /// <summary>
    /// The hole position manager object.
    /// </summary>
    public GameObject HolePositionManagerObject;
    /// <summary>
    /// The hole position object.
    /// </summary>
    public GameObject HolePositionObject;

	/// <summary>
	/// The first camera trajectory through two tee points
	/// </summary>
	public GameObject CameraSplineShortTee;

	/// <summary>
	/// The second camera trajectory through two tee points
	/// </summary>
	public GameObject CameraSplineLongTee;
	
	/// <summary>
	/// The main camera.
	/// </summary>
	public CameraController MainCamera;

	/// <summary>
	/// The game controller.
	/// </summary>
	public HUDController HUDController;

	/// <summary>
	/// The aim controller.
	/// </summary>
	public UIRoot AimController;

	/// <summary>
	/// The terrain manager.
	/// </summary>
	public TerrainManager TerrainManager;

	/// <summary>
	/// The ball.
	/// </summary>
	public Ball Ball;

	/// <summary>
	/// The target that the player aims.
	/// </summary>
	public GolfTarget Target;
	
	/// <summary>
	/// The target that the player aims on green.
	/// </summary>
	public PuttingTarget PuttingTarget;

	/// <summary>
	/// The grid helper that shows during putting.
	/// </summary>
	public GridTarget GridTarget;

	/// <summary>
	/// The radius flag target that shows around the hole.
	/// </summary>
	public HoleTarget HoleTarget;
		
	/// <summary>
	/// The female golfer 3d model.
	/// </summary>
	public Golfer FemaleGolfer;
	/// <summary>
	/// The male golfer 3d model.
	/// </summary>
	public Golfer MaleGolfer;
	
	/// <summary>
	/// The club of the player.
	/// </summary>
	public ClubSet ClubSet;
	
	/// <summary>
	/// The manager that holds and keeps in simulation the ball at each frame.
	/// </summary>
	public SimulationManager SimulationManager;
	
	/// <summary>
	/// The level render settings. Render properties like
	/// fog mode, ambient lights, etc.
	/// </summary>
	public CourseRenderSettings LevelRenderSettings;

    /// <summary>
    /// The crows.
    /// </summary>
    public Transform Crows;

	/// <summary>
	/// The power up manager.
	/// </summary>
	public PowerUpManager PowerUpManager;

	/// <summary>
	/// The finger gestures manager.
	/// </summary>
	public FingerGestures FingerGesturesManager;

	/// <summary>
	/// The ambiance manager.
	/// </summary>
	public AmbianceManager AmbianceManagerPrefab;
	
	/// <summary>
	/// Enables the debug for the hole mirroring.
	/// </summary>
    public bool DebugIsMirror = false;
	
	/// <summary>
	/// The main camera.
	/// </summary>
	public Camera GameCamera { get; private set; }

	private Transform _cachedTransform;
	/// <summary>
	/// The cached transform of the LevelManager.
	/// </summary>
	public Transform CachedTransform
	{
		get
		{
			// Caches the transform on the first access.
			if (_cachedTransform == null)
				_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	/// <summary>
	/// The duration of the intro camera trajectory for a par 3 hole.
	/// </summary>
	public float IntroDurationPar3 = 5f;
	/// <summary>
	/// The duration of the intro camera trajectory for a par 4 hole.
	/// </summary>
	public float IntroDurationPar4 = 10f;
	/// <summary>
	/// The duration of the intro camera trajectory for a par 5 hole.
	/// </summary>
	public float IntroDurationPar5 = 15f;

	/// <summary>
	/// The distance between the camera and the hole when the intro
	/// has to be stopped.
	/// </summary>
	public float DistanceFromHoleToStopIntro = 7f;
	/// <summary>
	/// The distance between the camera and the hole when the slowdown intro
	/// has to be started.
	/// </summary>
	public float DistanceFromHoleToStartSlowSpeedIntro = 25f;
	/// <summary>
	/// The intro slowing step speed. This speed have to be
	/// less than the intro base speed.
	/// </summary>
	public float IntroSlowingStepSpeed = 1.5f;
	/// <summary>
	/// The intro slowing time divider.
	/// </summary>
	public float IntroSlowingTimeDivider = 5f;

	/// <summary>
	/// The intro offset on the y for the camera spline of certain holes.
	/// </summary>
	public float IntroYSplineOffset = 20f;

	/// <summary>
	/// The mirror pivot offset.
	/// </summary>
	public float MirrorPivotOffset = 470f;
	
	private Golfer _golferInstance;
	private GolferModelCustomization _golferModel;

	/// <summary>
	/// Bits are indexed by ReadyStatus values and are cleared in Awake.
	/// </summary>
	private Flags _ready = new Flags();
	/// <summary>
	/// The spawn point for created objects, (1000, 1000, 1000), used until each object positions
	/// itself.
	/// </summary>
	private Vector3 _initialisationPosition = Vector3.one * 1000f;

	/// <summary>
	/// The camera spline to follow object.
	/// </summary>
	public GameObject CameraSplineToFollowObject { get; private set; }
	/// <summary>
	/// The camera spline controller.
	/// </summary>
	public SplineController CameraSplineController { get; private set; }
	
	/// <summary>
	/// The ready status.
	/// </summary>
	public enum ReadyStatus
	{
		/// <summary>
		/// The level is ready.
		/// </summary>
		LevelReady,
		/// <summary>
		/// The hole position is ready.
		/// </summary>
		HolePositionReady,
		/// <summary>
		/// The character is ready.
		/// </summary>
		CharacterReady,
		/// <summary>
		/// Flag to start the first loop.
		/// </summary>
		WhenSkipMenuFlowReady
	}

	protected override void Awake()
	{
		base.Awake();
		_ready.ClearAllFlags();

		SoundController.Instance.DestroyAllSoundsInPool();

		// An existing CameraController in the scene is reused. The prefab is only instantiated
		// when none is found.
		CameraController foundCamera = FindObjectOfType(typeof(CameraController)) as CameraController;

		if (foundCamera == null)
		{
            foundCamera = Instantiate(MainCamera) as CameraController;
		}

		GameCamera = foundCamera.camera;
	}

	protected override void OnDestroy()
	{
		_golferInstance = null;
		_golferModel = null;

		// The golfer references are dropped before the base teardown.
		base.OnDestroy();
        FtueManager.Destroy();
        InGameSound.Destroy();
	}
	
	private void Update()
	{
		// Nothing runs until the level launcher, if one exists, reports itself ready.
		if (ManagerSingleton<LevelLauncher>.Instance != null && !ManagerSingleton<LevelLauncher>.Instance.IsReady()) return;

		if (!_ready.GetFlag((int)ReadyStatus.LevelReady))
		{
			// AutoFindObjects reports false on any frame where it had to search for the collider
			// or the level objects, even if it found them. The following frame then sees
			// everything assigned and proceeds. So setup normally happens one frame after the
			// lookup.
			if (AutoFindObjects())
			{
                // Mirroring must come before component creation: the ball spawn, the tee markers
                // and the hole distance all read the positions that mirroring moves.
                MirrorLevel();
				CreateComponents();
				Reset();

				_ready.SetFlag((int)LevelManager.ReadyStatus.LevelReady);
			}	
		}

		// The camera flight is built only once the hole has placed itself, because its last point
		// is the hole position.
		if (!_ready.GetFlag((int)ReadyStatus.HolePositionReady))
		{
			if (Hole.Instance != null)
			{
				if (Hole.Instance.IsHolePositionIsInitialized)
				{
					InitFollowSplineCamera();
					UnloadUnusedAssets();
					_ready.SetFlag((int)LevelManager.ReadyStatus.HolePositionReady);
				}
			}
		}
	}

	private void MirrorLevel()
	{
		GameObject objectLevel = LevelCollider.gameObject;

		Transform traParent = LevelCollider.transform.parent;
		while(traParent != null)
		{
			objectLevel = traParent.gameObject;
			if(objectLevel.transform.parent != null)
			{
				traParent = objectLevel.transform.parent;
			}
			else
			{
				traParent = null;
			}
		}

		GameObject objectDeco = null;
        GameObject objectRoot = LevelObjects;
        GameObject objectHolePos = HolePositionManagerObject;

		bool isMirror = false;

		if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
		{
			isMirror = UnityService<DailyManager>.Instance.CurrentDaily.IsHoleMirror();
		}
		else if ((UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null &&
				  UnityService<TransientDataManager>.Instance.CurrentLevelInfo.IsMirror) ||
				  DebugIsMirror ||
				  Cheats.IsDebugReloadMirror())
		{
			isMirror = true;
		} 

		if (isMirror)
		{
			objectDeco = LevelDecorations;

			// MIRROR LEVEL
			MirrorTransform(objectLevel.transform, MirrorPivotOffset);
			if (objectDeco != null)
			{
				MirrorTransform(objectDeco.transform, MirrorPivotOffset);
			}
			MirrorTransform(objectRoot.transform, MirrorPivotOffset);

			// MIRROR HOLE POSITIONS
			MirrorTransform(HolePositionObject.transform, 0);
			Vector3 holePos = HolePositionObject.transform.position;
			holePos.x = MirrorPivotOffset - holePos.x;

			HolePositionObject.transform.position = new Vector3(holePos.x, holePos.y, holePos.z);

			//MIRROR SPLINES
			LevelPath.Start();
			LevelPathLeft.Start();
			LevelPathRight.Start();
			
		}
		else
		{
			objectDeco = LevelDecorations;
		}

		// HOLE PLACEMENT MANAGER
		HolePositionManager holeMgr = objectHolePos.GetComponent<HolePositionManager>();
		// Hole placement runs after any mirroring, so it uses the flipped positions.
		holeMgr.SetHolePlacement();

		// HOLE
		SetupHole();

		if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
		{
			// SHORT TEE MARKER
			ManagerSingleton<ShortTee>.Instance.UpdateTransfoToMarker();
		
			// LONG TEE MARKER
			ManagerSingleton<LongTee>.Instance.UpdateTransfoToMarker();
		
			// Tee yaw is reflected whenever the level geometry is mirrored. For example, 30° becomes
			// 330°.
			if(isMirror == true)
			{
				Vector3 shortTeeRot = ManagerSingleton<ShortTee>.Instance.transform.eulerAngles;
				shortTeeRot.y = 360 - shortTeeRot.y;
				ManagerSingleton<ShortTee>.Instance.transform.eulerAngles = shortTeeRot;
			
				Vector3 longTeeRot = ManagerSingleton<LongTee>.Instance.transform.eulerAngles;
				longTeeRot.y = 360 - longTeeRot.y;
				ManagerSingleton<LongTee>.Instance.transform.eulerAngles = longTeeRot;
			}
		}

		// AmbianceManager Final Setup
		FinalizeHoleAmbiance(isMirror);
	}

	/// <summary>
	/// This activates the children and grandchildren of currentGO, then the object itself. Deeper
	/// levels keep their own active state.
	/// </summary>
	private void ActivateChildObject(GameObject currentGO)
	{
		for (int i=0;i<currentGO.transform.childCount;i++)
		{
			GameObject obj = currentGO.transform.GetChild(i).gameObject;
			obj.SetActive(true);
			
			for (int j=0;j<obj.transform.childCount;j++)
			{
				obj.transform.GetChild(j).gameObject.SetActive(true);
			}
		}
		currentGO.SetActive(true);
	}
	
	/// <summary>
	/// This negates the X scale, which mirrors the whole subtree, and adds offsetX to the world X
	/// position.
	/// </summary>
	private void MirrorTransform(Transform trans, float offsetX)
	{
		trans.localScale = new Vector3(-trans.localScale.x, trans.localScale.y, trans.localScale.z );
		trans.position = new Vector3(trans.position.x + offsetX, trans.position.y, trans.position.z);
	}

	/// <summary>
	/// Creates all game components required for the level.
	/// </summary>
	private void CreateComponents()
	{
		// Create HUDControler
		HUDController hudController = Instantiate(this.HUDController, _initialisationPosition,
		                                         Quaternion.identity) as HUDController;
		hudController.transform.parent = CachedTransform;

		// Create AimController
		UIRoot aimController = Instantiate(AimController, _initialisationPosition,
		                                         Quaternion.identity) as UIRoot;
		aimController.transform.parent = CachedTransform;


		// Create FingerGestures
		FingerGestures fingerGesturesManager = Instantiate(FingerGesturesManager) as FingerGestures;
		fingerGesturesManager.transform.parent = CachedTransform;

		// Create TerrainManager
		TerrainManager terrainManager = Instantiate(TerrainManager, Vector3.zero, Quaternion.identity) as TerrainManager;
		terrainManager.transform.parent = CachedTransform;
		terrainManager.TerrainCollider = LevelCollider;  // assign collider used to detect terrains
		terrainManager.StartTerrainManager();
		
		// Create the ball
		Ball ball = Instantiate(Ball, Vector3.zero, Quaternion.identity) as Ball;
		ball.transform.parent = CachedTransform;
		
		// Find ball final position in LOCAL SPACE !!!
		Vector3 ballPosition = Vector3.zero;
		
		// Precedence for the ball start: debug short tee, then debug long tee, then the short tee
		// when there is no level info, and finally the daily or level tee setting.
		if (Cheats.IsDebugReloadShort ())
		{
			ballPosition = ManagerSingleton<ShortTee>.Instance.transform.position;
		}
		else if (Cheats.IsDebugReloadLong ())
		{
			ballPosition = ManagerSingleton<LongTee>.Instance.transform.position;
		}
		else if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo == null)
		{
			// Debug Mode
			ballPosition = ManagerSingleton<ShortTee>.Instance.transform.position;
		}
		else
		{
			// Find initial ball position
			LevelInfo.StartPosition startPoint = LevelInfo.StartPosition.ShortTee;
			
			// If we are in a daily we can switch StartPoint
			if(UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
			{
				startPoint = UnityService<DailyManager>.Instance.CurrentDaily.GetStartPosition();
			}
			else
			{
				// If we are not in a Daily we take the tee set in level info
				startPoint = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetTeePosition();
			}
			// A start position other than the two tees leaves the ball at the origin before the
			// ground snap.
			switch (startPoint)
			{
			case LevelInfo.StartPosition.ShortTee:
				ballPosition = ManagerSingleton<ShortTee>.Instance.transform.position;
				break;
			case LevelInfo.StartPosition.LongTee:
				ballPosition = ManagerSingleton<LongTee>.Instance.transform.position;
				break;
			}
		}
		
		// Fall raycast
		ballPosition = TerrainManager.Instance.GetAboveGroundPos(ballPosition, ball.Radius);
		
		ball.Spawn(ballPosition);

		// Create the target
		GolfTarget target = Instantiate(Target, _initialisationPosition, Quaternion.identity) as GolfTarget;
		target.transform.parent = CachedTransform;
		
		// Create the putting target
		PuttingTarget puttingTarget = Instantiate(this.PuttingTarget) as PuttingTarget;
		puttingTarget.transform.parent = CachedTransform;
		
		// Create the grid target
		GridTarget gridTarget = Instantiate(GridTarget) as GridTarget;
		gridTarget.transform.parent = CachedTransform;
		
		// Create the hole target
		HoleTarget holeTarget = Instantiate(HoleTarget) as HoleTarget;
		holeTarget.transform.parent = CachedTransform;
		
		// Has Seen Gender Selection Menu
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGenderSelectionMenu)
		{
			// Replay
			if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
			{
				// Play Friend Score
				if (UnityService<TransientDataManager>.Instance.CurrentLevelReplay.GolferCustomization != null)
				{
					CreateGolferFromCustomization(UnityService<TransientDataManager>.Instance.CurrentLevelReplay.GolferCustomization.PlayerGender, 
					                              UnityService<TransientDataManager>.Instance.CurrentLevelReplay.GolferCustomization.PlayerParts);
				}
				// Play MyScore
				else
				{
					CreateGolferFromCustomization(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, 
						                          UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts());

					// When replaying your own score, your golfer wears the opponent shirt.
					ManagerSingleton<Golfer>.Instance.customization.SetOpponentShirt(true);
				}
			}
			// Default : Play Your Score
			else
			{
				CreateGolferFromCustomization(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, 
				                              UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts());
			}
		}

		// Create the clubset
		ClubSet clubSet = Instantiate(ClubSet, _initialisationPosition, Quaternion.identity) as ClubSet;
		clubSet.transform.parent = CachedTransform;
		
		// SimulationManager
		SimulationManager simManager = Instantiate(SimulationManager, _initialisationPosition, Quaternion.identity) as SimulationManager;
		simManager.transform.parent = CachedTransform;

		// Powerup manager
		PowerUpManager powerUpManager = Instantiate(PowerUpManager, _initialisationPosition, Quaternion.identity) as PowerUpManager;
		powerUpManager.transform.parent = CachedTransform;

        if (Crows != null)
        {
            Instantiate(Crows, Vector3.zero, Quaternion.identity);
        }

		// Create Ambiance Manager 
		// => Instantiate if it doesn't already exist in the scene (Debug)
		if (AmbianceManager.Instance == null)
		{
			AmbianceManager ambianceManager = Instantiate(AmbianceManagerPrefab, Vector3.zero, Quaternion.identity) as AmbianceManager;
			ambianceManager.SetupDependentAmbiance();
		}
		else
		{
			// Setup the ambianceManager for the hole
			AmbianceManager.Instance.SetupDependentAmbiance();
		}
		
		LogManager.EnableLogContext(LogManager.LogContext.AssetDownload, true);

		HUDController.Instance.CameraFade.StartFadeOutTransition(0f);

		LevelCollider.gameObject.SetActive(true);
		LevelPath.gameObject.SetActive(true);
		LevelPathLeft.gameObject.SetActive(true);
		LevelPathRight.gameObject.SetActive(true);

		SimulationStats.Instance.Reset();
		SimulationStats.Instance.StartPosition = ballPosition;
		// The straight-line distance from the spawned ball to the hole, recorded for stats.
		SimulationStats.Instance.DistanceToHole = Vector3.Magnitude(LevelHole.transform.position - ballPosition);

        UnityService<ArtQualityControl>.Instance.OnLevelReady();
	}

	/// <summary>
	/// Creates the golfer from customization.
	/// </summary>
	/// <param name="inGender">The gender of the golfer.</param>
	/// <param name="inParts">The customization parts of the golfer.</param>
	public void CreateGolferFromCustomization(GolferGender inGender, Customization.GolferParts inParts)
	{
		// Missing or invalid parts fall back to the profile's default parts for that gender.
		if (inParts == null || !inParts.IsValid())
		{
			inParts = UnityService<PersistentManager>.Instance.ProfileCustomization.GetDefaultParts(inGender);
		}
		
		if(Ball.Instance.RainbowTrailActivation != null)
		{
			Ball.Instance.RainbowTrailActivation.LookForUnicornHat();
		}

		ItemInfo topItem = UnityService<CustomizeManager>.Instance.GetItemInfo(inParts.TopId);
		ItemInfo bottomItem = UnityService<CustomizeManager>.Instance.GetItemInfo(inParts.BottomId);
		CreateBody(topItem, bottomItem, inGender, inParts);
	}

	private void CreateBody(ItemInfo topItem, ItemInfo bottomItem, GolferGender inGender, Customization.GolferParts inParts)
	{
		// get the body prefab path by mesh type
		SpecificMeshInfo specMesInfo = UnityService<CustomizeManager>.Instance.GetSpecificMeshInfoByBodyType(inGender, topItem.TopBodyTypeSupport, bottomItem.BottomBodyTypeSupport);
		
		// Non-bundle bodies load synchronously from Resources and set CharacterReady at once.
		// Bundle bodies finish in OnLoadPrefabBundleSucceeded.
		if(!specMesInfo.IsBundle)
		{
			string bodyPrefabPath = string.Empty;
			if(inGender == GolferGender.Male)
			{
				// The path is the gender folder plus the mesh name from the body type lookup.
				bodyPrefabPath = "Customization/Asset/Male/" + "Prefabs/Body/";
			}
			else
			{
				bodyPrefabPath = "Customization/Asset/Female/" + "Prefabs/Body/";
			}
			bodyPrefabPath += specMesInfo.FullMeshName;
			
			// use gender to instantiate model
			GameObject golfer = Instantiate(Resources.Load(bodyPrefabPath, typeof(GameObject)), _initialisationPosition, Quaternion.identity) as GameObject;
			
			_golferInstance = golfer.GetComponent<Golfer>();

			_golferInstance.transform.parent = CachedTransform;

			_golferModel = _golferInstance.GetComponent<GolferModelCustomization>();
			_golferModel.UpdateAllBodyTexture(inGender, inParts);
			
			// call CreateHat
			ItemInfo hatItem = UnityService<CustomizeManager>.Instance.GetItemInfo(inParts.HatId);
			HairItemInfo hairItem = UnityService<CustomizeManager>.Instance.GetHairItemInfo(inParts.HairId);
			CreateHat(hatItem, hairItem, inGender);

			_ready.SetFlag((int)ReadyStatus.CharacterReady);
		}
		else
		{
			// Build BundleBodyPrefabCustomData
			CustomizeManager.BundleBodyPrefabCustomData customData = new CustomizeManager.BundleBodyPrefabCustomData(inParts, null, null, null, null, null, UnityService<CustomizeManager>.Instance.GetItemInfo(inParts.HatId), UnityService<CustomizeManager>.Instance.GetHairItemInfo(inParts.HairId), inGender, specMesInfo, MeshType.Body, !WWWStashboard.IsServerNotReachable);
			UnityService<BundleDownloadManager>.Instance.LoadBundle(specMesInfo.FullMeshName, false, OnLoadPrefabBundleSucceeded, OnLoadPrefabBundleFailed, customData);
		}
	}

	private void CreateHat(ItemInfo hatItem, HairItemInfo hairItem, GolferGender inGender)
	{
		// Bundle hats pass an empty path and leave loading to SetHat. A non-bundle hat with no
		// prefab path is skipped.
		if(!hatItem.IsBundle)
		{
			string hatPrefabPath = UnityService<CustomizeManager>.Instance.GetHatPrefabPath(hatItem, inGender);
			if(!string.IsNullOrEmpty(hatPrefabPath))
			{
				_golferModel.SetHat(hatPrefabPath, hatItem, hairItem, inGender);
			}
		}
		else
		{
			_golferModel.SetHat(string.Empty, hatItem, hairItem, inGender);
		}
	}

	private void OnLoadPrefabBundleSucceeded(BundleInfo assetInfo, object customData)
	{
		if (assetInfo != null)
		{
			// BundleBodyPrefabCustomData
			if (customData.GetType() == typeof(CustomizeManager.BundleBodyPrefabCustomData))
			{
				CustomizeManager.BundleBodyPrefabCustomData prefabCustomData = customData as CustomizeManager.BundleBodyPrefabCustomData;
				if (assetInfo.Asset == null || prefabCustomData == null)
				{
					return;
				}
				
				GameObject bodyPrefab = assetInfo.Asset as GameObject;
				
				if (bodyPrefab != null)
				{
					// Mesh type
					if (prefabCustomData.MeshType == MeshType.Body)
					{
						// use gender to instantiate model
						GameObject golfer = Instantiate(bodyPrefab, _initialisationPosition, Quaternion.identity) as GameObject;
						
						_golferInstance = golfer.GetComponent<Golfer>();
						
						_golferInstance.transform.parent = CachedTransform;
						
						_golferModel = _golferInstance.GetComponent<GolferModelCustomization>();
						_golferModel.UpdateAllBodyTexture(prefabCustomData.InGender, prefabCustomData.InParts);
						
						// call CreateHat
						CreateHat(prefabCustomData.HatItem, prefabCustomData.HairItem, prefabCustomData.InGender);
						
						_ready.SetFlag((int)ReadyStatus.CharacterReady);
					}
				}
			}
		}
	}

	private void OnLoadPrefabBundleFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
	{
	}

	/// <summary>
	/// Create the camera trajectory object that is responsible of
	/// the maquette animation intro of the level. This splinecontroller
	/// must match the number of marker that are e positionned on the hole
	/// in the scene.
	/// </summary>
	private void InitFollowSplineCamera()
	{
		if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
		{
			// Point count: a par 3 gives 3 (tee, halfway, hole). A par 4 gives 3 (tee, first
			// marker, hole). A par 5 gives 4 (tee, two markers, hole). An authored tee spline
			// gives its child count + 2 (tee and hole added). Any other par falls into the Par - 1
			// branch, so the array size must match the points written below.
			int cameraSplineNumber = 0; // total number of spline
			int splineIndex = 0; // current index spline
			bool bIsShortTee = true; // short or long tee camera switcher
			bool twoTeeCamera = false;
			GameObject twoTeeCameraSpline = null;

			List<Transform> twoTeeCameraMarkerArray = new List<Transform>();

			CameraSplineToFollowObject = new GameObject("CameraSplineToFollow");

			// Calculate number of camera marker for the camera trajectory
			if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetTeePosition() == LevelInfo.StartPosition.ShortTee)
			{
				if(CameraSplineShortTee != null)
				{
					twoTeeCamera = true;
					twoTeeCameraSpline = CameraSplineShortTee;
				}
			}
			else
			{
				if(CameraSplineLongTee != null)
				{
					twoTeeCamera = true;
					twoTeeCameraSpline = CameraSplineLongTee;
				}
			}

			if(twoTeeCamera == true)
			{
				twoTeeCameraMarkerArray = new List<Transform>(twoTeeCameraSpline.GetComponentsInChildren<Transform>());
				twoTeeCameraMarkerArray.Remove(twoTeeCameraSpline.transform);
				cameraSplineNumber = cameraSplineNumber + twoTeeCameraMarkerArray.Count + 2;
			}
			else if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par == 3)
			{
				cameraSplineNumber = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par;
			}
			else
			{
				cameraSplineNumber = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par - 1;
			}

			// create objects to assign the movement of the camera and anchor it to
			GameObject[] splinesArray = new GameObject[cameraSplineNumber];
			
			for (int index=0;index< splinesArray.Length;index++)
			{
				splinesArray[index] = new GameObject("Point"+index);
			}

			// short tee
			if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetTeePosition() == LevelInfo.StartPosition.ShortTee)
			{
				bIsShortTee = true;
				
				splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<ShortTee>.Instance.transform.position;
				splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<ShortTee>.Instance.transform.rotation;

				splineIndex++;
			}
			// long tee
			else
			{
				bIsShortTee = false;
				
				splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<LongTee>.Instance.transform.position;
				splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<LongTee>.Instance.transform.rotation;

				splineIndex++;
			}

			if(twoTeeCamera == true)
			{
				for (int index=0;index< twoTeeCameraMarkerArray.Count;index++)
				{
					splinesArray[splineIndex].gameObject.transform.localPosition = twoTeeCameraMarkerArray[index].position;
					splinesArray[splineIndex].gameObject.transform.localRotation = twoTeeCameraMarkerArray[index].rotation;
					splineIndex++;
				}
			}
			// par 5
			else if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par == 5)
			{
				// short tee
				if(bIsShortTee == true)
				{
					// 1st next shortee marker
					splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<ShortTee>.Instance.NextMarker.transform.position;
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<ShortTee>.Instance.NextMarker.transform.rotation;
					splineIndex++;
					
					// 2nd shortee marker
					splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<ShortTee>.Instance.NextMarker.NextMarker.transform.position;				
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<ShortTee>.Instance.NextMarker.NextMarker.transform.rotation;
					splineIndex++;
				}
				// long tee
				else
				{
					// long tee
					// 1st next longee marker
					splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<LongTee>.Instance.NextMarker.transform.position;
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<LongTee>.Instance.NextMarker.transform.rotation;
					splineIndex++;
					
					// 2nd longee marker
					splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<LongTee>.Instance.NextMarker.NextMarker.transform.position;
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<LongTee>.Instance.NextMarker.NextMarker.transform.rotation;
					splineIndex++;
				}
			}
			// par 4
			else if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par == 4)
			{
				// short tee
				if(bIsShortTee == true)
				{
					// 1st next shortee marker
					splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<ShortTee>.Instance.NextMarker.transform.position;
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<ShortTee>.Instance.NextMarker.transform.rotation;
					splineIndex++;
				}
				// long tee
				else
				{
					// 1st next longee marker
					splinesArray[splineIndex].gameObject.transform.localPosition = ManagerSingleton<LongTee>.Instance.NextMarker.transform.position;
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<LongTee>.Instance.NextMarker.transform.rotation;
					splineIndex++;
				}
			}
			// par 3
			else
			{
				// short tee
				if(bIsShortTee == true)
				{
					// A par 3 has no intermediate marker, so the midpoint of tee and hole is used.
					// For example, tee (0,0,0) and hole (0,0,200) give (0,0,100), which is later
					// dropped onto the ground and lifted.
					Vector3 halfWayBetweenTeeAndHole = (Hole.Instance.gameObject.transform.position + ManagerSingleton<ShortTee>.Instance.transform.position)/2f;
					splinesArray[splineIndex].gameObject.transform.localPosition = halfWayBetweenTeeAndHole;
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<ShortTee>.Instance.transform.rotation;
				}
				else
				{
					Vector3 halfWayBetweenTeeAndHole = (Hole.Instance.gameObject.transform.position + ManagerSingleton<LongTee>.Instance.transform.position)/2f;
					splinesArray[splineIndex].gameObject.transform.localPosition = halfWayBetweenTeeAndHole;
					splinesArray[splineIndex].gameObject.transform.localRotation = ManagerSingleton<LongTee>.Instance.transform.rotation;
				}
				splineIndex++;
			}
			
			// place last point on the hole postion
			Vector3 _endPosition = Hole.Instance.gameObject.transform.position;
			Quaternion _endRotation = Quaternion.identity;
			// The last point sits on the hole and faces along the line from the previous point to
			// the hole. For example, a previous point at (0, 5, 0) and a hole at (0, 5, 100) give
			// a rotation looking straight down +Z.
			Vector3 _endDirection =  _endPosition - splinesArray[splineIndex - 1].gameObject.transform.localPosition;
			_endDirection.Normalize();
			_endRotation.SetLookRotation(_endDirection, Vector3.up);
			
			splinesArray[splineIndex].gameObject.transform.localPosition = _endPosition;
			splinesArray[splineIndex].gameObject.transform.localRotation = _endRotation;
			
			// apply raycast on points
			for (int i=0;i<splinesArray.Length;i++)
			{
				bool bCanApplyRaycastOnSpline = true;
				// Both the start and end of the ray are the point itself with a 0 radius, so the
				// result is the ground position under or at that point.
				Vector3 origin = TerrainManager.Instance.GetAboveGroundPos(splinesArray[i].transform.position,
				                                                           splinesArray[i].transform.position,
				                                                           0.0f);

				// On an authored tee spline, only the first and last points are dropped onto the
				// ground. The inner markers keep their placed heights.
				if (twoTeeCamera == true && i>0 && i<splinesArray.Length-1)
				{
					bCanApplyRaycastOnSpline = false;
				}

				if (bCanApplyRaycastOnSpline)
				{
					splinesArray[i].transform.position = origin;
				}

				// parent to old spline container
				splinesArray[i].transform.parent = CameraSplineToFollowObject.transform;
			}

			// add offset on positions
			for(int i=0;i<splinesArray.Length;i++)
			{
				bool bCanApplayOffsetOnYAxis = true;
				// The inner points of an authored spline also skip the height lift, so their
				// authored heights are used as is.
				if (twoTeeCamera == true && i>0 && i<splinesArray.Length-1)
				{
					bCanApplayOffsetOnYAxis = false;
				}

				if (bCanApplayOffsetOnYAxis)
				{
					Vector3 newPos = splinesArray[i].transform.position;
					newPos.y += 2;
					// applying an offset on Y Axis for certains holes that are facing camera
					if(splinesArray.Length == 3 && i == 1 || splinesArray.Length == 4 && i == 1 || splinesArray.Length == 4 && i == 2)
						newPos.y += IntroYSplineOffset;
					splinesArray[i].transform.position = newPos;
				}
			}
			
			// ajust camera  position for camera trajectory 
			CameraSplineToFollowObject.transform.position = Vector3.zero;
			CameraSplineToFollowObject.transform.eulerAngles = Vector3.zero;
			
			// SPLINE INTERPOLATOR ON CAMERA
			SplineInterpolator splineInterpolator = GameCamera.gameObject.AddComponent<SplineInterpolator>();
			
			// SPLINE CONTROLLER ON CAMERA PARENT
			SplineController splineController = GameCamera.gameObject.AddComponent<SplineController>();
			splineController.SplineRoot = CameraSplineToFollowObject;
			
			// total lenght of the camera trajectory change depending on number of point of spline.
			// 3 == PAR3
			if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par == 3)
			{
				splineController.Duration = IntroDurationPar3;
			}
			// 4 == PAR4
			else if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par == 4)
			{
				splineController.Duration = IntroDurationPar4;
			}
			// 5 == PAR5
			else
				splineController.Duration = IntroDurationPar5;
			
			splineController.OrientationMode = SplineController.OrientationModes.Tangent;
			splineController.WrapMode = SplineInterpolator.WrapModes.Once;
			splineController.SplineColor = Color.red;
			splineController.AutoClose = false;
			splineController.AutoStart = false;
			splineController.HideOnExecute = false;
			// The interpolator is set to never stop early on the last interval.
			splineInterpolator.StopLastInterval = -1.0f;
			
			CameraSplineController = splineController;
		}
	}
	
	private void Reset()
	{
		UnityService<ScoreManager>.Instance.ResetLevelScore();
	}
	
	private void UnloadUnusedAssets()
	{
		Resources.UnloadUnusedAssets();
	}
	
	private bool AutoFindObjects()
	{
		bool allFound = true;
		
		if (LevelCollider == null)
		{
			allFound = false;
			LevelCollider = GameObjectExtension.FindColliderWithLayer(GameConst.kFloorLayerMask);
		}

		// A missing hole does not block readiness.
		if (LevelHole == null)
		{
			SetupHole();
		}
		
		if (LevelPath == null)
		{
			// The Level names are tried first. The Course names are then looked up unconditionally
			// and, if found, replace the Level match.
			GameObject foundPath = GameObject.Find("LevelPath");
			
			if(null != foundPath)
			{
				LevelPath = foundPath.GetComponent<SplineController>();
			}
			else
			{
				foundPath = GameObject.Find("Level/LevelPath");
				if(null != foundPath)
				{
					LevelPath = foundPath.GetComponent<SplineController>();
				}
			}
			
			foundPath = GameObject.Find("CoursePath");
			if(null != foundPath)
			{
				LevelPath = foundPath.GetComponent<SplineController>();
			}
			else
			{
				foundPath = GameObject.Find("Course/CoursePath");
				if(null != foundPath)
				{
					LevelPath = foundPath.GetComponent<SplineController>();
				}
			}
		}

		if (LevelPathLeft == null)
		{
			GameObject foundPath = GameObject.Find("LevelPathLeft");
			
			if(null != foundPath)
			{
				LevelPathLeft = foundPath.GetComponent<SplineController>();
			}
			else
			{
				foundPath = GameObject.Find("Level/LevelPathLeft");
				
				if(null != foundPath)
				{
					LevelPathLeft = foundPath.GetComponent<SplineController>();
				}
			}
			
			// For the side paths, the Course names are tried only when the Level names found
			// nothing.
			if(LevelPathLeft == null)
			{
				foundPath = GameObject.Find("CoursePathLeft");
				if(null != foundPath)
				{
					LevelPathLeft = foundPath.GetComponent<SplineController>();
				}
				else
				{
					foundPath = GameObject.Find("Course/CoursePathLeft");
					if(null != foundPath)
					{
						LevelPathLeft = foundPath.GetComponent<SplineController>();
					}
				}
			}
		}

		if (LevelPathRight == null)
		{
			GameObject foundPath = GameObject.Find("LevelPathRight");
			
			if(null != foundPath)
			{
				LevelPathRight = foundPath.GetComponent<SplineController>();
			}
			else
			{
				foundPath = GameObject.Find("Level/LevelPathRight");
				
				if(null != foundPath)
				{
					LevelPathRight = foundPath.GetComponent<SplineController>();
				}
			}
			
			if(LevelPathRight == null)
			{
				foundPath = GameObject.Find("CoursePathRight");
				if(null != foundPath)
				{
					LevelPathRight = foundPath.GetComponent<SplineController>();
				}
				else
				{
					foundPath = GameObject.Find("Course/CoursePathRight");
					if(null != foundPath)
					{
						LevelPathRight = foundPath.GetComponent<SplineController>();
					}
				}
			}
		}

		if (LevelDecorations == null)
		{
			GameObject foundLevelDecorations = GameObject.Find("LevelDecorations");
			
			if(null != foundLevelDecorations)
			{
				LevelDecorations = foundLevelDecorations;
			}
			else
			{
				foundLevelDecorations = GameObject.Find("Level/LevelDecorations");
				
				if(null != foundLevelDecorations)
				{
					LevelDecorations = foundLevelDecorations;
				}
			}
		}

		if (LevelObjects == null)
		{
			allFound = false;
			
			GameObject foundLevelObject = GameObject.Find("LevelObjects");
			
			if(null != foundLevelObject)
			{
				LevelObjects = foundLevelObject;
			}
			else
			{
				foundLevelObject = GameObject.Find("Level/LevelObjects");
				
				if(null != foundLevelObject)
				{
					LevelObjects = foundLevelObject;
				}
			}
		}
		
		if (HolePositionManagerObject == null)
		{
			allFound = false;
			
			GameObject foundHolePManagerObj = GameObject.Find("HolePositionManager");
			
			if(null != foundHolePManagerObj)
			{
				HolePositionManagerObject = foundHolePManagerObj;
			}
			else
			{
				foundHolePManagerObj = GameObject.Find("Level/HolePositionManager");
				
				if(null != foundHolePManagerObj)
				{
					HolePositionManagerObject = foundHolePManagerObj;
				}
			}
		}

		if (HolePositionObject == null)
		{
			allFound = false;
			
			// HolePositions has no Level/ fallback, unlike the other lookups.
			GameObject foundHolePositionObj = GameObject.Find("HolePositions");
			
			if(null != foundHolePositionObj)
			{
				HolePositionObject = foundHolePositionObj;
			}
		}

		// Find First Camera Trajectory
		if (CameraSplineShortTee == null)
		{
			GameObject foundCameraSplineObj = GameObject.Find("CameraSplineShortTee");
			
			if(null != foundCameraSplineObj)
			{
				CameraSplineShortTee = foundCameraSplineObj;
			}
		}
		// Find Second Camera Trajectory
		if (CameraSplineLongTee == null)
		{
			GameObject foundCameraSplineObj = GameObject.Find("CameraSplineLongTee");
			
			if(null != foundCameraSplineObj)
			{
				CameraSplineLongTee = foundCameraSplineObj;
			}
		}
		
		// This is false whenever the collider, level objects, hole position manager or hole
		// positions had to be searched for on this call.
		return allFound;
	}

	/// <summary>
	/// Sets up the hole.
	/// </summary>
	private void SetupHole()
	{
		// Lookup order: the plain name, then the LevelObjects, Level, CourseObjects and Course
		// paths. The first match wins.
		GameObject foundHole = GameObject.Find("PuttHole");
		
		if(null != foundHole)
		{
			LevelHole = foundHole.GetComponent<Hole>();
		}
		else
		{
			foundHole = GameObject.Find("LevelObjects/PuttHole");
			if(null != foundHole)
			{
				LevelHole = foundHole.GetComponent<Hole>();
			}
			else
			{
				foundHole = GameObject.Find("Level/LevelObjects/PuttHole");
				
				if(null != foundHole)
				{
					LevelHole = foundHole.GetComponent<Hole>();
				}
			}
			
			if(LevelHole == null)
			{
				foundHole = GameObject.Find("CourseObjects/PuttHole");
				if(null != foundHole)
				{
					LevelHole = foundHole.GetComponent<Hole>();
				}
				else
				{
					foundHole = GameObject.Find("Course/CourseObjects/PuttHole");
					
					if(null != foundHole)
					{
						LevelHole = foundHole.GetComponent<Hole>();
					}
				}
			}
		}
	}

	/// <summary>
	/// Finalizes the hole ambiance.
	/// </summary>
	/// <param name="isMirror">If set to <c>true</c> is mirror.</param>
	private void FinalizeHoleAmbiance(bool isMirror)
	{
		if(AmbianceManager.Instance != null)
		{
			AmbianceManager.Instance.FinalizeHoleAmbiance(isMirror);
		}
	}
	
	/// <summary>
	/// Determines whether the level is ready. meaning that the LevelManager is done initializing the game.
	/// </summary>
	/// <returns><c>true</c> if this instance is ready; otherwise, <c>false</c>.</returns>
	public bool IsLevelReady()
	{
		return _ready.GetFlag((int)LevelManager.ReadyStatus.LevelReady);
	}
	
	/// <summary>
	/// Determines whether this instance is ready.
	/// </summary>
	/// <returns><c>true</c> if this instance is ready; otherwise, <c>false</c>.</returns>
	public bool IsReady()
	{
		// This needs both level setup and golfer creation. The hole position flag is not checked.
		return (_ready.GetFlag((int)LevelManager.ReadyStatus.LevelReady) &&
		        _ready.GetFlag((int)LevelManager.ReadyStatus.CharacterReady));
	}
	
	/// <summary>
	/// Reloads the customized golfer by deletion and
	/// recreation.
	/// </summary>
	public void ReloadCustomizedGolfer()
	{
		// The character flag is cleared first, so IsReady is false until the new golfer is built.
		_ready.ClearFlag((int)LevelManager.ReadyStatus.CharacterReady);
		ManagerSingleton<Golfer>.Instance.DestroyGolferInstance();
		ManagerSingleton<Golfer>.Instance = null;
		Destroy(_golferInstance.gameObject);
		CreateGolferFromCustomization(UnityService<PersistentManager>.Instance.ProfileCustomization.Gender, UnityService<PersistentManager>.Instance.ProfileCustomization.GetGolferParts());
	}
	
	private void StartLoadingWhenSkipMenuFlow()
	{
        UnityService<ArtQualityControl>.Instance.OnGameStart();
		// Instantiate Localization Singleton
		Localization localeObject = Localization.instance;
		
		// Instantiate service Singletons
		UnityService<MarketingServices>.Instantiate();
		UnityService<AssetDownloader>.Instantiate();
		UnityService<LevelDownloader>.Instantiate();
		
		UnityService<AssetDownloader>.Instance.Reset();
		UnityService<LevelDownloader>.Instance.Reset();
	}
	
	private void ContinueLoadingWhenSkipMenuFlow()
	{
		if (! UnityService<AssetDownloader>.Instance.IsDownloadCompleted() || ! UnityService<AssetDownloader>.Instance.IsPreloadCompleted())
		{
			return;
		}
		
		if (!UnityService<PersistentManager>.Instance.IsLoaded())
		{
			UnityService<PersistentManager>.Instance.LoadPlayers();
		}
		
		// Start Directly on The Selected Course
		CourseInfo courseInfo = null;
		LevelInfo levelInfo = null;
		// The level info comes from the loaded scene name, and the game is forced into
		// single-player on the first course.
		ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseAndLevelInfoByLevelName(Application.loadedLevelName, out courseInfo, out levelInfo);

		UnityService<TransientDataManager>.Instance.NumberOfObjectivesUnlockedThisTime = 0;
		UnityService<TransientDataManager>.Instance.CurrentCourseIndex = 0; // 1st course on the campaign
		UnityService<TransientDataManager>.Instance.CurrentCourseInfo = courseInfo;
		UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.SinglePlayer;
		UnityService<TransientDataManager>.Instance.CurrentLevelInfo = levelInfo;
		
		// Wind is reset before the skip-menu flag is set.
		LevelInfoExtension.ResetWind(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
		
		_ready.SetFlag((int)LevelManager.ReadyStatus.WhenSkipMenuFlowReady);
	}
}
