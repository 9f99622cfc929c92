// Stand-in for Stan's Assets Android Native (GooglePlayConnection, GooglePlayConnectionResult, GP_ConnectionResultCode, UnionAssets.FLE.CEvent): no Google account signs in; a connect attempt ends, on the next frame, in a connection result that is not a success.
using System;
using System.Collections;
using System.Collections.Generic;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
    /// <summary>
    /// An event dispatched to listeners, with its payload.
    /// </summary>
    public class CEvent
    {
        /// <summary>
        /// The payload.
        /// </summary>
        public object data;

        internal CEvent(object eventData)
        {
            data = eventData;
        }
    }
}

/// <summary>
/// Result codes of a connection attempt (the values of Google Play services' ConnectionResult).
/// </summary>
public enum GP_ConnectionResultCode
{
    SUCCESS = 0,
    SIGN_IN_REQUIRED = 4,
    CANCELED = 13
}

/// <summary>
/// The outcome of a connection attempt.
/// </summary>
public class GooglePlayConnectionResult
{
    /// <summary>
    /// The result code.
    /// </summary>
    public GP_ConnectionResultCode code;
}

/// <summary>
/// The connection to Google Play Games. Nobody is signed in on this machine: connect() ends on the
/// next frame with "connection_result_received" carrying CANCELED, and the state goes back to
/// disconnected.
/// </summary>
public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    // The values of the game's GPConnectionState: 0 unconfigured, 1 disconnected, 2 connecting, 3 connected.
    private const int kStateDisconnected = 1;
    private const int kStateConnecting = 2;

    private static int _state;

    private readonly Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

    /// <summary>
    /// The connection state, numbered as GPConnectionState.
    /// </summary>
    public static int state
    {
        get { return _state; }
    }

    /// <summary>
    /// Adds a listener without data for the named event ("player_connected", "player_disconnected").
    /// </summary>
    public void addEventListener(string eventName, Action handler)
    {
        AddListener(eventName, handler);
    }

    /// <summary>
    /// Adds a listener with data for the named event ("connection_result_received").
    /// </summary>
    public void addEventListener(string eventName, Action<CEvent> handler)
    {
        AddListener(eventName, handler);
    }

    /// <summary>
    /// Signs in with the device's default account.
    /// </summary>
    public void connect()
    {
        connect(null);
    }

    /// <summary>
    /// Signs in with the named account; nobody signs in, and the attempt ends on the next frame.
    /// </summary>
    public void connect(string accountName)
    {
        _state = kStateConnecting;
        StartCoroutine(EndConnectionAttempt());
    }

    /// <summary>
    /// Drops the connection.
    /// </summary>
    public void disconnect()
    {
        _state = kStateDisconnected;
    }

    private IEnumerator EndConnectionAttempt()
    {
        yield return null;

        _state = kStateDisconnected;
        GooglePlayConnectionResult result = new GooglePlayConnectionResult();
        result.code = GP_ConnectionResultCode.CANCELED;
        Dispatch("connection_result_received", new CEvent(result));
    }

    private void AddListener(string eventName, Delegate handler)
    {
        List<Delegate> handlers;
        if (!_listeners.TryGetValue(eventName, out handlers))
        {
            handlers = new List<Delegate>();
            _listeners[eventName] = handlers;
        }
        handlers.Add(handler);
    }

    private void Dispatch(string eventName, CEvent e)
    {
        List<Delegate> handlers;
        if (!_listeners.TryGetValue(eventName, out handlers))
        {
            return;
        }

        foreach (Delegate handler in handlers.ToArray())
        {
            Action<CEvent> withData = handler as Action<CEvent>;
            if (withData != null)
            {
                withData(e);
            }
            else
            {
                ((Action)handler)();
            }
        }
    }
}
