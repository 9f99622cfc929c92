// Stand-in for NGUI: UIDragPanelContents, which passes drags on its object to a draggable panel.
using UnityEngine;

/// <summary>
/// Passes the drags that its object gets to <see cref="draggablePanel"/>.
/// </summary>
public class UIDragPanelContents : MonoBehaviour
{
    /// <summary>
    /// Panel that the drags move.
    /// </summary>
    public UIDraggablePanel draggablePanel;

    /// <summary>
    /// Moves the panel by the drag <paramref name="delta"/>.
    /// </summary>
    protected virtual void OnDrag(Vector2 delta)
    {
        if (enabled && draggablePanel != null)
            draggablePanel.Drag(delta);
    }
}
