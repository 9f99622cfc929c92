/*
 * ScriptableObject asset that holds the list of ball definitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityBallConfig : ScriptableObject
{
	public List<BallStats> BallStatList = new List<BallStats>();
}
