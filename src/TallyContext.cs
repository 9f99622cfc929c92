using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the tally.
/// </summary>
public class TallyContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _tallyContextComponent;

    #endregion // Protected Data

    #region Constructors
    public TallyContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the TallyMenuInfo entry of the GameFlow config.
        _tallyContextComponent = new SlidingMenuContextComponent(_sceneManager.TallyMenuInfo.MainSceneName, true);

        Add(_tallyContextComponent);
    }
    #endregion
    
}
