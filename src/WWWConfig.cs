/// <summary>
/// The server settings (asset "WWWConfig").
/// </summary>
public class WWWConfig : ConfigPattern<WWWConfig, UnityWWWConfig>
{
    public bool DebugCloudDataViaGuest
    {
        get { return _config != null && _config.DebugCloudDataViaGuest; }
    }
}
