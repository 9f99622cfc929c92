/*
 * Grants and activates power-ups for testing and shows a snapshot of terrain and ball physics
 * state in a label. Opening the page fills the label once. Each power-up button adds one of its
 * type to the profile inventory, clears all active power-ups and their effects, activates the
 * chosen type with its effect, and then closes the menu. The mulligan button acts only after the
 * level has at least one shot.
 */
using UnityEngine;
public class DebugMenuPage5 : DebugMenuPageBase
{
    public UILabel PhysicsInfoLabel;

    public override void OnOpen()
    {
        this.UpdatePhysicsInfo();
    }

    public void OnAirSpinClick()
    {
        this.ActivatePowerUp(PowerUpType.AirSpin);
        this.CloseDebugMenu();
    }

    public void OnHandBrakeClick()
    {
        this.ActivatePowerUp(PowerUpType.HandBrake);
        this.CloseDebugMenu();
    }

    public void OnLuckyBallClick()
    {
        this.ActivatePowerUp(PowerUpType.LuckyBall);
        this.CloseDebugMenu();
    }

    public void OnMulliganClick()
    {
        // At zero shots the click does nothing, and the menu stays open.
        if (UnityService<ScoreManager>.Instance.ShotsForLevel > 0)
        {
            this.ActivatePowerUp(PowerUpType.Mulligan);
            this.CloseDebugMenu();
        }
    }

    public void OnNoWindNoLieClick()
    {
        this.ActivatePowerUp(PowerUpType.NoWindNoLie);
        this.CloseDebugMenu();
    }

    public void OnPowerShotClick()
    {
        this.ActivatePowerUp(PowerUpType.PowerShot);
        this.CloseDebugMenu();
    }

    public void OnDeactivateAllPowerUpsClick()
    {
        ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(false);
        this.CloseDebugMenu();
    }

    private void ActivatePowerUp(PowerUpType type)
    {
        // One unit goes into the inventory first. Then every active power-up and effect is cleared
        // before the chosen type is activated.
        UnityService<PersistentManager>.Instance.ProfilePowerUpInventory.Add(type, 1);
        ManagerSingleton<PowerUpManager>.Instance.DeactivateAllAndEffects(false);
        ManagerSingleton<PowerUpManager>.Instance.Activate(type);
        ManagerSingleton<PowerUpManager>.Instance.ActivatePowerUpEffect(type, false);
    }

    /// <summary>
    /// Runs only from OnOpen, so the text does not refresh while the page stays open.
    /// </summary>
    private void UpdatePhysicsInfo()
    {
        try
        {
            // Straight-line world-space distance from the ball to the hole.
            float toholeDistance = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude;

            // Velocity components use four decimals. Magnitude and distance use default float
            // formatting.
            PhysicsInfoLabel.text = 
                "CurrentGround.type =" + TerrainManager.Instance.CurrentGround.type      + 
                "\n.forwardType =" + TerrainManager.Instance.CurrentGround.forwardType   + 
                "\n.layer =" + TerrainManager.Instance.CurrentGround.layer               +
                "\n.belowTerrain =" + TerrainManager.Instance.CurrentGround.belowTerrain +
                "\n.insideHoleEntryTrigger =" + TerrainManager.Instance.CurrentGround.insideHoleEntryTrigger +
                "\n.insideHoleInteriorTrigger =" + TerrainManager.Instance.CurrentGround.insideHoleInteriorTrigger +
                // ball
                "\nBall.Instance.IsEnterHole = " + Ball.Instance.IsEnterHole                +
                "\n.IsInsideHole = " + Ball.Instance.IsInsideHole                         +
                "\n.HasFallInHole = " + Ball.Instance.HasFallInHole                       +
                "\n.IsDeepInGround = " + Ball.Instance.IsDeepInGround                     +
                "\n.Velocity = (" + Ball.Instance.Velocity.x.ToString("F4")                 + 
                ", " + Ball.Instance.Velocity.y.ToString("F4") +
                ", " + Ball.Instance.Velocity.z.ToString("F4") +")" +
                "\n.VelocityMagnitude = " + Ball.Instance.VelocityMagnitude +
                "\n.toHoleDistance = " + toholeDistance;
        }
        catch (System.Exception ex)
        {
            // Any exception thrown while building the text is written to the label in full instead
            // of leaving OnOpen.
            this.PhysicsInfoLabel.text = "Error: " + ex; 
        }
    }
}
