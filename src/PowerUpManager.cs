/*
 * Tracks which power-up is armed for the next shot as bits in a Flags field, and serves
 * multipliers read from those bits. Activate clears all flags first and is the only setter, so at
 * most one flag is set; Mulligan sets none and is applied and consumed at once. Flags stay set
 * until a deactivate call clears them, and consuming them does not. Visual effects on the ball,
 * HUD and replay are separate, switched on by ActivatePowerUpEffect and off by
 * DeactivateAllAndEffects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerUpManager : ManagerSingleton<PowerUpManager>
{
    public event Action<PowerUpType> EnablePowerUp;
    public event Action DisablePowerUp;

    public bool MulliganConsumed
    {
        get { return _mulliganConsumed; }
        set { _mulliganConsumed = value; }
    }

    private bool _mulliganConsumed = false;
    private Flags _activatedPowerUps = new Flags();

    public void Activate(PowerUpType powerUpType)
    {
        if (!powerUpType.IsValid())
        {
            return;
        }
        
        // Clearing first also raises DisablePowerUp, so listeners drop the previous choice before
        // the new flag is set.
        DeactivateAll();
        
        if (powerUpType == PowerUpType.Mulligan)
        {
            SimulationManager.Instance.ApplyMulligan();
            ConsumePowerUp(powerUpType);
            _mulliganConsumed = true;
        }
        else
        {
            _activatedPowerUps.SetFlag((int)powerUpType);
        }
    }

    public void Deactivate(PowerUpType powerUpType)
    {
        if (!powerUpType.IsValid())
        {
            return;
        }
        
        // DisablePowerUp is raised even if this type was not active, and listeners are not told
        // which type.
        if (DisablePowerUp != null)
        {
            DisablePowerUp();
        }
        _activatedPowerUps.ClearFlag((int)powerUpType);
    }

    public void DeactivateAll()
    {
        if (DisablePowerUp != null)
        {
            DisablePowerUp();
        }
        _activatedPowerUps.ClearAllFlags();
    }

    public void ActivatePowerUpEffect(PowerUpType powerUpType, bool inReplay = false)
    {
        Ball.Instance.ActivatePowerUpEffect(powerUpType);
        HUDController.Instance.ActivatePowerUpIndicator(powerUpType);

        if (EnablePowerUp != null)
        {
            EnablePowerUp(powerUpType);
        }

        // Replay playback passes true so the effect frame is not recorded a second time.
        if (!inReplay)
        {
            ReplayManager.Instance.RecordFXFrame(powerUpType);
        }
    }

    public void DeactivateAllAndEffects(bool unequip = false)
    {
        DeactivateAll();
        DeactivatePowerShotFX();
        Ball.Instance.DeactivateAllEffects();
        HUDController.Instance.DeactivateAllPowerUpsIndicators();
        // Only an unequip also wipes the shot FX already recorded for replay.
        if (unequip)
        {
            ReplayManager.Instance.ClearShotFX();
        }
    }

    public void DeactivatePowerShotFX()
    {
        GolfTarget.Instance.PowerShotParticles.gameObject.SetActive(false);
    }

    public bool HasPowerUpActivated()
    {
        return _activatedPowerUps.FlagValue != 0;
    }

    public bool IsPowerUpActivated(PowerUpType powerUpType)
    {
        return _activatedPowerUps.GetFlag((int)powerUpType);
    }

    public PowerUpType GetActivatedPowerUp()
    {
        // Scans flag indices 0 to 5 and returns the lowest one set, so types cast outside that
        // range are never reported.
        for (int i = 0; i < 6; i++)
        {
            if (_activatedPowerUps.GetFlag(i))
            {
                return (PowerUpType)i;
            }
        }

        return PowerUpType.None;
    }

    public void ConsumeActivatedPowerUps()
    {
        // Consuming leaves the flags set; callers must deactivate separately.
        for (int i = 0; i < 6; i++)
        {
            if (_activatedPowerUps.GetFlag(i))
            {
                ConsumePowerUp((PowerUpType)i);
            }
        }
    }

    /// <summary>
    /// Invalid types are ignored; a valid one is taken from the inventory and counted in both
    /// profile and simulation stats.
    /// </summary>
    public void ConsumePowerUp(PowerUpType powerUpType)
    {
        if (powerUpType.IsValid())
        {
            UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Remove(powerUpType);
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterPowerUpUsed(powerUpType);
            SimulationStats.Instance.UpdatePowerUpUsed(powerUpType);
        }
    }

    /// <summary>
    /// PowerShot scales shot power by 1.25, so a base of 100 becomes 125.
    /// </summary>
    public float GetPowerShotRatio()
    {
        return IsPowerUpActivated(PowerUpType.PowerShot) ? 1.25f : 1f;
    }

    public float GetFlightTimeScaleMultiplier()
    {
        if (IsPowerUpActivated(PowerUpType.AirSpin))
        {
            return 0.7f;
        }

        return 1f;
    }

    /// <summary>
    /// AirSpin is checked first, so it gives 0.7 and HandBrake's 1.5 only applies without AirSpin.
    /// </summary>
    public float GetBounceTimeScaleMultiplier()
    {
        if (IsPowerUpActivated(PowerUpType.AirSpin))
        {
            return 0.7f;
        }

        if (IsPowerUpActivated(PowerUpType.HandBrake))
        {
            return 1.5f;
        }

        return 1f;
    }

    public float GetRollingTimeScaleMultiplier()
    {
        if (IsPowerUpActivated(PowerUpType.AirSpin))
        {
            return 0.7f;
        }

        return 1f;
    }

    public float GetFreeFallTimeScaleMultiplier()
    {
        if (IsPowerUpActivated(PowerUpType.AirSpin))
        {
            return 0.7f;
        }

        return 1f;
    }

    public void Restart()
    {
        DeactivateAll();
        DeactivateAllAndEffects();
    }
}
