using System;
using UnityEngine;

/// <summary>
/// How the ball behaves on a ground: bounce, friction, how deep it sits.
/// </summary>
[Serializable]
public class GroundSetting
{
	/// <summary> Friction applied to bounces and spin. </summary>
	public float Friction;
	/// <summary> Share of Friction that applies while the ball rolls. </summary>
	public float RollingFrictionRatio = 1f;
	/// <summary> Vertical bounciness of a shot landing here. </summary>
	public float Bounciness;
	/// <summary> Vertical bounciness of a putt. </summary>
	public float PuttingBounciness;
	/// <summary> Horizontal speed kept through a bounce. </summary>
	public float HorizontalBounciness = 1f;
	/// <summary> Below this vertical speed the ball does not bounce any more. </summary>
	public float MinBounceVelocity;
	/// <summary> Gravity scale while rolling on this ground. </summary>
	public float GravityMultiplier = 1f;
	/// <summary> Above this speed a landing ball sinks into the ground; 0 never. </summary>
	public float DeepVelocity;
	/// <summary> Part of the ball shown above the ground. </summary>
	public float AboveGroundRatio = 1f;
	/// <summary> Part of the ball shown above the ground once it has sunk in. </summary>
	public float DeepAboveGroundRatio = 0.5f;

	/// <summary>
	/// Friction of a ball rolling on this ground.
	/// </summary>
	public float GetActualFriction()
	{
		return Friction * RollingFrictionRatio;
	}

	/// <summary>
	/// Vertical and horizontal bounciness of a ball hitting this ground at vertical speed
	/// velocityY: a soft impact does not bounce.
	/// </summary>
	public void CalculateActualBounciness(bool putting, float velocityY, out float verticalBounciness, out float horizontalBounciness)
	{
		verticalBounciness = Mathf.Abs(velocityY) < MinBounceVelocity ? 0f : (putting ? PuttingBounciness : Bounciness);
		horizontalBounciness = HorizontalBounciness;
	}
}
