using UnityEngine;

/// <summary>
/// Tells whether the device has a network, from the engine's reachability.
/// </summary>
public class InternetChecker : UnityService<InternetChecker>
{
    public bool IsInternetReachable
    {
        get
        {
            // The debug menu's page 7 can fake the device being offline.
            if (Cheats.UseFakeOfflineConnection)
            {
                return !Cheats.FakeOfflineConnection;
            }
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    public bool IsInternetNotReachable
    {
        get { return !IsInternetReachable; }
    }
}
