using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the daily main menu.
/// </summary>
public class DailyMainContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _dailyMainContextComponent;

    #endregion // Protected Data

    #region Constructors
    public DailyMainContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the GameFlow config, so renaming the scene requires updating
        // that asset.
        _dailyMainContextComponent = new SlidingMenuContextComponent(_sceneManager.DailyMainMenuInfo.MainSceneName, true);

        Add(_dailyMainContextComponent);
    }
    #endregion
    
}
