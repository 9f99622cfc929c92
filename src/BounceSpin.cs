using UnityEngine;

/// <summary>
/// How much of a ball's spin a ground takes on a bounce: the more friction, the more grip.
/// </summary>
public class BounceSpin
{
    private float _frictionSpinFactor;

    /// <summary>
    /// Share of the spin the ground turns into speed, from 0 to 1.
    /// </summary>
    public float FrictionSpinFactor
    {
        get { return _frictionSpinFactor; }
    }

    public void Reset()
    {
        _frictionSpinFactor = 0f;
    }

    /// <summary>
    /// A frictionless ground keeps none of the spin; a friction of 1 or more keeps all of it.
    /// </summary>
    public void CalculateFrictionSpinFactor(float friction)
    {
        _frictionSpinFactor = Mathf.Clamp01(friction);
    }
}
