using UnityEngine;

/// <summary>
/// Tells whether the device has a network, from the engine's reachability.
/// </summary>
public class InternetChecker : UnityService<InternetChecker>
{
    public bool IsInternetReachable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public bool IsInternetNotReachable
    {
        get { return !IsInternetReachable; }
    }
}
