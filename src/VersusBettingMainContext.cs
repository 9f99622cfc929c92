using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the versus betting menu.
/// </summary>
public class VersusBettingMainContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _versusBettingMainContextComponent;

    #endregion

    #region Constructors
    public VersusBettingMainContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the VersusBettingMenuInfo entry of the GameFlow config.
        _versusBettingMainContextComponent = new SlidingMenuContextComponent(_sceneManager.VersusBettingMenuInfo.MainSceneName, true);

        Add(_versusBettingMainContextComponent);
    }
    #endregion
}
