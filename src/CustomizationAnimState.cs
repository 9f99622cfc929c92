/*
 * A golfer animation state that adds nothing to BaseAnimState's behaviour.
 */
using UnityEngine;

public class CustomizationAnimState : BaseAnimState
{
}
