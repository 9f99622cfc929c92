using System.Collections;

/// <summary>
/// <para>IRESTRequestSender represents an webserver based HTTP request sender.</para> 
/// </summary>
internal interface IRESTRequestSender {
    #region Events
    /// <summary>
    /// Raised with the raw HttpWebResponse, before the request's own progress changes to Completed.
    /// </summary>
    event RESTRequestSender.OnRequestSuccessEventHandler OnSuccess;
    /// <summary>
    /// Raised for HTTP error codes and for transport failures; with no response the argument is
    /// null.
    /// </summary>
    event RESTRequestSender.OnRequestFailedEventHandler OnFailure;
    #endregion

    #region Properties
    /// <summary>
    /// <para>Notifies when a request is being sent. It only conveys a message that it is being sent, NOT that the request it sent. It might just been scheduled for sending.</para>
    /// </summary>
    /// <value></value>
    event RESTRequestSender.OnSendingEventHandler OnSending;

    /// <summary>
    /// Gets the name of this request sender.
    /// </summary>
    /// <value></value>
    string Name { get; }

    /// <summary>
    /// Gets or sets the time out duration request timeout after timewait ms. Also acts as Read Write Timeout.
    /// </summary>
    /// <value></value>
    int Timeout { get; set; }

    /// <summary>
    /// Gets or sets whether to use synchronous calls or asynchronous calls.
    /// </summary>
    /// <value></value>
    bool UseSynchronousCalls { get; set; }

    /// <summary>
    /// Gets or sets the host used as fallback when neither the request nor its provider has a host.
    /// </summary>
    /// <value></value>
    string DefaultHost { get; set; }
    #endregion

    /// <summary>
    /// Call once per frame on the thread that should run the callbacks; finished tasks are only
    /// delivered from here or from Consume.
    /// </summary>
    void Update();

    /// <summary>
    /// Prepares and sends an HTTP request for the specified restRequest. The outcome is reported through its <see cref="RESTRequestProgress"/> and the success and failure listeners.
    /// Returns an IEnumerator, so the caller must drive it, either as a Unity coroutine or by
    /// calling MoveNext.
    /// </summary>
    /// <param name="restRequest"></param>
    /// <returns></returns>
    IEnumerator SendRequest(IRESTRequest restRequest);

    /// <summary>
    /// Consumes all the queued <c>RESTRequestSender.HttpRequestAsyncTask</c>. Will updated the responding <see cref="IRESTRequest"/>'s <see cref="RESTRequestProgress"/>. 
    /// </summary>
    void Consume();
}
