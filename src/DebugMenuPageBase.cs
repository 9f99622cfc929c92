using UnityEngine;

/// <summary>
/// Base of the debug menu pages. DebugMenu shows one page at a time and calls OnOpen each time the
/// page is shown; the page's buttons change the cheats and profile values and may close the menu.
/// </summary>
public class DebugMenuPageBase : MonoBehaviour
{
    /// <summary>
    /// Called by DebugMenu each time the page is shown; pages refresh their values here.
    /// </summary>
    public virtual void OnOpen()
    {
    }

    /// <summary>
    /// Asks the debug menu to close; DebugHud closes it on its next update.
    /// </summary>
    protected void CloseDebugMenu()
    {
        if (DebugMenu.Instance != null)
        {
            DebugMenu.Instance.OnCloseClick();
        }
    }

    /// <summary>
    /// The index after current in [first, count - 1], wrapping to first after the last one.
    /// Example: (4, 5, 0) gives 0.
    /// </summary>
    protected int GetNextIndex(int current, int count, int first)
    {
        int next = current + 1;
        return next >= count ? first : next;
    }

    /// <summary>
    /// The index before current in [first, count - 1], wrapping to count - 1 before the first one.
    /// Example: (0, 5, 0) gives 4.
    /// </summary>
    protected int GetPrevIndex(int current, int count, int first)
    {
        int prev = current - 1;
        return prev < first ? count - 1 : prev;
    }

    /// <summary>
    /// Refreshes the currency and stars shown by the top menu after a cheat changed them.
    /// </summary>
    protected void UpdateTopMenu()
    {
        Utilities.SetTopUIDirty();
    }
}
