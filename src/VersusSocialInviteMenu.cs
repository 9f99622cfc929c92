/*
 * Menu whose back action returns to the VersusNew context, but only while InputSelected is set.
 */
using UnityEngine;

public class VersusSocialInviteMenu : BaseMenu
{
    #region PRIVATE METHODS
    private void OnBackSelected()
    {
        if (InputSelected != null)
        {
            RequestContextTransition(GameFlowContextGroup.ContextID.VersusNew, true);
        }
    }
    #endregion
}
