using System;

/// <summary>
/// An item of the golfer's customization kept in the saved profile (Customization.CustomizateItemsList).
/// </summary>
[Serializable]
public class CustomizeItem
{
    /// <summary> Id of the item in the customization config. </summary>
    public int ItemId;
    /// <summary> The player owns the item. </summary>
    public bool IsOwned;
    /// <summary> The item is shown as new until the player has seen it. </summary>
    public bool IsNew;
}
