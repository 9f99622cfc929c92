/*
 * Shop screen whose back action returns to MyGolfer.
 */
using UnityEngine;

public class DressUpShopMenu : BaseMenu
{ 
	private void OnBackSelected()
	{
		if(InputSelected != null){
			RequestContextTransition(GameFlowContextGroup.ContextID.MyGolfer);
		}
	}
}
