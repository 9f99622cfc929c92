/// <summary>
/// Gets the dailies of the current week.
/// </summary>
public class GetDailiesRequest : WWWRequest<GetDailiesRequest>
{
    public WWWPlayer.DailiesList RequestDailies { get; private set; }

    public void SetupRequest()
    {
        Setup(RequestMode.GET, "/dailies", null);
        RetryMode = RequestRetryMode.On;
    }

    protected override void ReadResponse(string text)
    {
        RequestDailies = WWWJson.DeserializeObject<WWWPlayer.DailiesList>(text);
    }
}
