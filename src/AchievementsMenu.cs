/*
 * Shows a localized back label and, when a menu input handler is attached, fades back to the
 * MyGolfer context.
 */
using UnityEngine;

public class AchievementsMenu : BaseMenu 
{
    public UILabel BackButtonLabel;

    void Awake()
    {
        BackButtonLabel.text = Localization.instance.Get("id_common_back");
    }

    void OnBackSelected()
    {
        if (InputSelected != null)
        { 
            RequestContextTransition(GameFlowContextGroup.ContextID.MyGolfer, true);
        }
    }
}
