/*
 * Builds the boot context. It loads the GameFlow scene config, adds the boot component and one
 * logo screen component for each configured splash screen name, then chains their enter actions
 * with dependencies.
 */
using System.Collections.Generic;
using GameFlowSystem;

/// <summary>
/// This class is the context in charge of booting the application.
/// </summary>
public class BootContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;

    protected BootContextComponent      _bootContextComponent = new BootContextComponent();
    protected List<LogoScreenContextComponent> _logoScreens = new List<LogoScreenContextComponent>();
    #endregion

    #region Constructors
    public BootContext(Domain domain) : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");

        Add(_bootContextComponent);

		// Logo components are kept in _logoScreens in config order, so the next loop can link each
		// one to its neighbour.
		for (int i = 0; i < _sceneManager.SplashScreenNames.Count; i++)
        {
            LogoScreenContextComponent bootComponent = new LogoScreenContextComponent(_sceneManager.SplashScreenNames[i], 1.0f, 1.5f, 1.0f);
            _logoScreens.Add(bootComponent);

            Add(bootComponent);
        }

		for (int i = 0; i < _logoScreens.Count; ++i)
        {
			// Each logo's enter depends on the next logo, and the last one on the boot component;
			// with no splash names nothing is linked.
			if (i == _logoScreens.Count - 1)
            {
				CreateDependency(ContextAction.eEnter, _logoScreens[i], _bootContextComponent);
            }
            else
            {
				CreateDependency(ContextAction.eEnter, _logoScreens[i], _logoScreens[i + 1]);
            }
        }
    }
    #endregion
}
