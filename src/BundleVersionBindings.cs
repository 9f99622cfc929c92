/// <summary>
/// The app's bundle version, which names the versioned bundle dictionary and marks replays.
/// </summary>
public static class BundleVersionBindings
{
    private const string kVersion = "1.0.0";

    public static string GetVersion()
    {
        return kVersion;
    }
}
