/*
 * Points awarded when the ball lands on a given kind of ground.
 */
using UnityEngine;
[System.Serializable]
public class ScoreLandingGround {
	public enum LandingTypeGround
	{
		Green,
		OutOfBounds,
		Water,
		Bunker,
		Fairway,
		Pin
	}
	
	public int ScoreValue;
	public LandingTypeGround LandingGround;
}
