// Stand-in for NGUI: UICenterOnChild, which springs its draggable panel to the child nearest the panel's centre.
using UnityEngine;

/// <summary>
/// Finds the active child nearest the centre of the draggable panel above it, and springs the
/// panel so that this child comes to the centre.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    private GameObject _centeredObject;

    /// <summary>
    /// The child found by the last Recenter, or null.
    /// </summary>
    public GameObject centeredObject
    {
        get { return _centeredObject; }
    }

    /// <summary>
    /// Finds the child nearest the panel's centre and springs the panel to it.
    /// </summary>
    public void Recenter()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null)
            return;
        // In the panel's own space, its visible centre is the centre of its clipping, and a
        // child sits at this grid's position plus the child's.
        Vector4 clip = drag.GetComponent<UIPanel>().clipRange;
        Vector3 center = new Vector3(clip.x, clip.y, 0f);
        Transform closest = null;
        float min = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
                continue;
            Vector3 offset = transform.localPosition + child.localPosition - center;
            offset.z = 0f;
            if (offset.sqrMagnitude < min)
            {
                min = offset.sqrMagnitude;
                closest = child;
            }
        }
        if (closest == null)
        {
            _centeredObject = null;
            return;
        }
        _centeredObject = closest.gameObject;
        Vector3 move = center - transform.localPosition - closest.localPosition;
        SpringPanel spring = drag.GetComponent<SpringPanel>();
        if (spring == null)
            spring = drag.gameObject.AddComponent<SpringPanel>();
        spring.target = drag.transform.localPosition + new Vector3(move.x, move.y, 0f);
        spring.enabled = true;
    }
}
