/*
 * Green landing rule that adds a distance band with units, a score name and an approach rating to
 * the inherited ground score.
 */
using UnityEngine;
[System.Serializable]
public class ScoreBonusLandGreen : ScoreLandingGround {
	public enum DistanceUnits {
		Feet,
		Yards
	};
	
	public float MaxDistance;
	public float MinDistance;
	public DistanceUnits Units;
	public ScoreManager.Score AttemptToShot;
	public enum ApproachType
	{
		Brilliant,
		Amazing,
		Great,
		Nice,
		Good,
		OnGreen
	}
	public ApproachType StatementApproach;
}
