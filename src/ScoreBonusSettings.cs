/*
 * ScriptableObject asset wrapping one ScoreBonusData for the settings loader.
 */
using UnityEngine;
public class ScoreBonusSettings : ScriptableObject
{
	public ScoreBonusData ScoreBonus;
}
