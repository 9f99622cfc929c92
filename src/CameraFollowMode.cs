/*
 * Lists camera follow modes; None is -1, so SmoothFollow is the default 0.
 */
using UnityEngine;

public enum CameraFollowMode
{
    None = -1,
    SmoothFollow,
    SnapFollow,
    SnapSmoothFollow
}
