using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends REST requests through the engine's WWW, with JSON bodies, to the provider's host or, for a
/// provider without host, to the game server. WWW only GETs and POSTs, so other methods are POSTed
/// with the method named in the X-HTTP-Method-Override header. Answers are delivered by
/// <see cref="Update"/>.
/// </summary>
internal class WWWRESTRequestSender : IRESTRequestSender
{
    /// <summary>
    /// In milliseconds, like <see cref="RESTRequestSender"/>.
    /// </summary>
    private const int kDefaultTimeOut = 15000;

    private class Sending
    {
        public IRESTRequest Request;
        public WWW Www;
        public DateTime Deadline;
    }

    private readonly List<Sending> _sending = new List<Sending>();

    public event RESTRequestSender.OnRequestSuccessEventHandler OnSuccess;
    public event RESTRequestSender.OnRequestFailedEventHandler OnFailure;
    public event RESTRequestSender.OnSendingEventHandler OnSending;

    public WWWRESTRequestSender()
    {
        Timeout = kDefaultTimeOut;
        DefaultHost = WWWCache.Instance.ServerURL;
    }

    public string Name
    {
        get { return "WWWRESTRequestSender"; }
    }

    public int Timeout { get; set; }

    /// <summary>
    /// Kept for the interface: WWW calls are always asynchronous.
    /// </summary>
    public bool UseSynchronousCalls { get; set; }

    public string DefaultHost { get; set; }

    public void Update()
    {
        Consume();
    }

    public IEnumerator SendRequest(IRESTRequest restRequest)
    {
        if (!restRequest.IsReady)
        {
            restRequest.Progress.Set(RESTRequestProgress.States.Error, RESTRequestProgress.Details.Invalid);
            yield break;
        }

        restRequest.Progress.Set(RESTRequestProgress.States.Waiting, RESTRequestProgress.Details.None);

        string url = (string.IsNullOrEmpty(restRequest.Host) ? DefaultHost : restRequest.Host) + restRequest.Path;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json; charset=utf-8";
        foreach (DictionaryEntry entry in restRequest.Headers)
        {
            headers[entry.Key.ToString()] = entry.Value.ToString();
        }
        if (restRequest.Provider.HasAuthentication)
        {
            string credentials = restRequest.Provider.Authentication.Username + ":" + restRequest.Provider.Authentication.Password;
            headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
        }

        byte[] body = null;
        if (restRequest.Method != "GET")
        {
            if (restRequest.Method != "POST")
            {
                headers["X-HTTP-Method-Override"] = restRequest.Method;
            }

            IDictionary data = restRequest.Params.DataValues != null ? restRequest.GenerateDataPayload() : null;
            body = Encoding.UTF8.GetBytes(data != null ? MiniJSON.Json.Serialize(data) : "{}");
        }

        // Waits one frame between setup and sending, like the HTTP sender.
        yield return null;

        restRequest.Progress.Set(RESTRequestProgress.States.Progressing, RESTRequestProgress.Details.Sending);
        if (OnSending != null)
        {
            OnSending(restRequest);
        }

        _sending.Add(new Sending { Request = restRequest, Www = new WWW(url, body, headers), Deadline = DateTime.UtcNow.AddMilliseconds(Timeout) });
    }

    /// <summary>
    /// Delivers every request whose answer is in or whose time is out: body parsed into
    /// ResponseBody (a dictionary for a JSON object), progress set, and OnSuccess or OnFailure.
    /// </summary>
    public void Consume()
    {
        for (int i = 0; i < _sending.Count; i++)
        {
            Sending sending = _sending[i];
            bool timedOut = !sending.Www.isDone && DateTime.UtcNow > sending.Deadline;
            if (!sending.Www.isDone && !timedOut)
            {
                continue;
            }

            _sending.RemoveAt(i--);
            IRESTRequest request = sending.Request;

            if (timedOut)
            {
                RESTLogger.Out.Error("RESTRequest " + request.Url + " timed out.");
                request.Progress.Set(RESTRequestProgress.States.Error, RESTRequestProgress.Details.Unreachable);
                NotifyFailure(request);
                continue;
            }

            // No status means no answer at all: the server could not be reached.
            if (!sending.Www.responseHeaders.ContainsKey("STATUS"))
            {
                RESTLogger.Out.Error("RESTRequest " + request.Url + " failed: " + sending.Www.error);
                request.Progress.Set(RESTRequestProgress.States.Error, RESTRequestProgress.Details.Offline);
                NotifyFailure(request);
                continue;
            }

            request.Progress.Set(RESTRequestProgress.States.Progressing, RESTRequestProgress.Details.Receiving);
            string text = sending.Www.text;
            object json = string.IsNullOrEmpty(text) ? null : MiniJSON.Json.Deserialize(text);
            request.ResponseBody = json is IDictionary ? json : text;

            if (sending.Www.error == null)
            {
                if (OnSuccess != null)
                {
                    OnSuccess(request, null);
                }
                request.Progress.Set(RESTRequestProgress.States.Completed, RESTRequestProgress.Details.Done);
            }
            else
            {
                RESTLogger.Out.Error("RESTRequest " + request.Url + " failed: " + sending.Www.error);
                NotifyFailure(request);
                request.Progress.Set(RESTRequestProgress.States.Failed, RESTRequestProgress.Details.Server);
            }
        }
    }

    /// <summary>
    /// WWW gives no HttpWebResponse, so listeners get null.
    /// </summary>
    private void NotifyFailure(IRESTRequest request)
    {
        if (OnFailure != null)
        {
            OnFailure(request, null);
        }
    }
}
