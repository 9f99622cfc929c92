using System;

/// <summary>
/// What the game knows of its server session: the environment and URL of the server, the logged-in
/// user and its cookie, and the server's clock.
/// </summary>
public class WWWCache
{
    /// <summary>
    /// The setting that holds the server URL, for every environment without a setting of its own.
    /// </summary>
    public const string kServerUrlSetting = "GAME_SERVER_URL";
    public const string kDefaultServerUrl = "http://127.0.0.1:5080";

    private static WWWCache _instance;

    private DateTime _serverTime;
    private DateTime _serverTimeReceivedAt;
    private bool _isServerTimeValid;

    public static WWWCache Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WWWCache();
                _instance.InitServerURL();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The name of the server environment (a <see cref="ServerName"/>) the game talks to.
    /// </summary>
    public string ServerEnv { get; private set; }

    /// <summary>
    /// The environment of the server status checks; the same as ServerEnv.
    /// </summary>
    public string StashboardEnv { get; private set; }

    /// <summary>
    /// The base URL of the server, without trailing slash.
    /// </summary>
    public string ServerURL { get; private set; }

    public string LoginUserId { get; set; }
    public string LoginUserName { get; set; }
    public string Cookie { get; set; }

    /// <summary>
    /// The Facebook account linked to the logged-in user.
    /// </summary>
    public string FacebookLinkedId { get; set; }

    public bool IsCookieValid
    {
        get { return !string.IsNullOrEmpty(Cookie); }
    }

    /// <summary>
    /// True once a server reply gave the server's time.
    /// </summary>
    public bool IsServerTimeValid
    {
        get { return _isServerTimeValid; }
    }

    /// <summary>
    /// Picks the environment (Live, or the server chosen in the debug menu, Cheats) and its URL:
    /// the setting GAME_SERVER_URL_&lt;ENV&gt; (e.g. GAME_SERVER_URL_STAGE) when set, else the URL of
    /// the GAME_SERVER_URL setting.
    /// </summary>
    public void InitServerURL()
    {
        ServerEnv = (Cheats.IsConnectedServerOverrideEnabled() ? Cheats.ConnectedServerOverride : ServerName.Live).ToString();
        StashboardEnv = ServerEnv;

        string url = Environment.GetEnvironmentVariable(kServerUrlSetting + "_" + ServerEnv.ToUpperInvariant());
        if (string.IsNullOrEmpty(url))
        {
            url = Environment.GetEnvironmentVariable(kServerUrlSetting);
        }
        ServerURL = (string.IsNullOrEmpty(url) ? kDefaultServerUrl : url).TrimEnd('/');
    }

    /// <summary>
    /// Forgets the user, the server URL and the server time.
    /// </summary>
    public void Reset()
    {
        LoginUserId = string.Empty;
        LoginUserName = string.Empty;
        Cookie = string.Empty;
        FacebookLinkedId = string.Empty;
        ServerURL = string.Empty;
        _isServerTimeValid = false;
    }

    public void ResetFacebookLinkedId()
    {
        FacebookLinkedId = string.Empty;
    }

    /// <summary>
    /// The server's time now (UTC), from the last time a reply gave it; the device's UTC time
    /// before any reply.
    /// </summary>
    public DateTime GetServerTime()
    {
        // The debug menu's page 7 moves the server time by whole days.
        if (Cheats.ServerTimeOverride.HasValue)
        {
            return Cheats.ServerTimeOverride.Value;
        }
        if (!_isServerTimeValid)
        {
            return DateTime.UtcNow;
        }
        return _serverTime + (DateTime.UtcNow - _serverTimeReceivedAt);
    }

    /// <summary>
    /// Records the server time a reply gave.
    /// </summary>
    internal void SetServerTime(DateTime serverTime)
    {
        _serverTime = serverTime.ToUniversalTime();
        _serverTimeReceivedAt = DateTime.UtcNow;
        _isServerTimeValid = true;
    }
}
