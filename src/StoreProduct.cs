/// <summary>
/// A product of the store as the game shows and sells it: its id, title and price.
/// </summary>
public class StoreProduct
{
    /// <summary>The store's product id (the pack id).</summary>
    public string ProductIdentifier;
    /// <summary>The product's title (the pack's description id).</summary>
    public string Title;
    /// <summary>The price, in the currency of CurrencyCode.</summary>
    public float Price;
    /// <summary>The ISO code of the price's currency.</summary>
    public string CurrencyCode;
    /// <summary>The price as the store shows it, with its currency.</summary>
    public string FormattedPrice;
    /// <summary>True when the product can be bought again once consumed.</summary>
    public bool IsConsumable;

    public override string ToString()
    {
        return string.Format("{0} ({1} {2})", ProductIdentifier, Price, CurrencyCode);
    }
}
