
/*
 * Handles the continue choice on the versus tally screen: it clears the navigation history, then
 * returns to the map.
 */
using UnityEngine;


public class VersusCompletedTallyMenu : BaseMenu
{
    void OnContinueSelected()
    {
        if (this.InputSelected != null)
        {
            UnityService<GameFlowService>.Instance.ClearNavigationStack(0);
            this.RequestContextTransition(GameFlowContextGroup.ContextID.Map, true);
        }
    }
}
