/// <summary>
/// Bit indices of an instruction's custom flags.
/// </summary>
public enum RESTCustomFlags
{
    /// <summary>
    /// The instruction was made by a provider info builder.
    /// </summary>
    FromProviderInfo = 0,
    /// <summary>
    /// The sender keeps the request after notifying its outcome.
    /// </summary>
    NotRemoveFromSenderWithNotify = 1
}
