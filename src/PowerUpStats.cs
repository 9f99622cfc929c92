using System;

/// <summary>
/// One power-up of the power-up asset: its cost, how many come in a pack and how it is shown.
/// </summary>
[Serializable]
public class PowerUpStats
{
    public PowerUpType Type;
    public int Cost;
    public int NumberInBundle;
    public WalletName CurrencyType;
    public string SpriteName;

    /// <summary>
    /// Display name, filled in from the type when the asset is loaded.
    /// </summary>
    public string LocalizeName;
}
