/*
 * A lazily created singleton loads the blocker prefab from Resources. Activate attaches it to the
 * active UI camera through the base class and turns on InputCollider, and Deactivate turns that
 * collider object off again.
 */
using UnityEngine;

public class InputBlocker : BasePopup
{
    private static InputBlocker _instance = null;
    /// <summary>
    /// Gives the base class a 0.01 offset from the camera's near plane.
    /// </summary>
    protected override float DistanceToNearPlane { get{ return 0.01f; } }

    public static InputBlocker Instance
    {
        get
        {
            if(_instance == null)
            {
                GameObject inputBlockerPrefab = Instantiate(Resources.Load("GUI/Popup/InputBlocker", typeof(GameObject))) as GameObject;
                if(inputBlockerPrefab == null)
                {
                    Debug.LogError("InputBlocker Prefab is not found!");
                }
                _instance = inputBlockerPrefab.GetComponent<InputBlocker>();
                
                if(_instance == null)
                {
                    Debug.LogError("InputBlocker script component is not found in prefab!");
                } 
            }
            return _instance;
        }
    }
    
    #region POPUP HELPER
    public GameObject InputCollider;

    public void Activate() 
    {
        AttachToActiveUICam();
        InputCollider.SetActive(true);
    }
    public void Deactivate() 
    {
        // Only the collider object is switched off; the blocker keeps its parent and position
        // until the next Activate.
        InputCollider.SetActive(false);
    }
    #endregion
}
