using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound asset: the sound groups the game can play.
/// </summary>
public class UnitySoundConfig : ScriptableObject
{
	public List<SoundGroup> SoundBank = new List<SoundGroup>();
}
