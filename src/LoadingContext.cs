using GameFlowSystem;

/// <summary>
/// This class is the context in charge of being a disconnecter screen when loading
/// </summary>
public class LoadingContext : Context
{
	#region Protected Data
	protected SceneLoaderConfig         		_sceneManager;
	protected LoadingContextComponent			 	_loadingContextComponent;
	#endregion

    #region Constructors
	public LoadingContext(Domain domain) : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");				

		// Only the main scene name is used here. The loading component receives no additional
		// scenes.
		_loadingContextComponent = new LoadingContextComponent(_sceneManager.LoadingMenuInfo.MainSceneName);

        Add(_loadingContextComponent);
    }
    #endregion
}
