using GameFlowSystem;

/// <summary>
/// This class is the context in charge of showing the iapShop.
/// </summary>
public class IAPShopContext : Context
{
    #region Protected Data
    protected SceneLoaderConfig         _sceneManager;
    protected SlidingMenuContextComponent _iapShopContextComponent;

    #endregion // Protected Data

    #region Constructors
    public IAPShopContext(Domain domain)
        : base(domain)
    {
        _sceneManager = AssetCreator.GetAsset<SceneLoaderConfig>("GameFlow");
        // The scene name comes from the IAPShopMenuInfo entry of the GameFlow config.
        _iapShopContextComponent = new SlidingMenuContextComponent(_sceneManager.IAPShopMenuInfo.MainSceneName, true);

        Add(_iapShopContextComponent);
    }
    #endregion
    
}
