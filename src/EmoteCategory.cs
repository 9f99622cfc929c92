/*
 * Four serializable emote categories with explicit integer values 0 through 3.
 */
using UnityEngine;

[System.Serializable]
public enum EmoteCategory
{
    Greeting=0,
    Poise=1,
    Worry=2,
    Brag=3
}
