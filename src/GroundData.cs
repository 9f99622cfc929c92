/*
 * Holds the ground event subscribers for one ground entry, together with a touch counter and an
 * effect-played flag. Each Execute method raises its event only when something is subscribed, and
 * it catches any exception so the caller carries on.
 */
using UnityEngine;
using System;

public class GroundData
{
    public event TerrainManager.OnEnterHandler OnEnter;
    public event TerrainManager.OnEffectHandler OnEffect;
    public event TerrainManager.OnStayHandler OnStay;
    public event TerrainManager.OnTouchHandler OnTouch;
    public event TerrainManager.OnExitHandler OnExit;

    public int TouchCount;
    public bool IsEffectPlayed;

    public void ExecuteOnEnter(float distanceToGround)
    {
        // If a handler throws, the exception is discarded, and handlers after it in the invocation
        // list are not reached.
        try
        {
            if (OnEnter != null)
            {
                OnEnter(distanceToGround);
            }
        }
        catch (Exception)
        {
        }
    }
    public void ExecuteOnEffect(Vector3 effectPos)
    {
        try
        {
            if (OnEffect != null)
            {
                // IsEffectPlayed turns true before the handlers run, and only when at least one is
                // subscribed. It stays true even if a handler throws, until Reset clears it.
                IsEffectPlayed = true;
                OnEffect(effectPos);
            }
        }
        catch (Exception)
        {
        }
    }
    public void ExecuteOnStay(float distanceToGround)
    {
        try
        {
            if (OnStay != null)
            {
                OnStay(distanceToGround);
            }
        }
        catch (Exception)
        {
        }
    }
    public void ExecuteOnTouch()
    {
        try
        {
            if (OnTouch != null)
            {
                OnTouch();
            }
        }
        catch (Exception)
        {
        }
    }
    public void ExecuteOnExit()
    {
        try
        {
            if (OnExit != null)
            {
                OnExit();
            }
        }
        catch (Exception)
        {
        }
    }
    public void Reset()
    {
        IsEffectPlayed = false;
    }
}
