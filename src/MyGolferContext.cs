/*
 * Builds the my golfer context. It adds one component for the my golfer menu's main scene from the
 * GameFlow config.
 */
using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing my golfer.
/// </summary>
public class MyGolferContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
	/// <summary>
	/// The field is declared as SlidingMenuContextComponent2 but is given a
	/// MyGolferContextComponent, so that type must be assignable to it.
	/// </summary>
	protected SlidingMenuContextComponent2 _myGolferContextComponent;
    #endregion

    #region Constructors
	public MyGolferContext(Domain domain) : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");

        _myGolferContextComponent = new MyGolferContextComponent(_sceneManager.MyGolferMenuInfo.MainSceneName, 0.5f, UnityEngine.Vector3.zero, new UnityEngine.Vector3(0.0f, -1136.0f, 0.0f), true, true);

        Add(_myGolferContextComponent);
    }
    #endregion
}
