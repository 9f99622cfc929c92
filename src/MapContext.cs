/*
 * Builds the map context. It adds one MapContextComponent fed by the GameFlow config's map menu
 * info.
 */
using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the Map.
/// </summary>
public class MapContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
	protected MapContextComponent		_mapContextComponent;
    #endregion

    #region Constructors
	public MapContext(Domain domain) : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");

        // Same shape as the main menu setup, but the second vector is (0, -200, 0) instead of
        // zero.
        _mapContextComponent = new MapContextComponent(_sceneManager.MapMenuInfo.MainSceneName, _sceneManager.MapMenuInfo.AdditionalSceneNames, 0.2f, UnityEngine.Vector3.zero, new UnityEngine.Vector3(0.0f, -200.0f, 0.0f), true);

        Add(_mapContextComponent);
    }
    #endregion
}
