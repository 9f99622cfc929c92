/*
 * Shop entry that, when clicked, asks the PowerUpMenu found at Awake to focus this entry's
 * power-up type.
 */
using UnityEngine;

/// <summary> Controller for UI element tied to a specific PowerUpStats stat block.  </summary>
public class PowerUpShopItem : MonoBehaviour
{
    #region PUBLIC
    public string EnabledSpriteName;
    public string DisabledSpriteName;
    public string SelectedSpriteName;
    public PowerUpStats Stats;
    #endregion

    #region PRIVATE
    PowerUpMenu _owner;
    #endregion

    #region UNITY API
    private void Awake()
    {
        _owner = FindObjectOfType<PowerUpMenu>();
    }
    #endregion

    #region PUBLIC INTERFACE
    private void OnItemClicked()
    {
        // Does nothing when no menu was found or the type is None.
        if(_owner != null && Stats.Type != PowerUpType.None)
        {
            _owner.SetFocusItem(Stats.Type);
        }        
    }
    #endregion
}
