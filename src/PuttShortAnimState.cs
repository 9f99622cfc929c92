/*
 * A putt stroke state with no changes from PuttLongAnimState.
 */
using UnityEngine;

public class PuttShortAnimState : PuttLongAnimState
{
}
