// Stand-in for NGUI: UIDraggablePanel, a panel whose contents are dragged (it moves the panel; nothing is drawn).
using UnityEngine;

/// <summary>
/// A panel scrolled by dragging: a drag moves the panel along <see cref="scale"/> and shifts
/// its clipping back, so the window stays and the contents move.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
    /// <summary>
    /// Axes the panel moves along (1,0,0 horizontal, 0,1,0 vertical).
    /// </summary>
    public Vector3 scale = new Vector3(1f, 0f, 0f);

    /// <summary>
    /// Movement of the last drag, which would carry on after the drag.
    /// </summary>
    public Vector3 currentMomentum = Vector3.zero;

    private bool _hasStart;
    private Vector3 _startPosition;
    private Vector4 _startClip;

    private void Start()
    {
        KeepStart();
    }

    /// <summary>
    /// Puts the contents back where they were when the panel started, and stops their momentum.
    /// </summary>
    public void ResetPosition()
    {
        KeepStart();
        transform.localPosition = _startPosition;
        GetComponent<UIPanel>().clipRange = _startClip;
        currentMomentum = Vector3.zero;
    }

    /// <summary>
    /// Moves the contents by <paramref name="delta"/> along <see cref="scale"/>.
    /// </summary>
    internal void Drag(Vector2 delta)
    {
        KeepStart();
        Vector3 offset = new Vector3(delta.x * scale.x, delta.y * scale.y, 0f);
        MoveBy(this, offset);
        currentMomentum = offset;
    }

    /// <summary>
    /// Moves the panel of <paramref name="panel"/> by <paramref name="offset"/> and its clipping the other way.
    /// </summary>
    internal static void MoveBy(Component panel, Vector3 offset)
    {
        panel.transform.localPosition += offset;
        UIPanel uiPanel = panel.GetComponent<UIPanel>();
        if (uiPanel != null)
        {
            Vector4 clip = uiPanel.clipRange;
            clip.x -= offset.x;
            clip.y -= offset.y;
            uiPanel.clipRange = clip;
        }
    }

    private void KeepStart()
    {
        if (_hasStart)
            return;
        _hasStart = true;
        _startPosition = transform.localPosition;
        _startClip = GetComponent<UIPanel>().clipRange;
    }
}
