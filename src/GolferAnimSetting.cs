using UnityEngine;

public class GolferAnimSetting : MonoBehaviour 
{
	// After panda hit the ball, the time we played sound. unit: second. 
	// This is a value determined by tunning in-game effect. The value should be negative if panda's club looks like hitting 
	// ball earlier than hitting ball sound.
	public float HitBallSfxDelay = -0.02f;
}
