// Stand-in for NGUI: NGUITools, the helper functions that the game calls.
using UnityEngine;

/// <summary>
/// Helpers for interface objects.
/// </summary>
public static class NGUITools
{
    /// <summary>
    /// A copy of <paramref name="prefab"/> made a child of <paramref name="parent"/>, at its
    /// origin, unrotated, unscaled, on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// The first <typeparamref name="T"/> on <paramref name="go"/> or on one of its parents, or null.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
            return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
                return comp;
        }
        return null;
    }
}
