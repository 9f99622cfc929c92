/*
 * After UIResize widens this transform, each listed parent is stretched by the same ratio and its
 * direct children are divided by it, so they keep their width. Each dontResize entry is reset to
 * unit scale.
 */
using UnityEngine;

public class UIResizeAndReposition : UIResize {
	public Transform[] repositionParents;
	public Transform[] dontResize;

	private float baseWidth;

	protected override void Start () {
		// The width is read before base.Start runs, so the ratio is new width over old width; for
		// example, 960/800 = 1.2.
		baseWidth = transform.localScale.x;
		base.Start ();
		foreach (Transform parent in repositionParents) {
			if (parent != null) {
				parent.localScale = new Vector3(parent.localScale.x * (transform.localScale.x / baseWidth), parent.localScale.y, parent.localScale.z);
				for (int i = 0; i < parent.childCount; ++i) {
					parent.GetChild(i).localScale = new Vector3(parent.GetChild(i).localScale.x / (transform.localScale.x / baseWidth), parent.GetChild(i).localScale.y, parent.GetChild(i).localScale.z);
				}
			}
		}
		if (dontResize == null) {
			return;
		}
		foreach (Transform neverMind in dontResize) {
			neverMind.localScale = Vector3.one;
		}
	}

}
