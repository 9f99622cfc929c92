using UnityEngine;

/// <summary>
/// Records how the last login ended: which profile won the local-versus-online resolution and
/// whether the player chose it or it was resolved automatically.
/// </summary>
public class LoginStatistics
{
    /// <summary>
    /// Where a login ended.
    /// </summary>
    public enum LoginEndPoint
    {
        None = 0,
        ManualResolveLocal,
        ManualResolveOnline,
        AutoResolveLocal,
        AutoResolveOnline
    }

    private LoginEndPoint _endPoint = LoginEndPoint.None;

    /// <summary>
    /// Where the last login ended; None until a resolution is recorded.
    /// </summary>
    public LoginEndPoint EndPoint
    {
        get { return _endPoint; }
    }

    /// <summary>
    /// Records where the login ended.
    /// </summary>
    public void SetLoginEndPoint(LoginEndPoint endPoint)
    {
        _endPoint = endPoint;
        Debug.Log("LoginStatistics - login end point: " + endPoint);
    }

    /// <summary>
    /// Forgets the recorded end point, for a new login.
    /// </summary>
    public void Reset()
    {
        _endPoint = LoginEndPoint.None;
    }
}
