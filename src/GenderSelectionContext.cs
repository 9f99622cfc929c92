/*
 * Builds the gender selection context. It adds one GenderSelectionContextComponent for the gender
 * selection menu's main scene, read from the GameFlow scene config.
 */
using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the gender selection.
/// </summary>
public class GenderSelectionContext : Context
{
    #region Protected Data

    protected SceneLoaderConfig         _sceneManager;
    protected GenderSelectionContextComponent _genderSelectionContextComponent;

    #endregion // Protected Data

    #region Constructors

    public GenderSelectionContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // Passing true makes the component load its scene additively on enter rather than
        // replacing the loaded levels.
        _genderSelectionContextComponent = new GenderSelectionContextComponent(_sceneManager.GenderSelectionMenuInfo.MainSceneName, true);
        
        Add(_genderSelectionContextComponent);
    }

    #endregion // Constructors
}
