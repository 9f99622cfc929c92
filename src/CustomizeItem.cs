using System;

/// <summary>
/// An item of the golfer's customization kept in the saved profile (Customization.CustomizateItemsList).
/// </summary>
[Serializable]
public class CustomizeItem
{
}
