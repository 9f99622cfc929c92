using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the smart tips.
/// </summary>
public class SmartTipsContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _smartTipsContextComponent;

    #endregion // Protected Data

    #region Constructors
    public SmartTipsContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the SmartTipsMenuInfo entry of the GameFlow config.
        _smartTipsContextComponent = new SlidingMenuContextComponent(_sceneManager.SmartTipsMenuInfo.MainSceneName, true);

        Add(_smartTipsContextComponent);
    }
    #endregion
    
}
