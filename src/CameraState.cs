/*
 * Lists camera states; None is -1, leaving FlyThrough as the default zero value.
 */
using UnityEngine;

public enum CameraState
{
    None = -1,
    FlyThrough,
    Drive,
    Putting,
    Golfer,
    Ball,
    Hole,
    Pan
}
