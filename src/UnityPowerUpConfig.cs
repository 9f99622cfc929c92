using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Power-up asset: cost, bundle size and display of each power-up.
/// </summary>
public class UnityPowerUpConfig : ScriptableObject
{
	public List<PowerUpStats> PowerUpStatList = new List<PowerUpStats>();
}
