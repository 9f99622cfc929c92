/*
 * Sends REST requests with HttpWebRequest and reports the results through request progress and
 * sender events. SendRequest is a coroutine that builds the URL, credentials, JSON body and
 * headers. After one yield it either makes the blocking call inline or hands it to a parallel
 * buffer that starts tasks on the ThreadPool. Each finished task is queued from whatever thread
 * ran it. Update and Consume drain that queue on the calling thread: they read the body, set the
 * final progress, raise OnSuccess or OnFailure, and try to start the next buffered task.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;


internal class RESTRequestSender : IRESTRequestSender {
    #region Web request creator
    /// <summary>
    /// Creates requests with WebRequest.CreateHttp, which accepts only http and https URIs.
    /// CreateWebRequest uses it directly, and RegisterWebRequestCreator registers it as the prefix
    /// handler.
    /// </summary>
    public class HttpRequestCreator : IWebRequestCreate {
        public HttpRequestCreator() { }

        public WebRequest Create(Uri uri) {
            return WebRequest.CreateHttp(uri);
        }
    }
    #endregion

    #region Async communication
    /// <summary>
    /// Wraps one blocking HttpWebRequest call so it can run on a ThreadPool thread or inline. It
    /// keeps the response or exception for the thread that later consumes it.
    /// </summary>
    public class HttpRequestAsyncTask {
        #region Events
        public delegate void GotResponseEventHandler(HttpRequestAsyncTask sender, bool success);

        public event GotResponseEventHandler GotResponse;
        #endregion

        #region Private Fields
        /// <summary>
        /// Set once Run has finished, whether or not the call succeeded.
        /// </summary>
        public bool _done;

        private IRESTRequest _restRequest;
        private HttpWebRequest _httpRequest;
        private HttpWebResponse _httpResponse;
        private WebException _exception;

        private object _getLock = new object();
        #endregion

        /// <summary>
        /// Captures the request's timeout now; Run reapplies it before calling GetResponse.
        /// </summary>
        public HttpRequestAsyncTask(IRESTRequest restRequest, HttpWebRequest httpRequest) {
            _restRequest = restRequest;
            _httpRequest = httpRequest;
            this.Timeout = httpRequest.Timeout;
        }

        #region Public methods
        public int Timeout { get; private set; }

        /// <summary>
        /// Progress changes made here fire their events on the thread running Run, which is a
        /// ThreadPool thread in asynchronous mode.
        /// </summary>
        public void Run(object stateInfo) {
            bool failed = false;

            _restRequest.Progress.Set(RESTRequestProgress.States.Progressing, RESTRequestProgress.Details.Sending);

            try {
                _httpRequest.Timeout = this.Timeout;
                // Blocks until the response arrives or Timeout milliseconds pass.
                _httpResponse = (HttpWebResponse)_httpRequest.GetResponse();
            } catch (WebException webException) {
                _exception = webException;
                failed = true;
                _httpResponse = this.HandleWebException(_httpResponse, webException);
            } catch (Exception exception) {
                _exception = new WebException("An exception has occurred.", exception);
                failed = true;
            }

            // This is set before GotResponse fires, so a consumer reached through the handler sees
            // IsDone as true.
            _done = true;

            if (this.GotResponse != null) {
                this.GotResponse(this, !failed);
            }
        }
        #endregion

        /// <summary>
        /// Returns the response carried by the exception, or null when none was received.
        /// </summary>
        private HttpWebResponse HandleWebException(WebResponse httpResponse, WebException ex) {
            HttpWebResponse response = (HttpWebResponse)ex.Response;
            return response;
        }

        #region Public properties
        public IRESTRequest RESTRequest {
            get {
                return _restRequest;
            }
        }

        public HttpWebRequest HttpRequest {
            get {
                return _httpRequest;
            }
        }

        public HttpWebResponse HttpResponse {
            get {
                return _httpResponse;
            }
        }

        public WebException Exception {
            get {
                return _exception;
            }
        }

        public bool IsDone {
            get {
                lock (_getLock) {
                    return _done;
                }
            }
        }
        #endregion
    }
    #endregion

    #region Events
    /// <summary>
    /// The response is null when no HTTP response was received.
    /// </summary>
    public delegate void OnRequestSuccessEventHandler(IRESTRequest restRequest, HttpWebResponse response);
    public delegate void OnRequestFailedEventHandler(IRESTRequest restRequest, HttpWebResponse response);
    public delegate void OnSendingEventHandler(IRESTRequest restRequest);

    public event OnRequestSuccessEventHandler OnSuccess;
    public event OnRequestFailedEventHandler OnFailure;
    public event OnSendingEventHandler OnSending;
    #endregion

    #region Private constants
    /// <summary>
    /// In milliseconds, as HttpWebRequest.Timeout expects.
    /// </summary>
    private const int kDefaultTimeOut = 15000;

    public const int kMaxAsyncRequest = 2;
    #endregion

    #region Private fields
    /// <summary>
    /// Guards the queue push and handler removal in OnGotResponse.
    /// </summary>
    private object _threadAccessLock = new object();
    /// <summary>
    /// Guards the finished-task queue, which worker threads fill and Consume drains.
    /// </summary>
    private object _queueAccessLock = new object();

    private Queue<HttpRequestAsyncTask> _processedTaskQueue = new Queue<HttpRequestAsyncTask>();

    /// <summary>
    /// Constructed with 2, the same value as kMaxAsyncRequest. DoAsync pushes into it and
    /// ProcessNextTask starts tasks from it.
    /// </summary>
    private ParallelBuffer<HttpRequestAsyncTask> _taskBuffer = new ParallelBuffer<HttpRequestAsyncTask>(2);
    #endregion

    public RESTRequestSender() {
        this.UseSynchronousCalls = false;
        this.Timeout = kDefaultTimeOut;
        this.DefaultHost = null;
    }

    private void NotifyRequestSucceeded(IRESTRequest restRequest, HttpWebResponse response) {
        if (this.OnSuccess != null) {
            this.OnSuccess(restRequest, response);
        }
    }

    #region Public properties
    public string Name {
        get {
            return "RESTRequestSender";
        }
    }
    #endregion

    /// <summary>
    /// Listeners get only the request and the response, which is null when none arrived.
    /// </summary>
    private void NotifyRequestFailure(IRESTRequest restRequest, HttpWebResponse response, RequestErrorCode code) {
        if (this.OnFailure != null) {
            this.OnFailure(restRequest, response);
        }
    }

    private void NotifyRequestSending(IRESTRequest restRequest) {
        if (this.OnSending != null) {
            this.OnSending(restRequest);
        }
    }

    #region Public properties
    public int Timeout { get; set; }
    public bool UseSynchronousCalls { get; set; }
    public string DefaultHost { get; set; }
    #endregion

    /// <summary>
    /// Results reach requests only through this method or Consume. It must be called regularly, in
    /// synchronous mode as well.
    /// </summary>
    public void Update() {
        if (this.HasQueuedTasks()) {
            this.Consume();
        }
    }

    //-- Public methods
    public IEnumerator SendRequest(IRESTRequest restRequest) {
        // An action with no instruction ends here as Error/Invalid, before any connection is made.
        if (!restRequest.IsReady) {
            restRequest.Progress.Set(RESTRequestProgress.States.Error, RESTRequestProgress.Details.Invalid);
            yield break;
        }

        restRequest.Progress.Set(RESTRequestProgress.States.Waiting, RESTRequestProgress.Details.None);

        RESTProviderInfo info = restRequest.Provider;

        string reqHost = restRequest.Host;
        StringBuilder urlSB = new StringBuilder();

        // The host is taken from the request first, then the provider, then DefaultHost.
        if (!string.IsNullOrEmpty(reqHost)) {
            urlSB.Append(reqHost);
        } else if (!string.IsNullOrEmpty(info.Host)) {
            urlSB.Append(info.Host);
        } else {
            urlSB.Append(this.DefaultHost);
        }

        // The path is appended directly after the host, so the separator must come from one of
        // them.
        urlSB.Append(restRequest.Path);

        string url = urlSB.ToString();

        #region Web request setup
        HttpWebRequest httpRequest = CreateWebRequest(url);

        // Uses the provider's credentials when configured, otherwise the process default
        // credentials.
        if (info.HasAuthentication) {
            httpRequest.Credentials = new NetworkCredential(info.Authentication.Username, info.Authentication.Password);
        } else {
            httpRequest.Credentials = CredentialCache.DefaultCredentials;
        }

        // A null Proxy sends the request directly rather than through a system proxy.
        httpRequest.Proxy = null;
        httpRequest.Timeout = this.Timeout;

        httpRequest.Method = restRequest.Method;

        #region Body data handling
        // A body is written only when DataValues is set and the instruction produces a payload.
        // Otherwise no body and no Content-Type are sent.
        if (restRequest.Params.DataValues != null) {
            IDictionary dataValues = restRequest.GenerateDataPayload();

            if (dataValues != null) {
                httpRequest.ContentType = "application/json; charset=utf-8";

                try {
                    // GetRequestStream opens the connection, so network errors can surface here,
                    // before the send step. The stream is disposed with the writer.
                    using (StreamWriter streamWriter = new StreamWriter(httpRequest.GetRequestStream())) {
                        string json = MiniJSON.Json.Serialize(dataValues);
                        streamWriter.Write(json);
                        streamWriter.Flush();
                    }
                } catch (Exception exception) {
                    RESTLogger.Out.Exception(exception);
                    WebException webException = exception as WebException;
                    // A WebException maps its status to a detail, for example ConnectFailure gives
                    // Offline. Any other exception gives UnexpectedException. The coroutine then
                    // stops without sending.
                    restRequest.Progress.Set(RESTRequestProgress.States.Error, webException != null ? this.WebExceptionStatusToDetails(webException.Status) : RESTRequestProgress.Details.UnexpectedException);
                    this.NotifyRequestFailure(restRequest, null, RequestErrorCode.FatalError);
                    yield break;
                }
            }
        }
        #endregion

        #region Header data handling
        // A header is copied only when its key is non-null, not already set on the HTTP request,
        // and not restricted. Restricted names must be set through HttpWebRequest properties,
        // because adding them by name throws.
        foreach (DictionaryEntry entry in restRequest.Headers) {
            object key = entry.Key;

            if (key != null) {
                string skey = key.ToString();
                string value = restRequest.Headers[skey].ToString();

                if (httpRequest.Headers[skey] == null && !this.IsPropertyRestricted(skey)) {
                    httpRequest.Headers.Add((string)skey, value);
                }
            }
        }
        #endregion
        #endregion

        // Setup happens in one step and the send in the next, once the caller resumes the
        // enumerator.
        yield return null;

        restRequest.Progress.Set(RESTRequestProgress.States.Progressing, RESTRequestProgress.Details.None);

        this.NotifyRequestSending(restRequest);

        // Sync makes the blocking call on this thread, while async hands it to the buffer. Either
        // way the result is queued and then handled by Consume.
        if (this.UseSynchronousCalls) {
            this.DoSync(restRequest, httpRequest);
        } else {
            this.DoAsync(restRequest, httpRequest);
        }
    }

    public void Consume() {
        while (this.HasQueuedTasks()) {
            var httpTask = this.PollTask();
            // Success needs no exception, a finished task and a response. Any WebException makes
            // it false, including a 404 that carried a response.
            var success = httpTask.Exception == null && httpTask.IsDone && httpTask.HttpResponse != null;
            this.ProcessRequest(httpTask, success);
        }
    }

    #region Task handling methods
    private void PushTask(HttpRequestAsyncTask task) {
        lock (_queueAccessLock) {
            _processedTaskQueue.Enqueue(task);
        }
    }

    private HttpRequestAsyncTask PollTask() {
        lock (_queueAccessLock) {
            return _processedTaskQueue.Dequeue();
        }
    }

    public bool HasQueuedTasks() {
        lock (_queueAccessLock) {
            return _processedTaskQueue.Count > 0;
        }
    }

    /// <summary>
    /// A missing response gives Error. A response with success gives Completed/Done. A response
    /// with an exception gives Failed, with the body still stored. Each path resolves the task in
    /// the buffer and tries to start the next one.
    /// </summary>
    private void ProcessRequest(HttpRequestAsyncTask task, bool success) {
        HttpWebResponse httpResponse = task.HttpResponse;
        IRESTRequest restRequest = task.RESTRequest;

        // For example, an unresolvable host gives NameResolutionFailure, so the result is
        // Error/Connection and OnFailure with a null response. A wrapped non-web exception has
        // status UnknownError and ends as Error/Unknown.
        if (httpResponse == null) {
            RESTRequestProgress.Details detail = RESTRequestProgress.Details.UnexpectedException;

            if (task.Exception != null) {
                RESTLogger.Out.Error("An exception has occurred while getting data! :" + task.Exception.Message);
                RESTLogger.Out.Exception(task.Exception);

                if (task.Exception.InnerException != null) {
                    RESTLogger.Out.Exception(task.Exception.InnerException);
                }

                detail = this.WebExceptionStatusToDetails(task.Exception.Status);
            }

            restRequest.Progress.Set(RESTRequestProgress.States.Error, detail);

            this.NotifyRequestFailure(restRequest, null, RequestErrorCode.FatalError);
            _taskBuffer.Resolve(task);
            this.ProcessNextTask();
            return;
        }

        restRequest.Progress.Set(RESTRequestProgress.States.Progressing, RESTRequestProgress.Details.Receiving);

        try {
            // HandleResponse picks OnSuccess or OnFailure by status code, but on this branch
            // progress still becomes Completed/Done.
            if (success) {
                this.HandleResponse(restRequest, httpResponse);
                restRequest.Progress.Set(RESTRequestProgress.States.Completed, RESTRequestProgress.Details.Done);
            } else {
                // For example, a 404 arrives as a ProtocolError WebException with a response. The
                // error body is stored, OnFailure fires with NotFound, and progress becomes
                // Failed/Server.
                if (task.Exception != null) {
                    RESTLogger.Out.Error("An exception has occurred while getting data! :" + task.Exception.Message);
                    RESTLogger.Out.Exception(task.Exception);

                    this.HandleResponse(restRequest, httpResponse);
                    restRequest.Progress.Set(RESTRequestProgress.States.Failed, this.WebExceptionStatusToDetails(task.Exception.Status));
                } else {
                    RESTLogger.Out.Error("An unknown error has occurred while getting data from task!");
                    restRequest.Progress.Set(RESTRequestProgress.States.Failed, RESTRequestProgress.Details.Unknown);
                }
            }
        } finally {
            // The task is resolved and the next one tried even if reading the body throws.
            _taskBuffer.Resolve(task);
            this.ProcessNextTask();
        }
    }
    #endregion

    /// <summary>
    /// Sorts transport failures into progress details; any status not listed maps to Unknown.
    /// Timeout counts as Unreachable, not as a sending problem.
    /// </summary>
    private RESTRequestProgress.Details WebExceptionStatusToDetails(WebExceptionStatus status) {
        switch (status) {
            case WebExceptionStatus.Timeout:
            case WebExceptionStatus.ProxyNameResolutionFailure:
                return RESTRequestProgress.Details.Unreachable;

            case WebExceptionStatus.ConnectFailure:
            case WebExceptionStatus.ConnectionClosed:
                return RESTRequestProgress.Details.Offline;

            case WebExceptionStatus.NameResolutionFailure:
            case WebExceptionStatus.ReceiveFailure:
            case WebExceptionStatus.PipelineFailure:
            case WebExceptionStatus.KeepAliveFailure:
            case WebExceptionStatus.RequestProhibitedByProxy:
                return RESTRequestProgress.Details.Connection;

            case WebExceptionStatus.MessageLengthLimitExceeded:
                return RESTRequestProgress.Details.Invalid;

            case WebExceptionStatus.UnknownError:
                return RESTRequestProgress.Details.Unknown;

            case WebExceptionStatus.SendFailure:
            case WebExceptionStatus.Pending:
                return RESTRequestProgress.Details.Sending;

            case WebExceptionStatus.ProtocolError:
            case WebExceptionStatus.ServerProtocolViolation:
                return RESTRequestProgress.Details.Server;

            case WebExceptionStatus.RequestCanceled:
                return RESTRequestProgress.Details.Cancel;

            case WebExceptionStatus.TrustFailure:
            case WebExceptionStatus.SecureChannelFailure:
            case WebExceptionStatus.CacheEntryNotFound:
            case WebExceptionStatus.RequestProhibitedByCachePolicy:
                return RESTRequestProgress.Details.Client;

            case WebExceptionStatus.Success:
                return RESTRequestProgress.Details.Done;

            default:
                return RESTRequestProgress.Details.Unknown;
        }
    }

    private HttpWebResponse HandleWebException(HttpWebResponse httpResponse, WebException ex) {
        HttpWebResponse response = (HttpWebResponse)ex.Response;
        return response;
    }

    /// <summary>
    /// Reads and closes the response, stores the body string on the request, and notifies by status
    /// code. The returned string is the same as ResponseBody.
    /// </summary>
    private string HandleResponse(IRESTRequest restRequest, HttpWebResponse httpResponse) {
        string response = this.GetBodyContent(httpResponse);

        restRequest.ResponseBody = response;

        if (this.IsStatusCodeOK(httpResponse.StatusCode)) {
            this.NotifyRequestSucceeded(restRequest, httpResponse);
        } else {
            RESTLogger.Out.Error("RESTRequest " + restRequest.Url + " failed!");
            this.NotifyRequestFailure(restRequest, httpResponse, this.GetErrorCode(httpResponse.StatusCode));
        }

        return response;
    }

    /// <summary>
    /// HandleResponse uses this to choose between OnSuccess and OnFailure.
    /// </summary>
    private bool IsStatusCodeOK(HttpStatusCode code) {
        return this.GetErrorCode(code) == RequestErrorCode.None;
    }

    /// <summary>
    /// Status codes not listed count as success, including 301.
    /// </summary>
    private RequestErrorCode GetErrorCode(HttpStatusCode code) {
        switch (code) {
            case HttpStatusCode.Ambiguous:// 300
            case HttpStatusCode.Found:// 302
            case HttpStatusCode.SeeOther:// 303
            case HttpStatusCode.UseProxy:// 305
            case HttpStatusCode.Unused:// 306
            case HttpStatusCode.TemporaryRedirect:// 307
                return RequestErrorCode.NonConclusive;

            case HttpStatusCode.NotFound://404
                return RequestErrorCode.NotFound;

            case HttpStatusCode.BadRequest:// 400
            case HttpStatusCode.Unauthorized:// 401
            case HttpStatusCode.Forbidden:// 403
            case HttpStatusCode.MethodNotAllowed:// 405
            case HttpStatusCode.LengthRequired:// 411
            case HttpStatusCode.PreconditionFailed:// 412
            case HttpStatusCode.RequestEntityTooLarge:// 413
            case HttpStatusCode.RequestUriTooLong:// 414
            case HttpStatusCode.UnsupportedMediaType:// 415
            case HttpStatusCode.RequestedRangeNotSatisfiable:// 416
            case HttpStatusCode.ExpectationFailed:// 417
                return RequestErrorCode.ClientError;

            case HttpStatusCode.Conflict:// 409
                return RequestErrorCode.Conflict;

            case HttpStatusCode.InternalServerError:// 500
                return RequestErrorCode.FatalError;

            case HttpStatusCode.NotImplemented:// 501
            case HttpStatusCode.BadGateway:// 502
            case HttpStatusCode.ServiceUnavailable:// 503
            case HttpStatusCode.HttpVersionNotSupported:// 505
                return RequestErrorCode.ServerError;

            case HttpStatusCode.GatewayTimeout:// 504
                return RequestErrorCode.ServerTimeOut;

            // For example, 408 and 410 are not listed above, so they fall through to here.
            default:
                return RequestErrorCode.None;
        }
    }

    /// <summary>
    /// Reads the whole body, then closes the reader, the stream and the response in finally, so the
    /// response cannot be read again afterwards.
    /// </summary>
    private string GetBodyContent(HttpWebResponse response) {
        if (response == null) {
            return string.Empty;
        }

        var dataStream = response.GetResponseStream();
        var reader = new StreamReader(dataStream);

        string responseFromServer;

        try {
            responseFromServer = reader.ReadToEnd();
        } finally {
            reader.Close();
            dataStream.Close();
            response.Close();
        }

        if (responseFromServer == null) {
            return string.Empty;
        }

        return responseFromServer;
    }

    /// <summary>
    /// Names are matched with exact case, so only these spellings are filtered.
    /// </summary>
    private bool IsPropertyRestricted(string property) {
        switch (property) {
            case "Accept":
            case "Connection":
            case "Content-Length":
            case "Content-Type":
            case "Date":
            case "Expect":
            case "If-Modified-Since":
            case "Range":
            case "Referer":
            case "Transfer-Encoding":
            case "User-Agent":
            case "Proxy-Connection":
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// UriBuilder fills in http when the string has no scheme.
    /// </summary>
    private static HttpWebRequest CreateWebRequest(string uri) {
        UriBuilder builder = new UriBuilder(uri);

        return CreateWebRequest(builder.Uri);
    }

    /// <summary>
    /// Reaches WebRequest's non-public static prefixes field through reflection, so it depends on
    /// the runtime having a field of that name and type. Otherwise GetField returns null or the
    /// cast throws. Existing http and https entries are kept, and RegisterPrefix is called
    /// afterwards as well.
    /// </summary>
    private static void RegisterWebRequestCreator() {
        Type t = typeof(WebRequest);
        FieldInfo fi = t.GetField("prefixes", BindingFlags.NonPublic | BindingFlags.Static);
        var prefixes = (System.Collections.Specialized.HybridDictionary)fi.GetValue(null);

        if (!prefixes.Contains("http")) {
            prefixes.Add("http", new HttpRequestCreator());
        }

        if (!prefixes.Contains("https")) {
            prefixes.Add("https", new HttpRequestCreator());
        }

        WebRequest.RegisterPrefix("http", new HttpRequestCreator());
        WebRequest.RegisterPrefix("https", new HttpRequestCreator());
    }

    private static HttpWebRequest CreateWebRequest(Uri uri) {
        return (HttpWebRequest)new HttpRequestCreator().Create(uri);
    }

    /// <summary>
    /// Runs on the thread that ran the task. It only queues the task and unsubscribes, leaving all
    /// handling to Consume.
    /// </summary>
    public void OnGotResponse(HttpRequestAsyncTask sender, bool success) {
        lock (_threadAccessLock) {
            this.PushTask(sender);
            sender.GotResponse -= this.OnGotResponse;
        }
    }

    /// <summary>
    /// Blocks the caller until the response arrives or the timeout passes; the result then waits in
    /// the queue for Consume.
    /// </summary>
    private void DoSync(IRESTRequest restRequest, HttpWebRequest httpRequest) {
        HttpRequestAsyncTask httpTask = new HttpRequestAsyncTask(restRequest, httpRequest);
        httpTask.GotResponse += this.OnGotResponse;
        httpTask.Run(null);
    }

    /// <summary>
    /// Pushes first, then tries to start. When the buffer cannot process yet, the task waits until
    /// a later ProcessRequest calls ProcessNextTask.
    /// </summary>
    private void DoAsync(IRESTRequest restRequest, HttpWebRequest httpRequest) {
        HttpRequestAsyncTask httpTask = new HttpRequestAsyncTask(restRequest, httpRequest);
        httpTask.GotResponse += this.OnGotResponse;

        _taskBuffer.Push(httpTask);
        this.ProcessNextTask();
    }

    /// <summary>
    /// Starts at most one task per call, on the ThreadPool.
    /// </summary>
    private void ProcessNextTask() {
        if (!_taskBuffer.CanProcess || _taskBuffer.PendingItemCount <= 0) {
            return;
        }

        HttpRequestAsyncTask task = _taskBuffer.Process();

        if (task != null) {
            ThreadPool.QueueUserWorkItem(new WaitCallback(task.Run));
        }
    }
}
