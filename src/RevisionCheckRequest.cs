/// <summary>
/// Asks the server whether this version of the game may still play: ResponseBody's
/// "revisionStatus" is "OK", "DEPRECATED" or "INVALID".
/// </summary>
public class RevisionCheckRequest : WWWRequest<RevisionCheckRequest>
{
    public void SetupRequest()
    {
        Setup(RequestMode.GET, "/revision", null);
        SetQuery("version", BundleVersionBindings.GetVersion());
        RetryMode = RequestRetryMode.On;
    }
}
