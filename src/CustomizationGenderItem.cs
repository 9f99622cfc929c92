/*
 * Shows exactly one of two sprites, selected or not, for a gender option.
 */
using UnityEngine;

public class CustomizationGenderItem : MonoBehaviour
{
	public UISprite IconNotSelected;
	public UISprite IconSelected;

	void OnDestroy()
	{
		IconSelected = null;
		IconNotSelected = null;
	}

	public void SetFocusItem( bool focus )
	{
		IconNotSelected.enabled = !focus;
		IconSelected.enabled = focus;
	}
}
