/// <summary>
/// A pack of the store catalog. It is the message dispatched when the pack is bought: its
/// Callback names the delivery, its Argument is the pack to deliver.
/// </summary>
public class PurchaseCatalogProduct : IMessage
{
    /// <summary>The message name of the pack's delivery.</summary>
    public string Callback;
    /// <summary>The pack.</summary>
    public PackData Argument;

    public PurchaseCatalogProduct(string callback, PackData argument)
    {
        Callback = callback;
        Argument = argument;
    }

    public int MessageHash
    {
        get { return Callback.GetHashCode(); }
    }

    public string ToText()
    {
        return Callback + ": " + Argument.Id;
    }
}
