/*
 * Scorecard screen whose back action, when a selection is present, moves to the tally context.
 */
using UnityEngine;

public class ScoreCardMenu : BaseMenu
{

    #region Input Handlers
    private void OnBackSelected()
    {
        if (InputSelected != null)
        {
            RequestContextTransition(GameFlowContextGroup.ContextID.Tally);
        }
    }
    #endregion
}
