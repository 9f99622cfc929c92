/*
 * Names phases of ball motion, with None as the default zero value.
 */
using UnityEngine;

public enum BallMovementState
{
    None,
    Flight,
    Bounce,
    Roll,
    FreeFall
}
