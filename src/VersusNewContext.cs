using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the new versus menu.
/// </summary>
public class VersusNewContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _versusNewContextComponent;

    #endregion

    #region Constructors
    public VersusNewContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the VersusNewMenuInfo entry of the GameFlow config.
        _versusNewContextComponent = new SlidingMenuContextComponent(_sceneManager.VersusNewMenuInfo.MainSceneName, true);

        Add(_versusNewContextComponent);
    }
    #endregion
}
