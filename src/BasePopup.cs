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
        get { return 0.1f; }
    }

    /// <summary>
    /// Puts the popup under the parent, at its origin (keeping its depth), with its scale set for
    /// that parent from the scale it had.
    /// </summary>
    protected void SetParent(Transform parent)
    {
        Vector3 position = CachedTransform.localPosition;
        float scale = CachedTransform.localScale.x;

        CachedTransform.parent = parent;
        CachedTransform.localPosition = new Vector3(0f, 0f, position.z);
        CachedTransform.localRotation = Quaternion.identity;
        SetScale(scale);
    }

    /// <summary>
    /// Sets the popup's scale under its parent.
    /// </summary>
    protected virtual void SetScale(float scaleFactor)
    {
        CachedTransform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    }

    /// <summary>
    /// Moves the popup under the game UI camera of greatest depth that is active now, centred on
    /// the screen just in front of its near plane, with all its children in front of it. Does
    /// nothing when there is no camera.
    /// </summary>
    protected void AttachToActiveUICam()
    {
        Camera uiCamera = null;
        foreach (Camera camera in Camera.allCameras)
        {
            if (uiCamera == null && camera.gameObject.activeInHierarchy && camera.gameObject.layer == GameConst.kGameUILayerMask)
            {
                uiCamera = camera;
            }
            else if (camera.gameObject.activeInHierarchy && camera.gameObject.layer == GameConst.kGameUILayerMask && camera.depth > uiCamera.depth)
            {
                uiCamera = camera;
            }
        }
        if (uiCamera == null)
        {
            return;
        }

        // The child nearest to the camera decides how far the popup steps back.
        float maxZPos = 0f;
        for (int i = 0; i < CachedTransform.childCount; i++)
        {
            float z = CachedTransform.GetChild(i).localPosition.z;
            if (z < maxZPos)
            {
                maxZPos = z;
            }
        }

        SetParent(uiCamera.transform);

        CachedTransform.position = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, uiCamera.nearClipPlane + DistanceToNearPlane));
        Vector3 localPosition = CachedTransform.localPosition;
        localPosition.z -= maxZPos - 1f;
        CachedTransform.localPosition = localPosition;
    }
}
