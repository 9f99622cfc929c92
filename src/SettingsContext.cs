using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the Settings.
/// </summary>
public class SettingsContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _settingsContextComponent;
    #endregion

    #region Constructors
    public SettingsContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the SettingsMenuInfo entry of the GameFlow config.
        _settingsContextComponent = new SlidingMenuContextComponent(_sceneManager.SettingsMenuInfo.MainSceneName, true);
        Add(_settingsContextComponent);
    }
    #endregion
}
