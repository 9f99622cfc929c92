using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends the game server's requests: committed requests wait in a queue and go one after another,
/// in commit order, so a later request sees what an earlier one changed on the server. Also checks
/// the server's availability for <see cref="WWWStashboard"/>.
/// </summary>
public partial class WWWManager : UnityService<WWWManager>
{
    private readonly List<IRequest> _queue = new List<IRequest>();
    private IRequest _sending;

    /// <summary>
    /// The pings sent by CheckServerAvailability whose answer still sets the server status.
    /// </summary>
    private readonly List<PingRequest> _pingConditionRequests = new List<PingRequest>();

    /// <summary>
    /// Queues the request; it is sent once the requests committed before it are done.
    /// </summary>
    public void Commit(IRequest request)
    {
        _queue.Add(request);
    }

    /// <summary>
    /// Drops every queued request and forgets the one being sent; none of them calls back.
    /// </summary>
    public void Reset()
    {
        StopAllCoroutines();
        _queue.Clear();
        _sending = null;
        _pingConditionRequests.Clear();
    }

    public override void Update()
    {
        // Starts the server check while the status is unknown; WWWStashboard sends no new ping
        // while one is out or after its answer.
        WWWStashboard.DetectServerStatus();

        foreach (IRequest request in _queue)
        {
            request.PendingUpdate();
        }

        if (_sending != null)
        {
            _sending.Update();
            return;
        }

        IRequest next = _queue.Find(r => !r.BlockRequest);
        if (next == null)
        {
            return;
        }
        _queue.Remove(next);

        if (!next.IsReady())
        {
            next.ExecuteCallbacks(RequestResult.Failed, RequestErrorCode.BadRequest);
        }
        else if (!next.CanSendRequest())
        {
            next.ExecuteCallbacks(RequestResult.Failed, RequestErrorCode.CannotSendRequest);
        }
        else
        {
            _sending = next;
            StartCoroutine(Send(next));
        }
    }

    private IEnumerator Send(IRequest request)
    {
        yield return request.SendRequest();

        if (request.Result == RequestResult.Succeeded)
        {
            _queue.AddRange(request.PostConditionalRequests);
        }
        _sending = null;
    }

    /// <summary>
    /// Pings the server; the answer sets the server status: Connected, NotReachable when no answer
    /// came, ServerNotAvailable when the server answered with an error.
    /// </summary>
    public void CheckServerAvailability()
    {
        PingRequest request = new PingRequest();
        request.SetupRequest();
        request.OnCompleted += OnServerAvailabilityChecked;
        _pingConditionRequests.Add(request);
        Commit(request);
    }

    /// <summary>
    /// Forgets the pings of CheckServerAvailability: queued ones are not sent, and the answer of
    /// one being sent no longer sets the status.
    /// </summary>
    public void CleanUpPingConditionRequests()
    {
        foreach (PingRequest request in _pingConditionRequests)
        {
            _queue.Remove(request);
        }
        _pingConditionRequests.Clear();
    }

    private void OnServerAvailabilityChecked(RequestResult result, PingRequest request)
    {
        if (!_pingConditionRequests.Remove(request))
        {
            return;
        }

        if (Cheats.UseFakeServerDownConnection && Cheats.FakeServerDownConnection)
        {
            // The debug menu's page 7 fakes the server being down.
            WWWStashboard.SetServerStatus(ServerStatus.ServerNotAvailable);
        }
        else if (result == RequestResult.Succeeded)
        {
            WWWStashboard.SetServerStatus(ServerStatus.Connected);
        }
        else if (request.ResponseHeader.ContainsKey("STATUS"))
        {
            WWWStashboard.SetServerStatus(ServerStatus.ServerNotAvailable);
        }
        else
        {
            WWWStashboard.SetServerStatus(ServerStatus.NotReachable);
        }
    }
}
