// Stand-in for NGUI: SpringPanel, which springs a panel to a target position over the frames.
using System;
using UnityEngine;

/// <summary>
/// While enabled, moves its panel a part of the way to <see cref="target"/> each frame, and stops there.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    /// <summary>
    /// Local position the panel springs to.
    /// </summary>
    public Vector3 target = Vector3.zero;

    /// <summary>
    /// How fast the panel gets there.
    /// </summary>
    public float strength = 10f;

    private void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = before + (target - before) * (1f - (float)Math.Exp(-strength * Time.deltaTime));
        if ((target - after).magnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        UIDraggablePanel.MoveBy(this, after - before);
    }
}
