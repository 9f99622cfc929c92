using System.Collections;


public interface IRESTRequestSender
{
    string Name { get; }
    bool UseSynchronousCalls { get; set; }
    
    /// <summary>
    /// Returns an IEnumerator, so the caller must drive it, either as a Unity coroutine or by
    /// calling MoveNext.
    /// </summary>
    IEnumerator SendRequest(IRESTRequest restRequest);
    void Update();
}
