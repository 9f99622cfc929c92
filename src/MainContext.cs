/*
 * Builds the main menu context. It adds one MainContextComponent fed by the GameFlow config's main
 * menu info.
 */
using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the MainContext.
/// </summary>
public class MainContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
	protected MainContextComponent		_mainContextComponent;
    #endregion

    #region Constructors
	public MainContext(Domain domain) : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");

        // Unlike the single-scene menus, this component also receives the additional scene names,
        // plus 0.2, two zero vectors and true, passed as given.
        _mainContextComponent = new MainContextComponent(_sceneManager.MainMenuInfo.MainSceneName, _sceneManager.MainMenuInfo.AdditionalSceneNames, 0.2f, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero, true);

        Add(_mainContextComponent);
    }
    #endregion
}
