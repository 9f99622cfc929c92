using UnityEngine;

/// <summary>
/// Hierarchy look-ups and parenting used across the game, as extension methods of GameObject,
/// Component and Transform.
/// </summary>
public static class GameObjectExtension
{
    /// <summary>
    /// The topmost object above go (go itself when it has no parent).
    /// </summary>
    public static GameObject GetRootParent(this GameObject go)
    {
        Transform root = go.transform;
        while (root.parent != null)
        {
            root = root.parent;
        }
        return root.gameObject;
    }

    /// <summary>
    /// The first collider in the scene whose object is on layer; null when there is none.
    /// </summary>
    public static Collider FindColliderWithLayer(int layer)
    {
        foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
        {
            Collider collider = (Collider)found;
            if (collider.gameObject.layer == layer)
            {
                return collider;
            }
        }
        return null;
    }

    /// <summary>
    /// The first T on go or on one of its parents, nearest first; null when there is none.
    /// </summary>
    public static T GetComponentInParents<T>(this GameObject go) where T : Component
    {
        for (Transform current = go.transform; current != null; current = current.parent)
        {
            T component = current.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }

    /// <summary>
    /// The first T on the component's object or on one of its parents.
    /// </summary>
    public static T GetComponentInParents<T>(this Component component) where T : Component
    {
        return component.gameObject.GetComponentInParents<T>();
    }

    /// <summary>
    /// The first transform named name below go, at any depth (depth first); null when there is
    /// none.
    /// </summary>
    public static Transform FindChild(this GameObject go, string name)
    {
        return FindChildRecursive(go.transform, name);
    }

    /// <summary>
    /// Makes child a child of parent, placed at the parent's origin with no local rotation. With
    /// resetScale its local scale becomes one as well; otherwise it keeps its local scale.
    /// </summary>
    public static void AttachToParent(this Transform child, Transform parent, bool resetScale = false)
    {
        Vector3 localScale = child.localScale;
        child.parent = parent;
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
        child.localScale = resetScale ? Vector3.one : localScale;
    }

    private static Transform FindChildRecursive(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChildRecursive(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
