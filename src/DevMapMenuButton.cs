/*
 * Forwards a click to the scene's DevMapMenu, found once in Awake, with this button's level, and
 * does nothing when none exists.
 */
using UnityEngine;

public class DevMapMenuButton : MonoBehaviour
{
    public LevelInfo Level;

    private DevMapMenu _rootMenuObject;

    public void Awake()
    {
        _rootMenuObject = FindObjectOfType<DevMapMenu>();
    }

    public void OnClick()
    {
        if (_rootMenuObject != null)
        {
            _rootMenuObject.OnMapSelected(Level);
        }
    }
}
