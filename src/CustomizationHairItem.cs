/*
 * Hair colour swatch: SetHairInfo stores the colour entry and tints the swatch, and a click
 * highlights the swatch, passes the entry to the owning menu's ChangeHairColor and plays the
 * select sound.
 */
using UnityEngine;

public class CustomizationHairItem : MonoBehaviour
{
	public UISprite HairColor;
	public UISprite HairColorSelected;
	public UISprite HairColorSelectedIcon;

	public CustomizationMenu Owner;
	public HairItemInfo HairInfo;

	void OnDestroy()
	{
		HairColor = null;
		HairColorSelected = null;
		HairColorSelectedIcon = null;
	}

	public void SetFocusItem( bool focus )
	{
		HairColorSelectedIcon.enabled = focus;
		HairColorSelected.enabled = focus;
	}

	/// <summary>
	/// Must run before any click, since the click handler hands HairInfo to Owner.
	/// </summary>
	public void SetHairInfo( HairItemInfo hairInfo )
	{
		HairInfo = hairInfo;
		HairColor.color = HairInfo.HairColor;
	}

	void OnHairColorClicked( GameObject buttonGameObject )
	{
		SetFocusItem( true );
		Owner.ChangeHairColor( HairInfo );

		MenuSoundHelper.PlaySelectSFX();
	}
}
