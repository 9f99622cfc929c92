/*
 * Builds the download course context. It reads the GameFlow scene config and adds one sliding menu
 * component for the download course menu's main scene.
 */
using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the downloadCourse.
/// </summary>
public class DownloadCourseContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _downloadCourseContextComponent;

    #endregion // Protected Data

    #region Constructors
    public DownloadCourseContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // Only the main scene name is taken from DownloadCourseMenuInfo; the component receives
        // true as its second argument.
        _downloadCourseContextComponent = new SlidingMenuContextComponent(_sceneManager.DownloadCourseMenuInfo.MainSceneName, true);

        Add(_downloadCourseContextComponent);
    }
    #endregion
    
}
