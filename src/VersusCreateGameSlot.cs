/*
 * Slot that titles itself with a localized new-game label and passes its selection to the scene's
 * VersusMainMenu, which it finds once in Awake.
 */
using UnityEngine;


public class VersusCreateGameSlot : MonoBehaviour
{
    private VersusMainMenu _rootMenuObject;
    public UILabel FriendlySlotsLabel;
    public UILabel TitleLabel;

    private void Awake()
    {
        _rootMenuObject = FindObjectOfType<VersusMainMenu>();

        TitleLabel.text = Localization.instance.Get("id_versus_new_friendly_game");
    }

    private void OnNewGameSelected()
    {
        _rootMenuObject.OnNewGameSelected();
    }
}
