using System.Collections;

/// <summary>
/// IRESTRequest represents an request to a REST webserver.
/// </summary>
public interface IRESTRequest {
    #region Events
    event IRESTRequestDelegates.OnCompletedEventHandler OnCompleted;
    event IRESTRequestDelegates.OnCanceledEventHandler OnCanceled;
    event IRESTRequestDelegates.OnFailedEventHandler OnFailed;
    #endregion

    #region Properties
    /// <summary>
    /// Gets the progress of the current request.
    /// </summary>
    /// <value></value>
    RESTRequestProgress Progress { get; }

    /// <summary>
    /// Gets the provider which this request is translated for.
    /// </summary>
    /// <value></value>
    RESTProviderInfo Provider { get; }

    /// <summary>
    /// Gets the instruction for the current action of this request.
    /// </summary>
    /// <value></value>
    RESTProviderInfo.Instruction Instruction { get; }

    /// <summary>
    /// Gets the headers to be sent with this request.
    /// </summary>
    /// <value></value>
    IDictionary Headers { get; }

    /// <summary>
    /// Gets the parameters of this request.
    /// </summary>
    /// <value></value>
    RESTRequestParams Params { get; }

    /// <summary>
    /// Holds the raw body text after a response is read, and is reset to an empty dictionary by
    /// ResetForRetry.
    /// </summary>
    object ResponseBody { get; set; }

    Flags<RESTRequestFlags> Flags { get; }

    Flags CustomFlags { get; }

    /// <summary>
    /// Gets whether this request is ready to be sent or not.
    /// </summary>
    /// <value></value>
    bool IsReady { get; }

    /// <summary>
    /// Gets whether it is okay to retry this request, in case it does fail.
    /// </summary>
    /// <value></value>
    bool CanRetry { get; set; }

    /// <summary>
    /// Only stored here; nothing in the sender reads or increments it.
    /// </summary>
    int RetryCount { get; set; }

    string Method { get; }

    string Host { get; }

    string Path { get; }

    /// <summary>
    /// Host followed directly by Path, so Path must begin with any separator it needs.
    /// </summary>
    string Url { get; }

    string Action { get; }
    #endregion

    /// <summary>
    /// Clears progress to None/None without raising completion or failure, so the request can be
    /// sent again.
    /// </summary>
    void ResetForRetry();
    bool HasFlags(int flags);
    bool HasCustomFlags(int flags);

    string GetResponseBodyString();

    /// <summary>
    /// Turns the data values into the JSON body through the current instruction; it needs IsReady
    /// to be true.
    /// </summary>
    IDictionary GenerateDataPayload();

    /// <summary>
    /// Raises exactly one of the completed, failed or canceled events according to the current
    /// progress; it does nothing for None, Waiting or Progressing.
    /// </summary>
    void ProcessResponse();
}
