using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hierarchy helpers.
/// </summary>
public static class Util
{
    /// <summary>
    /// The children of go, depth first: all descendants when recursive, else only the direct
    /// ones; inactive ones only when includeInactive.
    /// </summary>
    public static List<GameObject> UGetChildren(GameObject go, bool recursive, bool includeInactive)
    {
        List<GameObject> children = new List<GameObject>();
        AddChildren(go.transform, recursive, includeInactive, children);
        return children;
    }

    private static void AddChildren(Transform parent, bool recursive, bool includeInactive, List<GameObject> children)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            if (!includeInactive && !child.activeSelf)
            {
                continue;
            }
            children.Add(child);
            if (recursive)
            {
                AddChildren(child.transform, true, includeInactive, children);
            }
        }
    }
}
