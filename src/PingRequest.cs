/// <summary>
/// Asks the server whether it is up; its answer also gives the server time.
/// </summary>
public class PingRequest : WWWRequest<PingRequest>
{
    public void SetupRequest()
    {
        Setup(RequestMode.GET, "/ping", null);
    }
}
