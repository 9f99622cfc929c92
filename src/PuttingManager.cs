/*
 * Sets up putting shots. Between shots it clears the targets and the distance readout; before each
 * shot it forces the putter and refreshes the HUD. It also reduces queued aim samples to one
 * putting direction.
 */
using UnityEngine;

public class PuttingManager : BaseShotManager
{
    public float CameraCutTimeDelay = 1.0f;

    public override void ResetForNextShot()
    {
        base.ResetForNextShot();

        ManagerSingleton<PuttingTarget>.Instance.Deactivate();
        ManagerSingleton<GolfTarget>.Instance.Deactivate();
        ManagerSingleton<HUDController>.Instance.ShowTraveledDistance(false);
    }

    /// <summary>
    /// Uses the same majority vote as the drive version, but the winning sample becomes
    /// DesiredForward rather than a target position. Its paired force ratio is returned instead of
    /// stored. An empty queue gives a zero forward and a ratio of 0.
    /// </summary>
    public float SmoothTargetPositionning()
    {
        int aimTargetQueueSize = AimTargetQueue.Count;
        Vector3 aimTarget = Vector3.zero;
        float aimForceRatio = 0.0f;

        object[] aimTargetQueueArray = AimTargetQueue.ToArray();
        for (int i = 0; i < aimTargetQueueSize; ++i)
        {
            aimTarget = (Vector3)aimTargetQueueArray[i];
            aimForceRatio = (float)AimForceQueue.Dequeue();

            int targetCount = 0;
            for (int j = 0; j < aimTargetQueueSize; ++j)
            {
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

        DesiredForward = aimTarget;

        AimTargetQueue.Clear();
        AimForceQueue.Clear();

        return aimForceRatio;
    }

    public override void PrepareForNextShot()
    {
        base.PrepareForNextShot();

        // The putter is set directly, with no automatic club choice.
        ClubSet.Instance.ChangeClub(Club.ClubTypes.Putter);
        ManagerSingleton<Golfer>.Instance.PlaySetupAnim();
        ManagerSingleton<HUDController>.Instance.Show();
        ManagerSingleton<HUDController>.Instance.UpdateClubInfo();
        ManagerSingleton<HUDController>.Instance.UpdateLevelInfo();
        ManagerSingleton<HUDController>.Instance.ShowForScorePopup();
    }
}
