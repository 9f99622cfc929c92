/// <summary>
/// Asks the server to verify a store purchase's receipt (data and signature).
/// </summary>
public class PurchaseVerifyRequest : WWWRequest<PurchaseVerifyRequest>
{
    public string Data { get; private set; }
    public string Signature { get; private set; }
    public string ProductIdentifier { get; private set; }
    public PurchaseProductType ProductType { get; private set; }

    /// <summary>
    /// The analytics detail of the purchase, kept for the callback.
    /// </summary>
    public string Detail { get; private set; }

    /// <summary>
    /// The server's verdict on the receipt; false until it answered yes.
    /// </summary>
    public bool ReceiptValidationValid { get; private set; }

    public void SetupRequest(string data, PurchaseProductType productType, string productIdentifier, string detail, string signature)
    {
        Data = data;
        ProductType = productType;
        ProductIdentifier = productIdentifier;
        Detail = detail;
        Signature = signature;
        Setup(RequestMode.POST, "/purchases/verify", new { Data = data, Signature = signature, ProductId = productIdentifier, ProductType = productType.ToString() });
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        object valid;
        ReceiptValidationValid = ResponseBody.TryGetValue("valid", out valid) && valid is bool && (bool)valid;
    }
}
