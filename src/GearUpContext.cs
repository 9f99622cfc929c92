using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the gearUp.
/// </summary>
public class GearUpContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _gearUpContextComponent;

    #endregion // Protected Data

    #region Constructors
    public GearUpContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name is taken from the GearUpMenuInfo entry of the GameFlow config.
        _gearUpContextComponent = new SlidingMenuContextComponent(_sceneManager.GearUpMenuInfo.MainSceneName, true);

        Add(_gearUpContextComponent);
    }
    #endregion
    
}
