using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the versus round parameters.
/// </summary>
public class VersusRoundParametersContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _versusRoundParametersContextComponent;

    #endregion

    #region Constructors
    public VersusRoundParametersContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the VersusRoundParametersMenuInfo entry of the GameFlow
        // config.
        _versusRoundParametersContextComponent = new SlidingMenuContextComponent(_sceneManager.VersusRoundParametersMenuInfo.MainSceneName, true);

        Add(_versusRoundParametersContextComponent);
    }
    #endregion
}
