/// <summary>
/// The HTTP methods an instruction can use, as the method names the request sender sends.
/// </summary>
public static class RESTMethod
{
    public const string POST = "POST";
    public const string PUT = "PUT";
}
