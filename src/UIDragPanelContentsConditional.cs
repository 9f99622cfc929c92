using UnityEngine;

public class UIDragPanelContentsConditional : UIDragPanelContents {
	public enum Direction {
		Horizontal,
		Vertical,
	}
	public Direction RestrictDirection;

	// default UIDragPanelContents implementation do not check which direction has the biggest value,
	// this produces undesired behavior if we scroll horizontally but in the process we also scroll a tiny bit vertically,
	// % while playing on tablet % movement on a direction will always bring something along the other direction
	protected override void OnDrag (Vector2 delta) {
		if(RestrictDirection == Direction.Horizontal){
			if(Mathf.Abs(delta.x) < Mathf.Abs(delta.y)){ return; }
		}else{
			if(Mathf.Abs(delta.y) < Mathf.Abs(delta.x)){ return; }
		}
		
		base.OnDrag(delta);
	}
}
