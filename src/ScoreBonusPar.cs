/*
 * Par bonus points and a chip-in bonus tied to one named score.
 */
using UnityEngine;

[System.Serializable]
public class ScoreBonusPar
{
	public ScoreManager.Score ScoreName;
	public int ScoreBonusForPar;
	public int ChipInBonus;
}
