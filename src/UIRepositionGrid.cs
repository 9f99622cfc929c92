/*
 * Sets each grid cell to the UI root's visible width plus 20, then repositions. For example,
 * activeHeight 640 at aspect 1.5 gives 980.
 */
using UnityEngine;

[RequireComponent(typeof(UIGrid))]
public class UIRepositionGrid : MonoBehaviour
{
    private void Awake()
    { 
        UIRoot root = this.GetComponentInParents<UIRoot>();
        Camera cam  = root.GetComponentInChildren<Camera>();
        UIGrid grid = GetComponent<UIGrid>();

        grid.cellWidth =this.GetComponentInParents<UIRoot>().activeHeight * cam.aspect + 20.0f;
        grid.Reposition();
    }
}
