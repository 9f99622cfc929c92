using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the stats.
/// </summary>
public class StatsContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _statsContextComponent;

    #endregion // Protected Data

    #region Constructors
    public StatsContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the StatsMenuInfo entry of the GameFlow config.
        _statsContextComponent = new SlidingMenuContextComponent(_sceneManager.StatsMenuInfo.MainSceneName, true);

        Add(_statsContextComponent);
    }
    #endregion
    
}
