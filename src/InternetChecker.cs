using UnityEngine;

/// <summary>
/// Tells whether the device has a network, from the engine's reachability, unless the debug
/// menu fakes it.
/// </summary>
public class InternetChecker : UnityService<InternetChecker>
{
    public bool IsInternetReachable
    {
        get
        {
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
