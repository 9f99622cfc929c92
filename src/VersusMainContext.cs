using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the versus main menu.
/// </summary>
public class VersusMainContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _versusMainContextComponent;

    #endregion

    #region Constructors
    public VersusMainContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the VersusMainMenuInfo entry of the GameFlow config.
        _versusMainContextComponent = new SlidingMenuContextComponent(_sceneManager.VersusMainMenuInfo.MainSceneName, true);

        Add(_versusMainContextComponent);
    }
    #endregion
}
