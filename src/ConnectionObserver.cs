using UnityEngine;

/// <summary>
/// Watches the device's network reachability and tells when it connects or disconnects.
/// </summary>
public class ConnectionObserver
{
    public delegate void OnConnectEventHandler();
    public delegate void OnDisconnectEventHandler();

    public event OnConnectEventHandler OnConnect;
    public event OnDisconnectEventHandler OnDisconnect;

    /// <summary>
    /// The state seen by the last Check; false until a Check sees a network.
    /// </summary>
    public bool LastConnectionState { get; private set; }

    /// <summary>
    /// Reads the reachability and raises OnConnect or OnDisconnect when it changed since the last
    /// Check.
    /// </summary>
    public void Check()
    {
        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        if (connected == LastConnectionState)
        {
            return;
        }

        LastConnectionState = connected;
        if (connected)
        {
            if (OnConnect != null)
            {
                OnConnect();
            }
        }
        else if (OnDisconnect != null)
        {
            OnDisconnect();
        }
    }
}
