/*
 * Bonus points paired with a putt distance range.
 */
using UnityEngine;
[System.Serializable]
public class ScorePuttBonus
{
	public float MaxPuttDistance;
	public float MinPuttDistance;
	public int PuttBonusScore;
}
