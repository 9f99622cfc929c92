using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the clubhouse.
/// </summary>
public class ClubhouseContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _clubhouseContextComponent;

    #endregion // Protected Data

    #region Constructors
    public ClubhouseContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");

        // The true argument is the component's loading flag. In GenderSelectionContextComponent
        // the same flag selects an additive scene load.
        _clubhouseContextComponent = new SlidingMenuContextComponent(_sceneManager.ClubhouseMenuInfo.MainSceneName, true);

        Add(_clubhouseContextComponent);
    }
    #endregion
    
}
