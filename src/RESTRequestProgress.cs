/*
 * Tracks a request's state and detail pair and raises events when it changes. Set is the notifying
 * path: it snapshots the old values into a private previous progress, stores the new ones, and
 * reports which part changed. It also fires completed or failed when the state moves into one of
 * those values. Copy only overwrites the fields and raises nothing, which keeps the snapshot
 * quiet. All writes take one lock, and handlers run while it is held, on whichever thread called
 * Set.
 */
using System;
using System.Text;

/// <summary>
/// <para>A class to track and notify changes in <see cref="RESTRequestProgress"/>.</para>
/// <para>The values can be set within this class which will also set the apropiate values of the affilated <see cref="IRESTRequest"/>.</para>
/// </summary>
public class RESTRequestProgress {
    #region Events
    /// <summary>
    /// Receives the live progress and the snapshot holding the values from before the change.
    /// </summary>
    public delegate void OnChangedEventHandler(RESTRequestProgress newState, RESTRequestProgress oldState, RESTRequestProgress.Changes changeType);

    public delegate void OnCompletedEventHandler(IRESTRequest request);
    public delegate void OnFailedEventHandler(IRESTRequest request);

    public event OnChangedEventHandler OnChanged;
    public event RESTRequestProgress.OnCompletedEventHandler OnCompleted;
    public event RESTRequestProgress.OnFailedEventHandler OnFailed;
    #endregion

    #region Enums
    /// <summary>
    /// None means the new pair equals the old one, and OnChanged is not raised for it.
    /// </summary>
    public enum Changes {
        State,
        Detail,
        Both,
        None,
    }

    public enum States {
        None,
        Waiting,
        Progressing,
        Completed,
        Failed,
        Error,
    }

    public enum Details {
        None,
        Connection,
        Sending,
        Receiving,
        Done,
        Server,
        Client,
        Sender,
        Offline,
        Unreachable,
        Invalid,
        UnexpectedException,
        Unknown,
        Undefined,
        Cancel,
    }
    #endregion

    #region Private fields
    /// <summary>
    /// Writing these fields directly bypasses Set, so no event is raised.
    /// </summary>
    public RESTRequestProgress.States _state;
    public RESTRequestProgress.Details _detail;

    /// <summary>
    /// Created on the first Set and refreshed by Copy on later calls; this is the oldState handed
    /// to OnChanged.
    /// </summary>
    private RESTRequestProgress _previousProgress;
    private object _mutationAccessLock = new object();
    #endregion

    public RESTRequestProgress(IRESTRequest request) {
        this.Request = request;
    }

    public RESTRequestProgress(IRESTRequest request, RESTRequestProgress.States state, RESTRequestProgress.Details detail) {
        this.Request = request;
        this.Copy(state, detail);
    }

    public RESTRequestProgress(IRESTRequest request, RESTRequestProgress progress) {
        this.Request = request;
        this.Copy(progress);
    }

    #region Public properties
    public IRESTRequest Request { get; protected set; }
    /// <summary>
    /// Assigning State or Detail alone goes through Set, which keeps the other half and raises the
    /// usual events.
    /// </summary>
    public RESTRequestProgress.States State {
        get {
            return _state;
        }

        set {
            this.Set(value, _detail);
        }
    }

    public RESTRequestProgress.Details Detail {
        get {
            return _detail;
        }

        set {
            this.Set(_state, value);
        }
    }
    #endregion

    /// <summary>
    /// Copy changes values without any notification. The constructors use it, so creating a
    /// progress raises nothing.
    /// </summary>
    public void Copy(RESTRequestProgress progress) {
        this.Copy(progress.State, progress.Detail);
    }

    public void Copy(RESTRequestProgress.States state, RESTRequestProgress.Details detail) {
        lock (_mutationAccessLock) {
            _state = state;
            _detail = detail;
        }
    }

    public void Set(RESTRequestProgress progress) {
        this.Set(progress.State, progress.Detail);
    }

    public void Set(RESTRequestProgress.States state, RESTRequestProgress.Details detail) {
        lock (_mutationAccessLock) {
            RESTRequestProgress.Changes change;

            // The first Set always reports Both, even when a part is unchanged. For example,
            // moving a fresh None/None to Waiting/None reports Both, not State.
            if (_previousProgress == null) {
                change = RESTRequestProgress.Changes.Both;
                _previousProgress = new RESTRequestProgress(this.Request, _state, _detail);
            } else {
                // The change is measured before the snapshot is overwritten. For example,
                // Progressing/None to Progressing/Sending yields Detail.
                change = this.GetChange(state, detail);
                _previousProgress.Copy(this);
            }

            _state = state;
            _detail = detail;
            this.NotifyOnChanged(change);

            // Completed/failed fire whenever the state itself changes, whether or not the detail
            // changes with it.
            if (_previousProgress.State != state) {
                // Failed and Error both raise OnFailed, so moving from Failed to Error raises it
                // again. Completed to Completed with a new detail raises nothing.
                switch (state) {
                    case RESTRequestProgress.States.Failed:
                    case RESTRequestProgress.States.Error:
                        this.NotifyOnFailed();
                        break;
                    case RESTRequestProgress.States.Completed:
                        this.NotifyOnCompleted();
                        break;
                }
            }
        }
    }

    private RESTRequestProgress.Changes GetChange(RESTRequestProgress newProgress) {
        return this.GetChange(newProgress.State, newProgress.Detail);
    }

    /// <summary>
    /// This compares against the current fields, so it must run before Set overwrites them.
    /// </summary>
    private RESTRequestProgress.Changes GetChange(RESTRequestProgress.States newState, RESTRequestProgress.Details newDetail) {
        bool hasChangedState = _state != newState;
        bool hasChangedDetail = _detail != newDetail;

        if (hasChangedState && hasChangedDetail) {
            return RESTRequestProgress.Changes.Both;
        }

        if (hasChangedState) {
            return RESTRequestProgress.Changes.State;
        }

        if (hasChangedDetail) {
            return RESTRequestProgress.Changes.Detail;
        }

        return RESTRequestProgress.Changes.None;
    }

    /// <summary>
    /// Every real change is also written to the console.
    /// </summary>
    private void NotifyOnChanged(RESTRequestProgress.Changes change) {
        if (change != RESTRequestProgress.Changes.None) {
            Console.WriteLine("> Progress change! " + this.ToString());
        }

        if (this.OnChanged != null && change != RESTRequestProgress.Changes.None) {
            this.OnChanged(this, _previousProgress, change);
        }
    }

    private void NotifyOnCompleted() {
        if (this.OnCompleted != null) {
            this.OnCompleted(this.Request);
        }
    }

    private void NotifyOnFailed() {
        if (this.OnFailed != null) {
            this.OnFailed(this.Request);
        }
    }

    /// <summary>
    /// The hash code tells instances apart in the log, for example a request's progress and its
    /// snapshot.
    /// </summary>
    public override string ToString() {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("RESTRequestProgress : [ ");
        stringBuilder.Append(this.State);
        stringBuilder.Append(" | ");
        stringBuilder.Append(this.Detail);
        stringBuilder.Append(" ] (");
        stringBuilder.Append(this.GetHashCode());
        stringBuilder.Append(")");

        return stringBuilder.ToString();
    }
}
