/*
 * Developer level picker that stores the chosen level and opens its info screen, or returns to the
 * map.
 */
using UnityEngine;

public class DevMapMenu : BaseMenu
{

	private void OnBackSelected()
	{
		if(InputSelected != null){
			RequestContextTransition(GameFlowContextGroup.ContextID.Map);
		}
	}
	
	public void OnMapSelected(LevelInfo levelInfo)
	{
		// The level is stored in TransientDataManager before the transition, so the level-info
		// screen can read it.
		UnityService<TransientDataManager>.Instance.CurrentLevelInfo = levelInfo;
		RequestContextTransition(GameFlowContextGroup.ContextID.LevelInfo);
	}
	
	
}
