/*
 * Runs the full-swing side of a shot. It holds the aim target and force ratio that the drive
 * states fill in, and reduces the queued aim samples to one target. It hands the final target to
 * the simulation when the swing animation reaches the ball. StatePull writes the desired fields
 * and uses SavePrevDesiredData and RestoreToPrevDesiredData to roll back one gesture step.
 * StateAim starts the swing, and the animation callbacks launch the ball and switch the camera.
 * StateWait calls ResetForNextShot and then PrepareForNextShot at the start of each shot.
 */
using UnityEngine;
public class DriveManager : BaseShotManager
{
    /// <summary>
    /// Distance to the hole at which the aim damping in ApplySmoothing stops growing; at or beyond
    /// it the precision ratio is 1.
    /// </summary>
    private const float kPrecisionAimingStartAtDistance = 50.0f;

    [HideInInspector] public float OffSpinX = 0.0f;
    [HideInInspector] public Vector3 AimPosition = Vector3.zero;
    [HideInInspector] public float DesiredForceRatioModified = 1.0f;
    [HideInInspector] public Vector3 DesiredTargetPosition = Vector3.zero;
    /// <summary>
    /// Target passed to SimulationManager.Launch and to the ball curve; the code shown sets it
    /// together with DesiredTargetPosition.
    /// </summary>
    [HideInInspector] public Vector3 DesiredTargetPositionModified = Vector3.zero;
    [HideInInspector] public float LastInputSampleTime = float.MinValue;

    /// <summary>
    /// Snapshot taken by SavePrevDesiredData so that RestoreToPrevDesiredData can undo one pulling
    /// step.
    /// </summary>
    protected float _prevDesiredForceRatioModified = 1.0f;
    protected Vector3 _prevDesiredTargetPosition = Vector3.zero;
    protected Vector3 _prevDesiredTargetPositionModified = Vector3.zero;
    public override void ResetForNextShot()
    {
        // Base shot state is cleared first, then the driving guides left from the previous shot
        // are hidden.
        base.ResetForNextShot();
        ManagerSingleton<SimulationManager>.Instance.DeactivateDrivingGuides();
    }

    public override void PrepareForNextShot()
    {
        base.PrepareForNextShot();
        // The club is picked automatically here; StatePull may still change it while pulling or on
        // release.
        ClubSet.Instance.AutoSelectClub();
        ManagerSingleton<Golfer>.Instance.PlaySetupAnim();
        ManagerSingleton<HUDController>.Instance.Show();
        ManagerSingleton<HUDController>.Instance.UpdateClubInfo();
        ManagerSingleton<HUDController>.Instance.UpdateLevelInfo();
    }

    // EVENTS
    // ***************
    public void OnSwingAnimHitBall(float power, Vector3 direction)
    {
        // Called from the swing animation's hit callback with the power and direction saved by
        // StateAim.OnAimHit.
        Launch(power, direction);
        ManagerSingleton<CameraController>.Instance.DriveCamera.StayAndLookAtBall();
    }

    private void Launch(float power, Vector3 direction)
    {
        // The launch uses DesiredTargetPositionModified, the horizontal direction component
        // negated and the vertical one as given.
        ManagerSingleton<SimulationManager>.Instance.Launch(DesiredTargetPositionModified, -direction.x, direction.y, power);
    }

    public void OnDriveAnimDone()
    {
        ManagerSingleton<CameraController>.Instance.ShottingView();
    }

    /// <summary>
    /// Majority vote over queued aim samples. For each index in order it takes the target and the
    /// force ratio dequeued alongside it. It counts how many samples share that target and stops at
    /// the first one found in more than half of them. With targets A, B, A, A, C the size is 5 and
    /// half is 2 by integer division; A at index 0 appears 3 times, so A wins. With no majority the
    /// last sample is kept. With an empty queue the target is zero and the force ratio is 0.
    /// </summary>
    public void SmoothTargetPositionning()
    {
        int aimTargetQueueSize = AimTargetQueue.Count;
        Vector3 aimTarget = Vector3.zero;
        float aimForceRatio = 0.0f;

        object[] aimTargetQueueArray = AimTargetQueue.ToArray();
        for (int i = 0; i < aimTargetQueueSize; ++i)
        {
            aimTarget = (Vector3)aimTargetQueueArray[i];
            // Dequeuing in step with the index keeps each force ratio paired with the target at
            // the same position.
            aimForceRatio = (float)AimForceQueue.Dequeue();

            int targetCount = 0;
            for (int j = 0; j < aimTargetQueueSize; ++j)
            {
                // Unity's Vector3 == compares within a very small tolerance, so only practically
                // identical samples are counted together.
                if (aimTarget == (Vector3)aimTargetQueueArray[j])
                {
                    ++targetCount;
                }
            }

            if (targetCount > aimTargetQueueSize / 2)
            {
                break;
            }
        }

        DesiredTargetPosition = DesiredTargetPositionModified = aimTarget;
        DesiredForceRatio = DesiredForceRatioModified = aimForceRatio;

        // Both queues are emptied so the next vote starts from fresh samples.
        AimTargetQueue.Clear();
        AimForceQueue.Clear();

        ManagerSingleton<GolfTarget>.Instance.SetPosition(DesiredTargetPositionModified);
    }

    public void FailedAiming()
    {
        MenuSoundHelper.StopAimSFX();
        ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.DriveSetup, Golfer.AnimSubState.None);
        ManagerSingleton<CameraController>.Instance.DriveCamera.EnableZoomBackOnCameraInit();
    }

    public void OnSwingAnimMissBall()
    {
        InGameSound.Instance.PlayMissHitSFX();
    }

    // OVERRIDES
    // ***************
    protected override void ApplySmoothing()
    {
        base.ApplySmoothing();
        // When forward z is below 0.2, x is scaled by z / 0.2; with z = 0.1 the sideways part is
        // halved.
        if (DesiredForward.z < 0.2f)
        {
            DesiredForward.x /= (0.2f / DesiredForward.z);
        }
        // Aim is damped near the hole: at 25 units from it the ratio is 25 / 50 = 0.5, and at 50
        // or more it is 1.
        float precisionRatio = Mathf.Clamp01(ManagerSingleton<SimulationStats>.Instance.DistanceToHoleThisShot / kPrecisionAimingStartAtDistance);
        // With z = 0.5 and a ratio of 0.5, z becomes 0.5 × 0.78 × 0.5 = 0.195; a z of 1.28 or more
        // becomes 0.
        DesiredForward.z *= Mathf.Clamp01(1.28f - DesiredForward.z) * precisionRatio;
        // Sideways aim is cut to at most 70 percent and scaled further by the precision ratio.
        DesiredForward.x *= 0.7f * precisionRatio;
    }

    public override void SavePrevDesiredData()
    {
        // Each override calls the base first, so the inherited desired data and these three fields
        // are saved and restored together.
        base.SavePrevDesiredData();
        _prevDesiredForceRatioModified = DesiredForceRatioModified;
        _prevDesiredTargetPosition = DesiredTargetPosition;
        _prevDesiredTargetPositionModified = DesiredTargetPositionModified;
    }

    public override void RestoreToPrevDesiredData()
    {
        base.RestoreToPrevDesiredData();
        DesiredForceRatioModified = _prevDesiredForceRatioModified;
        DesiredTargetPosition = _prevDesiredTargetPosition;
        DesiredTargetPositionModified = _prevDesiredTargetPositionModified;
    }
}
