/*
 * Manages a golf level's lighting and weather look: main light, character back light, time-of-day
 * ray-light objects, render settings, lightmaps, skybox and wind particle effect. Update waits
 * until the level launcher is ready, finds the scene's AmbianceManagerValues object, runs Init
 * while that component is held, then destroys it. Init and InitAmbiance pick the time of day, set
 * up the lights and queue lightmap and skybox changes. Update later applies those changes to
 * LightmapSettings and RenderSettings. SetupDependentAmbiance and FinalizeHoleAmbiance are called
 * separately for the wind and for per-hole mirroring.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AmbianceManager : ManagerSingleton<AmbianceManager>
{
	// Main light
	public Light[] MainLightList;

	// Only for characters... light behind must be opposite to main light
	public Light CharacterBackLight;

	/// <summary>
	/// Serialized so it can be filled in the inspector; pairs one time of day with the objects that
	/// are active only at that time.
	/// </summary>
	[Serializable]
	public class RayLightDefinition
	{
		public LevelInfo.TimeOfDay TimeOfDay;
		public GameObject[] RayLightObjects;
	}

	// List of RayLight per TimeOfDay
	public RayLightDefinition[] RayLight;

	// Default light properties, if levelInfo does not have them setup
	public LevelInfo.TimeOfDay DefaultTimeOfDay;

	/// <summary>
	/// Taken from the current LevelInfo, or DefaultTimeOfDay when there is none; it selects the
	/// main light, the ray lights and the lightmap folder.
	/// </summary>
	private LevelInfo.TimeOfDay _currentTimeOfDay;
	private Light _currentMainLight;
	/// <summary>
	/// Y rotation of the main light in degrees, used to point the character back light the opposite
	/// way.
	/// </summary>
	private float _lightAngleY;

	/// <summary>
	/// Built by LoadLightmap and assigned to LightmapSettings in Update only while this flag is
	/// set; the same array's textures are unloaded in OnDestroy.
	/// </summary>
	private LightmapData[] _lightmaparray;
	private bool _updateLightMap;

	/// <summary>
	/// Chosen by InitSkybox and assigned to RenderSettings.skybox on the next Update that sees the
	/// flag.
	/// </summary>
	private Material _skyBoxMaterial;
	private bool _updateSkyBoxMaterial;

	/// <summary>
	/// Direction and force come from the level or are randomized in SetupDependentAmbiance; HasWind
	/// and the wind FX both read it.
	/// </summary>
	private Wind _currentWind = new Wind();
	public Wind CurrentWind
	{
		get { return _currentWind; }
	}
	/// <summary>
	/// Holds the wind direction read from the singleton's CurrentWind in SetWindFXDirection.
	/// </summary>
	private	Vector3 		_windDirectionFromLvlInfo = Vector3.zero;
	/// <summary>
	/// Skybox materials loaded through this loader are released by UnloadAll in OnDestroy.
	/// </summary>
	private ResourcesLoader _resourcesLoader = new ResourcesLoader();

	private ParticleSystem _FX_Wind;
	public ParticleSystem FX_Wind
	{
		get { return _FX_Wind; }
		set { _FX_Wind = value; }
	}

	/// <summary>
	/// Set only for the span of the Init call in Update, then nulled. SetMainLight and InitSkybox
	/// read it, so they must run inside that span.
	/// </summary>
	private AmbianceManagerValues _ambianceManagerValues;
	private GameObject _ambianceManagerValuesGO;
	/// <summary>
	/// Once true, Update stops looking for the AmbianceManagerValues object.
	/// </summary>
	private bool _ambianceManagerValuesInit;

	/// <summary>
	/// Keeps its previous value when there is no current LevelInfo.
	/// </summary>
	private LevelInfo.WindSpeed _windSpeed;

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Must run while _ambianceManagerValues is set, because InitAmbiance reads its light list and
	/// skybox override. Update arranges this.
	/// </summary>
	public void Init()
	{
 		if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
		{
			_currentTimeOfDay = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelTimeOfDay;
		}
		else
		{
			_currentTimeOfDay = DefaultTimeOfDay;
		}

		InitAmbiance(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
		
		_ambianceManagerValuesInit = true;
	}

	/// <summary>
	/// Lightmap textures are released one by one with Resources.UnloadAsset. Null entries and null
	/// textures are skipped, since tree slots may be left unfilled.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (_lightmaparray != null)
		{
			for(int i=0; i<_lightmaparray.Length; ++i)
			{
				if (_lightmaparray[i] != null)
				{
					if (_lightmaparray[i].lightmapFar != null)
					{
						Resources.UnloadAsset(_lightmaparray[i].lightmapFar);
					}
					if (_lightmaparray[i].lightmapNear != null)
					{
						Resources.UnloadAsset(_lightmaparray[i].lightmapNear);
					}
				}
			}
		}

		_resourcesLoader.UnloadAll();
	}

	/// <summary>
	/// Toggles both the Light component and its GameObject, so either one alone is not left on.
	/// </summary>
	public void EnableCurrentMainLight(bool enable)
	{
		if (_currentMainLight != null)
		{
			_currentMainLight.enabled = enable;
			_currentMainLight.gameObject.SetActive(enable);
		}
	}
	
	/// <summary>
	/// The wind is randomized when there is no level info, when the level's WindForce is negative,
	/// or when level parameters are randomized. Otherwise the level's direction and force are used.
	/// </summary>
	public void SetupDependentAmbiance()
	{
		if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo == null || 
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo.WindForce < 0.0f ||
			UnityService<TransientDataManager>.Instance.RandomizeLevelParameters)
		{
			_currentWind.RandomizeWind();
		}
		else
		{
			_currentWind.SetWindDirection(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.WindDirection);
			_currentWind.SetWindForce(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.WindForce);
		}
		_currentWind.RandomizeWindIndicatorDirectionWhenNoWind(); // Wind direction FX should be somewhere at least
		
		// Without level info, _windSpeed keeps whatever value it already had, and that value still
		// chooses the FX below.
		if(UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
		{
			_windSpeed = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelWindSpeed;
		}

		if(_windSpeed == LevelInfo.WindSpeed.Strong)
		{
			// Course indices 1 and 4 get the tropical variant for strong and medium wind. Light
			// wind has a single prefab for all courses.
			if(UnityService<TransientDataManager>.Instance.CurrentCourseIndex == 1 || UnityService<TransientDataManager>.Instance.CurrentCourseIndex == 4)
			{
				FX_Wind = Instantiate(Resources.Load<ParticleSystem>("BallFX/FX_WindStrong_Tropical")) as ParticleSystem;
			}
			else
			{
				FX_Wind = Instantiate(Resources.Load<ParticleSystem>("BallFX/FX_WindStrong")) as ParticleSystem;
			}
		}
		else if(_windSpeed == LevelInfo.WindSpeed.Medium)
		{
			if(UnityService<TransientDataManager>.Instance.CurrentCourseIndex == 1 || UnityService<TransientDataManager>.Instance.CurrentCourseIndex == 4)
			{
				FX_Wind = Instantiate(Resources.Load<ParticleSystem>("BallFX/FX_WindMedium_Tropical")) as ParticleSystem;
			}
			else
			{
				FX_Wind = Instantiate(Resources.Load<ParticleSystem>("BallFX/FX_WindMedium")) as ParticleSystem;
			}
		}
		else if(_windSpeed == LevelInfo.WindSpeed.Light)
		{
			FX_Wind = Instantiate(Resources.Load<ParticleSystem>("BallFX/FX_WindLight")) as ParticleSystem;
		}

		// Orientation is deferred to a coroutine that waits for the singleton instance.
		// SetWindFXDirection reads the wind through that instance.
		if(_windSpeed != LevelInfo.WindSpeed.None)
		{
			StartCoroutine (SetWindFXOrientation());
		}
	}

	/// <summary>
	/// Yields one frame at a time until ManagerSingleton&lt;AmbianceManager&gt;.Instance is
	/// non-null, then aims the wind FX.
	/// </summary>
	IEnumerator SetWindFXOrientation()
	{
		while(ManagerSingleton<AmbianceManager>.Instance == null){ yield return null; }
		
		SetWindFXDirection();
	}

	/// <summary>
	/// Can be called again after the wind changes to re-aim an existing FX. It does nothing visible
	/// when no FX was instantiated.
	/// </summary>
	public void SetWindFXDirection()
	{
		_windDirectionFromLvlInfo = ManagerSingleton<AmbianceManager>.Instance.CurrentWind.WindDirection;
		if(_FX_Wind != null)
		{
			// LookRotation points the particle system's forward (Z) axis along the wind direction
			// vector.
			_FX_Wind.transform.rotation = Quaternion.LookRotation(_windDirectionFromLvlInfo);
		}
	}
	
	/// <summary>
	/// TimeOfDay1 maps to index 0, TimeOfDay2 to index 1, and any other value falls back to 0. The
	/// values component's light list therefore needs at least two entries for TimeOfDay2.
	/// </summary>
	private void SetMainLight()
	{
		// Activate main light per time of the day
		int selectedLight = 0;
		switch(_currentTimeOfDay)
		{
		    case LevelInfo.TimeOfDay.TimeOfDay1:
			    selectedLight = 0;
		        break;
		    case LevelInfo.TimeOfDay.TimeOfDay2:
			    selectedLight = 1;
		        break;
		    default: { selectedLight = 0; } break;
		}
		
		_currentMainLight = _ambianceManagerValues.MainLightList[selectedLight];
		if (_currentMainLight != null)
		{
			// The selected light is only switched on once the profile has seen the gender
			// selection menu. Before that it stays in whatever state the scene left it.
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasSeenGenderSelectionMenu)
			{
				_currentMainLight.gameObject.SetActive(true);
				_currentMainLight.enabled = true;
			}
		}

		// Every other light in the list is switched off, whether or not the selected one was
		// enabled.
		for(int i=0; i<_ambianceManagerValues.MainLightList.Length; ++i)
		{
			if (i != selectedLight)
			{
				if (_ambianceManagerValues.MainLightList[i] != null)
				{
					_ambianceManagerValues.MainLightList[i].gameObject.SetActive(false);
					_ambianceManagerValues.MainLightList[i].enabled = false;
				}
			}
		}
	}

	public enum SunPosition
	{
		None,
		Left,
		Right,
		Front,
		Back
	}
	private void CalculateSunPosition()
	{
		if (_currentMainLight == null)
			return;

		// Calculate sun position
		_lightAngleY = _currentMainLight.transform.eulerAngles.y;

		// Maps a negative angle into the 0–360 range, e.g. -30 becomes 330.
		if (_lightAngleY < 0.0f)
			_lightAngleY = 360.0f + _lightAngleY;
	}

	private void SetCharacterBacklight()
	{
		// Set character back light
		if (CharacterBackLight != null)
		{
			// Change character back light rotation
			float backLightTargetY = 0.0f;
			// Adds or subtracts 180 so the result stays within 0–360. For example, 30 gives 210
			// and 250 gives 70.
			if (_lightAngleY < 180.0f)
			{
				backLightTargetY = _lightAngleY + 180.0f;
			}
			else
			{
				backLightTargetY = _lightAngleY - 180.0f;
			}

			Vector3 backLightRotation = CharacterBackLight.transform.eulerAngles;
			backLightRotation.y = backLightTargetY;
			CharacterBackLight.transform.eulerAngles = backLightRotation;
		}
	}

	// Set ray light according to time of day
	private void SetRayLightObjects()
	{
		// Deactivate and reactivate corresponding rayLightObjects
		for(int i=0; i<RayLight.Length; ++i)
		{
			bool ifActive = false;
			// Each definition's objects are set active when its TimeOfDay equals the current one
			// and inactive otherwise. An object listed under several times of day ends up in the
			// state set by the last matching definition.
			if (_currentTimeOfDay == RayLight[i].TimeOfDay)
			{
				ifActive = true;
			}
		
			for(int j=0; j<RayLight[i].RayLightObjects.Length; ++j)
			{
				if (RayLight[i] != null && RayLight[i].RayLightObjects[j] != null)
				{
					RayLight[i].RayLightObjects[j].SetActive(ifActive);
				}
			}
		}
	}

	/// <summary>
	/// Mirroring runs before the ray lights are refreshed, so both the mirrored and unmirrored
	/// paths end with the same ray-light state.
	/// </summary>
	public void FinalizeHoleAmbiance(bool isMirror)
	{
		if (isMirror)
		{
			MirrorObjects();
		}
		SetRayLightObjects();
	}

	// Horizontal mirroring
	private void MirrorObjects()
	{
		// Mirror main light
		if (_currentMainLight != null)
		{
			Vector3 mainLightAngle = _currentMainLight.transform.eulerAngles;
			// Both branches give the angle mirrored across the Z axis, 360 - y. For example, 30
			// becomes -30 (the same as 330) and 250 becomes 110.
			if (mainLightAngle.y < 180.0f)
			{
				mainLightAngle.y = -mainLightAngle.y;
			}
			else
			{
				float tmp = 360.0f - mainLightAngle.y;
				mainLightAngle.y = tmp;
			}
			// The stored angle may now be negative (e.g. -30), and the back-light rule below still
			// gives the opposite direction: -30 + 180 = 150.
			_lightAngleY = mainLightAngle.y;
			_currentMainLight.transform.eulerAngles = mainLightAngle;
		}

		if (CharacterBackLight != null)
		{
			// Change character back light rotation
			float backLightTargetY = 0.0f;
			if (_lightAngleY < 180.0f)
			{
				backLightTargetY = _lightAngleY + 180.0f;
			}
			else
			{
				backLightTargetY = _lightAngleY - 180.0f;
			}

			Vector3 backLightRotation = CharacterBackLight.transform.eulerAngles;
			backLightRotation.y = backLightTargetY;
			CharacterBackLight.transform.eulerAngles = backLightRotation;
		}
	}

	private void Update()
	{
		// Wait until ready
		if (ManagerSingleton<LevelLauncher>.Instance != null && ManagerSingleton<LevelLauncher>.Instance.IsReady() == false)
			return;

		// Runs once: it needs the scene's AmbianceManagerValues object, and returns to retry on
		// later frames until that object exists.
		if (_ambianceManagerValuesInit == false && _ambianceManagerValues == null)
		{
			// Destroy ambiance values after used
			_ambianceManagerValuesGO = GameObject.Find("AmbianceManagerValues");
			if (_ambianceManagerValuesGO == null)
				return;

			_ambianceManagerValues = _ambianceManagerValuesGO.GetComponent<AmbianceManagerValues>();
			Init();
			// The reference is cleared and the object destroyed right after Init, so nothing after
			// Init can read the values component.
			_ambianceManagerValues = null;
			DestroyImmediate(_ambianceManagerValuesGO);
			_ambianceManagerValuesGO = null;
		}

		// The queued array is only assigned once the scene already reports lightmaps. Until then
		// the flag stays set and the assignment is retried each frame.
		if (_updateLightMap == true && LightmapSettings.lightmaps.Length > 0)
		{
			_updateLightMap = false;
			LightmapSettings.lightmaps = _lightmaparray;
		}

		if (_updateSkyBoxMaterial == true)
		{
			_updateSkyBoxMaterial = false;
			RenderSettings.skybox = _skyBoxMaterial;
		}
	}

	/// <summary>
	/// Order matters: SetMainLight chooses _currentMainLight, CalculateSunPosition reads its
	/// rotation, and SetCharacterBacklight uses the angle that was computed.
	/// </summary>
	public void InitAmbiance(LevelInfo currentLevelInfo)
	{
		SetMainLight();
		CalculateSunPosition();
		SetCharacterBacklight();
		SetRayLightObjects();

		// currentLevelInfo may be null: render settings and skybox are skipped then, and
		// InitLightmaps returns early on null.
		if (currentLevelInfo != null)
		{
			InitRenderSettings(currentLevelInfo);
		}
		InitLightmaps(currentLevelInfo);
		if (currentLevelInfo != null)
		{
			InitSkybox(currentLevelInfo);
		}
	}

	private void InitRenderSettings(LevelInfo currentLevelInfo)
	{
		CourseInfo currentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(currentLevelInfo.LevelNumber);
		int courseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(currentLevelInfo.LevelNumber);
		// For an initial course, the render settings prefab is loaded from Resources by course
		// theme name. For other courses, the object the LevelLauncher already holds is used.
		if (UnityService<LevelDownloader>.Instance.IsInitialCourse(courseIndex))
		{
			// Load it
			string loadRenderSettingsObjString = "Levels/RenderSettings/" + currentCourseInfo.CourseThemeName + "RenderSettings";

			GameObject renderSettingsObj = Instantiate(Resources.Load<GameObject>(loadRenderSettingsObjString)) as GameObject;
			if (renderSettingsObj != null)
			{
				CourseRenderSettings InitialcourseRenderSettings = renderSettingsObj.GetComponent<CourseRenderSettings>();
				InitialcourseRenderSettings.ApplyRenderSettings();
			}
		}
		else
		{
			GameObject renderSettingsObject = ManagerSingleton<LevelLauncher>.Instance.RenderSettingsObj;
			if (renderSettingsObject != null)
			{
				CourseRenderSettings courseRenderSettings = renderSettingsObject.GetComponent<CourseRenderSettings>();
				courseRenderSettings.ApplyRenderSettings();
			}
		}
	}

	/// <summary>
	/// Builds the level and tree folder paths for LoadLightmap. The parameter is only checked for
	/// null; the path parts are read from the TransientDataManager's current LevelInfo.
	/// </summary>
	private void InitLightmaps(LevelInfo currentLevelInfo)
	{
		// Preset lightmap location
		string levelPathString = "Levels/Lightmap/";
		string treePathString = "Levels/Lightmap/Tree/";

		int courseIndex = -1;
		string courseString = string.Empty;

		if (currentLevelInfo == null)
		{
			return;
		}

		levelPathString += UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelScene;

		courseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
		// Course folders are numbered from 1, so course index 0 uses "Course1".
		courseIndex += 1;
		courseString = "Course" + courseIndex.ToString();
		
		treePathString += courseString;
		
		string timeOfDayString = string.Empty;
		switch(_currentTimeOfDay)
		{
		    case LevelInfo.TimeOfDay.TimeOfDay1:
				timeOfDayString = "/TimeOfDay1/";
		        break;
		    case LevelInfo.TimeOfDay.TimeOfDay2:
				timeOfDayString = "/TimeOfDay2/";
		        break;
		    default: { timeOfDayString = "/TimeOfDay1/";} break;
		}
		
		// Example: a level scene "Hole3" at TimeOfDay2 on course index 0 gives
		// "Levels/Lightmap/Hole3/TimeOfDay2/" and "Levels/Lightmap/Tree/Course1/TimeOfDay2/".
		levelPathString += timeOfDayString;
		treePathString += timeOfDayString;

		LoadLightmap(levelPathString, treePathString);
	}

	/// <summary>
	/// Fills _lightmaparray and sets _updateLightMap so Update applies it. When nothing is
	/// available for a non-initial course, the method returns without setting the flag.
	/// </summary>
	private void LoadLightmap(string levelPathString, string treePathString)
	{
		LevelInfo currentLevelInfo = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
		CourseInfo currentCourseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(currentLevelInfo.LevelNumber);
		int currentCourseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(currentLevelInfo.LevelNumber);
		
		// With 3 lightmaps excluding the tree and a separate tree lightmap, the array has 4 slots
		// and the tree goes in index 3.
		int lightMapCount = currentLevelInfo.LightmapCountExcludingTree;
		if (currentCourseInfo.IsUsingSeperateLightmapForTree)
		{
			lightMapCount += 1;
		}
		
		_lightmaparray = new LightmapData[lightMapCount];

		// Load initial lightmaps
		if (UnityService<LevelDownloader>.Instance.IsInitialCourse(currentCourseIndex))
		{
			// Check if it's firsttime
			if (UnityService<LevelDownloader>.Instance.IsInitialLevel(currentLevelInfo.LevelNumber))
			{
				// On an initial level, textures are loaded as "LightmapFar-0", "LightmapFar-1" and
				// so on from the level path, with no near map.
				for(int i=0; i<currentLevelInfo.LightmapCountExcludingTree; ++i)
				{
					LightmapData lightMapData = new LightmapData();
					lightMapData.lightmapFar = Resources.Load(levelPathString + "LightmapFar-" + i.ToString(), typeof(Texture2D)) as Texture2D;
					lightMapData.lightmapNear = null;
					_lightmaparray[i] = lightMapData;
				}

				// The tree slot is only filled when InitialLightmapTree is set. Otherwise it stays
				// null, and OnDestroy skips it.
				if (currentCourseInfo.InitialLightmapTree)
				{
					LightmapData lightMapDataTree = new LightmapData();
					lightMapDataTree.lightmapFar = Resources.Load(treePathString + "LightmapFar-0", typeof(Texture2D)) as Texture2D;
					lightMapDataTree.lightmapNear =  Resources.Load(treePathString + "LightmapNear-0", typeof(Texture2D)) as Texture2D;
					_lightmaparray[currentLevelInfo.LightmapCountExcludingTree] = lightMapDataTree;
				}
			}
			else
			{
				// Used preloaded data
				for(int i=0; i<currentLevelInfo.LightmapCountExcludingTree; ++i)
				{
					// Copies the level's entries from the LevelLauncher's preloaded array. The
					// tree slot is loaded afterwards, with a far map only.
					_lightmaparray[i] = ManagerSingleton<LevelLauncher>.Instance.LightMapArray[i];
				}
			
				// Tree lightmap need to be loaded here
				if (currentCourseInfo.InitialLightmapTree)
				{
					LightmapData lightMapData = new LightmapData();
					lightMapData.lightmapFar = Resources.Load(treePathString + "LightmapFar-0", typeof(Texture2D)) as Texture2D;
					lightMapData.lightmapNear = null;
					_lightmaparray[currentLevelInfo.LightmapCountExcludingTree] = lightMapData;
				}
			}
		}
		else
		{
			// For other courses, the LevelLauncher's whole preloaded array is copied in. Its
			// length, not lightMapCount, drives the loop.
			if (ManagerSingleton<LevelLauncher>.Instance != null && 
			    ManagerSingleton<LevelLauncher>.Instance.LightMapArray != null)
			{
				// Use preloaded data
				for(int i=0; i<ManagerSingleton<LevelLauncher>.Instance.LightMapArray.Length; ++i)
				{
					_lightmaparray[i] = ManagerSingleton<LevelLauncher>.Instance.LightMapArray[i];
				}
			}
			else
			{
				// Do nothing!
				return;
			}
		}

		_updateLightMap = true;
	}

	/// <summary>
	/// Priority order: the values component's override, then for initial courses the LevelInfo's
	/// named material under "Levels/SkyBoxes/", then the LevelLauncher's material. An initial
	/// course with no named material leaves the skybox unchanged.
	/// </summary>
	private void InitSkybox(LevelInfo currentLevelInfo)
	{
		int currentCourseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseIndexByLevelNumber(currentLevelInfo.LevelNumber);

		// Check from AmbianceManagerValues first
		if (_ambianceManagerValues.SkyBoxMaterialOverride != null)
		{
			_skyBoxMaterial = _ambianceManagerValues.SkyBoxMaterialOverride;
			_updateSkyBoxMaterial = true;
		}
		else if (UnityService<LevelDownloader>.Instance.IsInitialCourse(currentCourseIndex))
		{
			// Check LevelInfo for skybox values if not loaded, load custom skybox
			if (string.IsNullOrEmpty(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.OverrideSkyboxMaterial) == false)
			{
				string loadSkyboxMaterialString = "Levels/SkyBoxes/" + UnityService<TransientDataManager>.Instance.CurrentLevelInfo.OverrideSkyboxMaterial;
				
				// Loading goes through _resourcesLoader so OnDestroy can release the material with
				// UnloadAll.
				Material loadedMaterial = _resourcesLoader.Load<Material>(loadSkyboxMaterialString);
				if (loadedMaterial != null)
				{
					_skyBoxMaterial = loadedMaterial;
					_updateSkyBoxMaterial = true;
				}
			}
		}
		else
		{
			_skyBoxMaterial = ManagerSingleton<LevelLauncher>.Instance.SkyBoxMaterial;
			_updateSkyBoxMaterial = true;
		}
	}

	/// <summary>
	/// True only for a strictly positive force; a zero force counts as no wind.
	/// </summary>
	public bool HasWind()
	{
		return _currentWind.WindForce > 0.0f;
	}
}
