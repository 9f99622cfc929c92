using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Base of the game server's requests. A subclass's SetupRequest names the method, path, query and
/// JSON body; <see cref="WWWManager"/> sends the requests one after another through WWW; the reply
/// is parsed into <see cref="ResponseBody"/> and the subclass's reply fields, and OnCompleted tells
/// the result: Succeeded for a 2xx answer that parsed, Failed otherwise (no answer, time-out, error
/// status, unreadable body, or no network).
/// </summary>
public abstract class WWWRequest<T> : IRequest where T : WWWRequest<T>
{
    public delegate void OnCompletedEventHandler(RequestResult result, T request);

    /// <summary>
    /// Raised once, when the request has its result.
    /// </summary>
    public event OnCompletedEventHandler OnCompleted;

    public event OnDismissedHandler OnDismissed;

    /// <summary>
    /// Seconds (real time) to wait for an answer.
    /// </summary>
    private const double kTimeOutSeconds = 15;

    /// <summary>
    /// Sends again, with RetryMode On, when no answer came.
    /// </summary>
    private const int kMaxRetries = 2;

    private readonly Dictionary<string, string> _query = new Dictionary<string, string>();
    private RequestMode _mode;
    private string _path;
    private object _body;
    private WWW _www;
    private DateTime _deadline;
    private RequestErrorCode _errorCode;
    private ReqeustState _state;
    private int _retryCount;

    protected WWWRequest()
    {
        Result = RequestResult.Unknown;
        _errorCode = RequestErrorCode.None;
        _state = ReqeustState.Pending;
        RetryMode = RequestRetryMode.DEFAULT;
        ResponseHeader = new Dictionary<string, string>();
        ResponseBody = new Dictionary<string, object>();
        Condition = new Flags();
        PostConditionalRequests = new List<IRequest>();
    }

    #region Result
    public RequestResult Result { get; private set; }
    public Dictionary<string, string> ResponseHeader { get; private set; }

    /// <summary>
    /// The reply's JSON object: strings, longs, doubles, bools, null, lists and dictionaries.
    /// </summary>
    public Dictionary<string, object> ResponseBody { get; private set; }
    #endregion

    #region Queue
    /// <summary>
    /// A blocked request waits in the queue and lets the next ones pass.
    /// </summary>
    public bool BlockRequest { get; set; }

    /// <summary>
    /// Bits of <see cref="RequestCondition"/>.
    /// </summary>
    public Flags Condition { get; private set; }

    /// <summary>
    /// Requests committed after this one succeeds.
    /// </summary>
    public List<IRequest> PostConditionalRequests { get; private set; }

    protected RequestRetryMode RetryMode { get; set; }
    #endregion

    /// <summary>
    /// Called by the subclass's SetupRequest. The body is sent as JSON.
    /// </summary>
    protected void Setup(RequestMode mode, string path, object body)
    {
        _mode = mode;
        _path = path;
        _body = body;
    }

    protected void SetQuery(string key, string value)
    {
        _query[key] = value;
    }

    /// <summary>
    /// Reads the subclass's reply fields from the answer's text; throwing makes the result Failed.
    /// </summary>
    protected virtual void ReadResponse(string text)
    {
    }

    /// <summary>
    /// Nothing to do while queued.
    /// </summary>
    public void PendingUpdate()
    {
    }

    /// <summary>
    /// True once SetupRequest was called.
    /// </summary>
    public bool IsReady()
    {
        return _path != null;
    }

    /// <summary>
    /// A request needs the network.
    /// </summary>
    public bool CanSendRequest()
    {
        return UnityService<InternetChecker>.Instance.IsInternetReachable;
    }

    /// <summary>
    /// Called each frame while sent: takes the answer in when it came or the time ran out.
    /// </summary>
    public void Update()
    {
        if (_state != ReqeustState.WaitingWWWResponse)
        {
            return;
        }

        if (_www.isDone)
        {
            _state = ReqeustState.HandlingResult;
            HandleAnswer();
        }
        else if (DateTime.UtcNow > _deadline)
        {
            _state = ReqeustState.HandlingResult;
            SetResult(RequestResult.Failed, RequestErrorCode.RequestTimeOut);
        }
    }

    /// <summary>
    /// Sends the request, waits for Update to take the answer in (sending again, with RetryMode On,
    /// when none came), then runs the callbacks.
    /// </summary>
    public IEnumerator SendRequest()
    {
        _state = ReqeustState.Started;
        while (true)
        {
            _state = ReqeustState.SettingParameters;
            _www = new WWW(BuildUrl(), BuildBody(), BuildHeaders());
            _deadline = DateTime.UtcNow.AddSeconds(kTimeOutSeconds);
            _state = ReqeustState.WaitingWWWResponse;
            while (_state == ReqeustState.WaitingWWWResponse)
            {
                yield return null;
            }

            bool unanswered = _errorCode == RequestErrorCode.ServerTimeOut || _errorCode == RequestErrorCode.RequestTimeOut;
            if (!unanswered || RetryMode != RequestRetryMode.On || _retryCount >= kMaxRetries)
            {
                break;
            }
            _retryCount++;
        }

        ExecuteCallbacks(Result, _errorCode);
    }

    public void ExecuteCallbacks(RequestResult result, RequestErrorCode errorCode)
    {
        Result = result;
        _errorCode = errorCode;
        _state = ReqeustState.ExecutingCallbacks;
        if (OnCompleted != null)
        {
            OnCompleted(result, (T)this);
        }
        _state = ReqeustState.Completed;
    }

    #region Sending
    private string BuildUrl()
    {
        StringBuilder url = new StringBuilder(WWWCache.Instance.ServerURL).Append(_path);
        char separator = '?';
        foreach (KeyValuePair<string, string> pair in _query)
        {
            url.Append(separator).Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
            separator = '&';
        }
        return url.ToString();
    }

    /// <summary>
    /// Null (a GET) for GET; the JSON body, or "{}", otherwise.
    /// </summary>
    private byte[] BuildBody()
    {
        if (_mode == RequestMode.GET)
        {
            return null;
        }
        return Encoding.UTF8.GetBytes(_body == null ? "{}" : WWWJson.SerializeObject(_body));
    }

    /// <summary>
    /// WWW only GETs and POSTs, so PUT and DELETE are POSTed with the method named in
    /// X-HTTP-Method-Override.
    /// </summary>
    private Dictionary<string, string> BuildHeaders()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json; charset=utf-8";
        if (_mode == RequestMode.PUT || _mode == RequestMode.DELETE)
        {
            headers["X-HTTP-Method-Override"] = _mode.ToString();
        }
        if (WWWCache.Instance.IsCookieValid)
        {
            headers["Cookie"] = WWWCache.Instance.Cookie;
        }
        return headers;
    }
    #endregion

    #region Answer
    private void HandleAnswer()
    {
        ResponseHeader = _www.responseHeaders;
        string status;
        if (!ResponseHeader.TryGetValue("STATUS", out status))
        {
            SetResult(RequestResult.Failed, RequestErrorCode.ServerTimeOut);
            return;
        }

        string text = _www.text;
        try
        {
            ResponseBody = ParseObject(text);
        }
        catch (JsonException)
        {
            SetResult(RequestResult.Failed, RequestErrorCode.ParseJSONFailed);
            return;
        }

        object serverTime;
        DateTime time;
        if (ResponseBody.TryGetValue("serverTime", out serverTime) && serverTime is string && DateTime.TryParse((string)serverTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out time))
        {
            WWWCache.Instance.SetServerTime(time);
        }

        if (_www.error != null)
        {
            SetResult(RequestResult.Failed, ResponseBody.GetErrorCode(StatusToErrorCode(status)));
            return;
        }

        try
        {
            ReadResponse(text);
        }
        catch (Exception e)
        {
            Debug.LogError(GetType().Name + ": unreadable reply: " + e.Message);
            SetResult(RequestResult.Failed, RequestErrorCode.InvalidRespondData);
            return;
        }
        SetResult(RequestResult.Succeeded, RequestErrorCode.None);
    }

    private void SetResult(RequestResult result, RequestErrorCode errorCode)
    {
        Result = result;
        _errorCode = errorCode;
    }

    /// <summary>
    /// From the "HTTP/1.1 404 Not Found" status line.
    /// </summary>
    private static RequestErrorCode StatusToErrorCode(string status)
    {
        string[] parts = status.Split(' ');
        int code;
        if (parts.Length < 2 || !int.TryParse(parts[1], out code))
        {
            return RequestErrorCode.Unknown;
        }

        switch (code)
        {
            case 400: return RequestErrorCode.BadRequest;
            case 404: return RequestErrorCode.NotFound;
            case 409: return RequestErrorCode.Conflict;
            case 504: return RequestErrorCode.ServerTimeOut;
            default: return code >= 500 ? RequestErrorCode.ServerError : RequestErrorCode.ClientError;
        }
    }

    /// <summary>
    /// The text's JSON object as plain dictionaries and lists; an empty dictionary for an empty
    /// text or a non-object.
    /// </summary>
    private static Dictionary<string, object> ParseObject(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return new Dictionary<string, object>();
        }
        using (JsonDocument document = JsonDocument.Parse(text))
        {
            return ToPlain(document.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }
    }

    private static object ToPlain(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    dictionary[property.Name] = ToPlain(property.Value);
                }
                return dictionary;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ToPlain(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long integer;
                return element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
    #endregion
}
