/*
 * Widens the x scale to the screen width in UI root units, height × Screen.width / Screen.height,
 * rather than shrinking it beyond a 0.01 tolerance.
 */
using UnityEngine;

public class UIResize : MonoBehaviour {

	// Use this for initialization
	protected virtual void Start () {
		UIRoot root = this.GetComponentInParents<UIRoot> ();
		if (root != null) {
			float height = root.activeHeight;
			float width = height * Screen.width / Screen.height;
			if (width > transform.localScale.x - 0.01f) {
				transform.localScale = new Vector3 (width, transform.localScale.y, 1);
			}
		}
	}
}
