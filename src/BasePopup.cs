using UnityEngine;

/// <summary>
/// Base of the popups that live on their own over every screen (MessagePopup, InputBlocker). They
/// follow the active UI camera: AttachToActiveUICam puts them under it, just in front of its near
/// plane.
/// </summary>
public class BasePopup : MonoBehaviour
{
    private Transform _cachedTransform;

    /// <summary>
    /// The popup's transform, fetched once.
    /// </summary>
    protected Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    /// <summary>
    /// How far in front of the UI camera's near plane the popup sits.
    /// </summary>
    protected virtual float DistanceToNearPlane
    {
        get { return 1f; }
    }

    /// <summary>
    /// Puts the popup under the parent, at its origin, with its scale set for that parent.
    /// </summary>
    protected void SetParent(Transform parent)
    {
        CachedTransform.parent = parent;
        CachedTransform.localPosition = Vector3.zero;
        CachedTransform.localRotation = Quaternion.identity;
        SetScale(1f);
    }

    /// <summary>
    /// Sets the popup's scale under its parent.
    /// </summary>
    protected virtual void SetScale(float scaleFactor)
    {
        CachedTransform.localScale = Vector3.one * scaleFactor;
    }

    /// <summary>
    /// Moves the popup under the UI camera that is active now (there is one per camera set), in
    /// front of its near plane. Does nothing when no UI camera is active.
    /// </summary>
    protected void AttachToActiveUICam()
    {
        UICamera activeUICamera = null;
        foreach (UICamera uiCamera in FindObjectsOfType<UICamera>())
        {
            if (uiCamera.isActiveAndEnabled)
            {
                activeUICamera = uiCamera;
                break;
            }
        }
        if (activeUICamera == null)
        {
            return;
        }

        Transform cameraTransform = activeUICamera.transform;
        if (CachedTransform.parent != cameraTransform)
        {
            SetParent(cameraTransform);
        }

        Camera camera = activeUICamera.GetComponent<Camera>();
        float nearPlane = camera != null ? camera.nearClipPlane : 0f;
        Vector3 position = CachedTransform.localPosition;
        CachedTransform.localPosition = new Vector3(position.x, position.y, nearPlane + DistanceToNearPlane);
    }
}
