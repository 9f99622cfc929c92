/*
 * Holds one request bound to a provider and an action, together with its parameters, headers,
 * flags, progress and response body. Method, path and URL are recomputed from the provider on
 * every read, so they follow later changes to Params. Once a sender has set the final progress,
 * ProcessResponse turns that state into one of three events, each followed by a virtual hook that
 * subclasses can override.
 */
using System.Collections;
using System.Collections.Generic;

public class RESTRequest : IRESTRequest {
    #region Events
    public event IRESTRequestDelegates.OnCompletedEventHandler OnCompleted;
    public event IRESTRequestDelegates.OnCanceledEventHandler OnCanceled;
    public event IRESTRequestDelegates.OnFailedEventHandler OnFailed;
    #endregion

    /// <summary>
    /// Params, flags and headers start out empty. Progress starts at None/None because its fields
    /// default to the first enum members.
    /// </summary>
    public RESTRequest(RESTProviderInfo provider, string action) {
        this.Progress = new RESTRequestProgress(this);
        this.Provider = provider;
        this.Action = action;

        this.Params = new RESTRequestParams();

        this.Flags = new Flags<RESTRequestFlags>();
        this.CustomFlags = new Flags();

        this.Headers = new Dictionary<string, object>();
    }

    /// <summary>
    /// A null dataValues means the sender writes no body.
    /// </summary>
    public RESTRequest(RESTProviderInfo provider, string action, IDictionary pathValues, IDictionary dataValues) {
        this.Progress = new RESTRequestProgress(this);
        this.Provider = provider;
        this.Action = action;

        this.Params = new RESTRequestParams();
        this.Params.PathValues = pathValues;
        this.Params.DataValues = dataValues;

        this.Flags = new Flags<RESTRequestFlags>();
        this.CustomFlags = new Flags();

        this.Headers = new Dictionary<string, object>();
    }

    /// <summary>
    /// A null parameters object is replaced with an empty one, so Params is never null after
    /// construction.
    /// </summary>
    public RESTRequest(RESTProviderInfo provider, string action, RESTRequestParams parameters) {
        this.Progress = new RESTRequestProgress(this);
        this.Provider = provider;
        this.Action = action;

        this.Params = parameters;

        if (this.Params == null) {
            this.Params = new RESTRequestParams();
        }

        this.Flags = new Flags<RESTRequestFlags>();
        this.CustomFlags = new Flags();

        this.Headers = new Dictionary<string, object>();
    }

    public RESTRequestProgress Progress { get; protected set; }
    public RESTProviderInfo Provider { get; protected set; }

    /// <summary>
    /// This is looked up on every read. It is null when the provider has no instruction for Action,
    /// which makes IsReady false and Method null.
    /// </summary>
    public RESTProviderInfo.Instruction Instruction { get { return this.Provider.GetInstruction(this.Action); } }

    public IDictionary Headers { get; protected set; }
    public RESTRequestParams Params { get; set; }
    public Flags<RESTRequestFlags> Flags { get; protected set; }
    public Flags CustomFlags { get; protected set; }

    public object ResponseBody { get; set; }

    public bool IsReady {
        get {
            return this.Instruction != null;
        }
    }

    public bool CanRetry { get; set; }
    public int RetryCount { get; set; }

    public string Method {
        get {
            if (this.Instruction != null) {
                return this.Instruction.Method;
            }

            return null;
        }
    }

    /// <summary>
    /// This is always the provider's host. The sender falls back to its own DefaultHost only when
    /// it is empty.
    /// </summary>
    public string Host {
        get {
            return this.Provider.Host;
        }
    }

    public string Path { get { return this.Provider.GetActionPath(this.Action, this.Params.PathValues); } }

    /// <summary>
    /// Host and path are joined with no separator added, so one of them has to supply the slash.
    /// </summary>
    public string Url { get { return this.Host + this.Path; } }

    public string Action { get; protected set; }

    /// <summary>
    /// Resets progress to None/None, which raises OnChanged through Set. It then swaps in an empty
    /// dictionary, so GetResponseBodyString serializes it instead of returning an empty string.
    /// </summary>
    public void ResetForRetry() {
        this.Progress.Set(RESTRequestProgress.States.None, RESTRequestProgress.Details.None);
        this.ResponseBody = new Dictionary<string, object>();
    }

    public bool HasFlags(int flags) {
        return this.Flags.GetFlag(flags);
    }

    public bool HasCustomFlags(int flags) {
        return this.CustomFlags.GetFlag(flags);
    }

    /// <summary>
    /// Null gives an empty string, and a dictionary is serialized to JSON with MiniJSON. Anything
    /// else, such as the raw string the sender stores, goes through ToString.
    /// </summary>
    public string GetResponseBodyString() {
        if (this.ResponseBody == null) {
            return string.Empty;
        }

        if (this.ResponseBody is IDictionary) {
            return MiniJSON.Json.Serialize(this.ResponseBody);
        }

        return this.ResponseBody.ToString();
    }

    /// <summary>
    /// Requires IsReady, because Instruction is used here without a null check.
    /// </summary>
    public IDictionary GenerateDataPayload() {
        return this.Instruction.GenerateData(this.Params.DataValues);
    }

    /// <summary>
    /// Error and Failed both count as failure, unless Detail is Cancel, which is reported as a
    /// cancel instead. None, Waiting and Progressing raise nothing, so a call made before the
    /// request finishes has no effect.
    /// </summary>
    public void ProcessResponse() {
        if (this.Progress.State == RESTRequestProgress.States.Error || this.Progress.State == RESTRequestProgress.States.Failed) {
            if (this.Progress.Detail == RESTRequestProgress.Details.Cancel) {
                this.NotifyOnCanceled();
            } else {
                this.NotifyOnFailed();
            }
        } else if (this.Progress.State == RESTRequestProgress.States.Completed) {
            this.NotifyOnCompleted();
        }
    }

    /// <summary>
    /// Listeners run first, then the overridable hook.
    /// </summary>
    private void NotifyOnFailed() {
        if (this.OnFailed != null) {
            this.OnFailed(this);
        }

        this.Failed();
    }

    private void NotifyOnCanceled() {
        if (this.OnCanceled != null) {
            this.OnCanceled(this);
        }

        this.Canceled();
    }

    private void NotifyOnCompleted() {
        if (this.OnCompleted != null) {
            this.OnCompleted(this);
        }

        this.Completed();
    }

    protected virtual void Failed() { }
    protected virtual void Canceled() { }
    protected virtual void Completed() { }
}
