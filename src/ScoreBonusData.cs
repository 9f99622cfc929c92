/*
 * Groups the serializable bonus rule lists: green landings, any landing, par bonuses and
 * point-to-point scores.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class ScoreBonusData {
	
	public List<ScoreBonusLandGreen> LandOnGreen;
	public List<ScoreLandingGround> LandOnAny;
	public List<ScoreBonusPar> ScoreBonus;
	public List<ScoreBonusPointToPoint> ScorePointToPoint;
}
