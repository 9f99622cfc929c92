/*
 * Points awarded for a shot from one ground type to another.
 */
using UnityEngine;
[System.Serializable]
public class ScoreBonusPointToPoint
{
	public TerrainManager.GroundType StartingGroundType;
	public TerrainManager.GroundType EndingGroundType;
	public int ScoreGroundType;
}
