/*
 * Names ball speed states and pause, with Normal as the default zero.
 */
using UnityEngine;

public enum BallStatus
{
    Normal,
    FastForward,
    SuperFastForward,
    Pause
}
