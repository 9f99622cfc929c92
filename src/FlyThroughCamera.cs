/*
 * Signals the end of a fly-through: FlyThroughDone raises the event, removes every handler so
 * later calls raise nothing unless handlers are added again, and sets IsDone.
 */
using UnityEngine;

public class FlyThroughCamera : MonoBehaviour
{
    public delegate void OnFlyThroughDoneHandler();
    public event OnFlyThroughDoneHandler OnFlyThroughDone;

    private bool _done;

    public bool IsDone { get { return _done; } }

    public void FlyThroughDone()
    {
        if (OnFlyThroughDone != null)
        {
            OnFlyThroughDone();
            OnFlyThroughDone = null;
        }

        _done = true;
    }
}
