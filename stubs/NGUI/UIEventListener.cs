// Stand-in for NGUI: UIEventListener, which calls delegates when its object gets interface events.
using UnityEngine;

/// <summary>
/// Calls its delegates when its GameObject gets the matching event.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    /// <summary>
    /// An event handler that gets the object of the event.
    /// </summary>
    public delegate void VoidDelegate(GameObject go);

    /// <summary>
    /// Called when the object is clicked.
    /// </summary>
    public VoidDelegate onClick;

    private void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }

    /// <summary>
    /// The listener of <paramref name="go"/>, added to it if it has none.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
            listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}
