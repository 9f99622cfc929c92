using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the level info.
/// </summary>
public class LevelInfoContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _levelInfoContextComponent;

    #endregion // Protected Data

    #region Constructors
    public LevelInfoContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the LevelInfoMenuInfo entry of the GameFlow config.
        _levelInfoContextComponent = new SlidingMenuContextComponent(_sceneManager.LevelInfoMenuInfo.MainSceneName, true);

        Add(_levelInfoContextComponent);
    }
    #endregion
}
