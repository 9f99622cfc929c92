using UnityEngine;

/// <summary>
/// Object of the "LevelLauncher" scene: loads the downloaded bundles of the current hole (its
/// scenes, lightmaps, render settings and skybox) and is ready once all of them are in.
/// </summary>
public class LevelLauncher : ManagerSingleton<LevelLauncher>
{
	#region Members
	private LightmapData[] _lightMapArray;
	private GameObject _renderSettingsObj;
	private Material _skyBoxMaterial;
	private int _pendingBundleCount = -1;
	#endregion

	#region Properties
	/// <summary> The hole's lightmaps, tree lightmap last. </summary>
	public LightmapData[] LightMapArray
	{
		get { return _lightMapArray; }
	}

	/// <summary> The course's render settings object. </summary>
	public GameObject RenderSettingsObj
	{
		get { return _renderSettingsObj; }
	}

	/// <summary> The hole's skybox. </summary>
	public Material SkyBoxMaterial
	{
		get { return _skyBoxMaterial; }
	}
	#endregion

	#region Loading
	private void Start()
	{
		GameProgressionMapSettings map = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance;
		LevelInfo levelInfo = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
		CourseInfo courseInfo = map.GetCourseInfoByLevelNumber(levelInfo.LevelNumber);

		_pendingBundleCount = 0;

		// The initial hole's scenes ship with the game and are loaded by the loading context.
		if (!levelInfo.InitialLevel)
		{
			foreach (string scene in levelInfo.GetRequiredScenes())
			{
				RequestBundle(scene, OnSceneLoaded, null);
			}
		}

		int lightmapCount = levelInfo.LightmapCountExcludingTree;
		_lightMapArray = new LightmapData[courseInfo.IsUsingSeperateLightmapForTree ? lightmapCount + 1 : lightmapCount];
		string lightmapId = map.GenerateLevelLightmapBundleId(levelInfo);
		for (int i = 0; i < lightmapCount; ++i)
		{
			RequestBundle(lightmapId + "Far-" + i, OnLightmapLoaded, i);
		}
		if (courseInfo.IsUsingSeperateLightmapForTree)
		{
			RequestBundle(map.GenerateTreeLightmapBundleId(levelInfo) + "Far-0", OnLightmapLoaded, lightmapCount);
		}

		RequestBundle(map.GenerateRenderSettingsBundleId(levelInfo), OnRenderSettingsLoaded, null);

		bool hasOverrideSkybox = !string.IsNullOrEmpty(levelInfo.OverrideSkyboxMaterial) && levelInfo.OverrideSkyboxMaterial != "None";
		RequestBundle(hasOverrideSkybox ? levelInfo.OverrideSkyboxMaterial : courseInfo.BaseSkyboxMaterial, OnSkyboxLoaded, null);
	}

	private void RequestBundle(string bundleId, BundleInfo.OnBundleLoadSucceededDelegate onSuccess, object customData)
	{
		++_pendingBundleCount;
		UnityService<BundleDownloadManager>.Instance.LoadBundle(bundleId, false, onSuccess, OnBundleFailed, customData);
	}

	private void OnSceneLoaded(BundleInfo bundleInfo, object customData)
	{
		bundleInfo.LoadLevelAdditive();
		--_pendingBundleCount;
	}

	private void OnLightmapLoaded(BundleInfo bundleInfo, object customData)
	{
		LightmapData lightmapData = new LightmapData();
		lightmapData.lightmapFar = bundleInfo.Asset as Texture2D;
		_lightMapArray[(int)customData] = lightmapData;
		--_pendingBundleCount;
	}

	private void OnRenderSettingsLoaded(BundleInfo bundleInfo, object customData)
	{
		_renderSettingsObj = Instantiate(bundleInfo.Asset) as GameObject;
		--_pendingBundleCount;
	}

	private void OnSkyboxLoaded(BundleInfo bundleInfo, object customData)
	{
		_skyBoxMaterial = bundleInfo.Asset as Material;
		--_pendingBundleCount;
	}

	private void OnBundleFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
	{
		Debug.LogWarning("LevelLauncher: bundle failed to load (" + errorCode + "): " + error);
		--_pendingBundleCount;
	}
	#endregion

	#region Queries
	/// <summary>
	/// True once every bundle of the hole has loaded or failed.
	/// </summary>
	public bool IsReady()
	{
		return _pendingBundleCount == 0;
	}
	#endregion
}
