/// <summary>
/// The smart tips screen; its currency widget leads to the shop.
/// </summary>
public class SmartTipsMenu : BaseMenu
{
    /// <summary>
    /// Currency widget: the shop.
    /// </summary>
    public void OnCurrencySelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop);
    }
}
