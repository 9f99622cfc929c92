using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains all stats relevant to the simulation, including game play, all-shot and per-shot data.
/// </summary>
public class SimulationStats : ManagerSingleton<SimulationStats>
{
    /// <summary>
    /// Whether the user decided to quit the level by pressing "Quit" in the pause menu.
    /// This is useful if we need to update into the next level when a user didn't complete this one.
    /// </summary>
    public bool UserQuit { get; set; }

    /// <summary>
    /// Whether the ball has been sunk in the hole.
    /// </summary>
    public bool BallIsSunk { get; set; }

    /// <summary>
    /// Whether the game is over and we need to exit the level.
    /// For example, the last putt's ball was sunk in the hole, okay to move on.
    /// </summary>
    public bool GameOver { get; set; }

    /// <summary>
    /// Whether the current interaction requires a reload - either for problem, or replay.
    /// </summary>
    public bool Reload { get; set; }

    /// <summary>
    /// Indicates whether the last thing user did, was restarting the level.
    /// </summary>
    public bool Restarting { get; private set; }

    /// <summary>
    /// Whether a mulligan has been applied before the next shot.
    /// </summary>
    public bool MulliganApplied { get; set; }

    /// <summary>
    /// Distance between the startTile to the endTile, also known as the hole.
    /// </summary>
    public float DistanceToHole { get; set; }

    /// <summary>
    /// The simulation starts at this position.
    /// </summary>
    public Vector3 StartPosition { get; set; }

    /// <summary>
    /// Returns the list of countable power-ups. The index corresponds to the power-up type's index.
    /// </summary>
    public int[] NumOfPowerUpsUsed { get; private set; }

    /// <summary>
    /// Returns the list of counter for the starting ground types of all shots.
    /// </summary>
    public int[] NumOfShotsStartAtGround { get; private set; }

    /// <summary>
    /// Returns the list of counter for the ending ground types of all shots.
    /// </summary>
    public int[] NumOfShotsEndAtGround { get; private set; }

    /// <summary>
    /// Returns the list of counter for the star-rating-based quality of all shots.
    /// </summary>
    public int[] NumOfShotsOfSnapQuality { get; private set; }

    /// <summary>
    /// Returns the list of counter for type of all shots.
    /// </summary>
    public int[] NumOfShotsOfSnapType { get; private set; }

    /// <summary>
    /// Returns the dictionary of counter for the type and star-rating-based quality of all shots.
    /// </summary>
    public Dictionary<int, List<int>> NumOfShotsOfSnapTypeOfQuality { get; private set; }

    /// <summary>
    /// Distance between the ball and the hole. This is used in the current shot.
    /// </summary>
    public float DistanceToHoleThisShot { get; private set; }

    /// <summary>
    /// Forward vector from ball to hole. This is used in the current shot.
    /// </summary>
    public Vector3 DirectionToHoleThisShot { get; private set; }

    /// <summary>
    /// Distance between the ball and the desired target. This is used in the current shot.
    /// </summary>
    public float DistanceToDesiredTargetThisShot { get; private set; }

    /// <summary>
    /// Position of the getting-ball-hit tile. This is used in the current shot.
    /// </summary>
    public Vector3 StartPositionThisShot { get; private set; }

    /// <summary>
    /// Position of the ball stopped this putt. This is used in the current shot.
    /// </summary>
    public Vector3 EndPositionThisShot { get; set; }

    /// <summary>
    /// The current shot traveled distance.
    /// </summary>
    public float TotalYardsThisShot { get; private set; }

    /// <summary>
    /// How precisely can the user snap the ball, in degrees. This is used in the current shot.
    /// </summary>
    public float SnapImprecisionThisShot { get; private set; }

    /// <summary>
    /// What's the quality of the current hit.
    /// This is of enum type.
    /// </summary>
    public ObjectiveData.SnapQualityEnum SnapQualityThisShot { get; private set; }

    /// <summary>
    /// What's the back spin type of the current hit.
    /// This is of enum type.
    /// </summary>
    public ObjectiveData.SnapTypeEnum BackSpinTypeThisShot { get; private set; }

    /// <summary>
    /// What's the side spin type of the current hit.
    /// This is of enum type.
    /// </summary>
    public ObjectiveData.SnapTypeEnum SideSpinTypeThisShot { get; private set; }

    /// <summary>
    /// What's the ground type of the getting-ball-hit tile. This is used in the current shot.
    /// This is of enum type.
    /// </summary>
    public TerrainManager.GroundType StartGroundTypeThisShot { get; private set; }

    /// <summary>
    /// What's the ground type of the stop tile. This is used in the current shot.
    /// This is of enum type.
    /// </summary>
    public TerrainManager.GroundType EndGroundTypeThisShot { get; private set; }

    /// <summary>
    /// Whether this shot is a put.
    /// </summary>
    public bool IsPuttingThisShot { get; private set; }

    /// <summary>
    /// Clears out the entire stat tables, but remember the start position and distance to hole.
    /// This resets the entire game - including this and all-shot stats.
    /// </summary>
    public void Restart()
    {
        // Restart keeps the start position and hole distance across Reset, which zeroes them;
        // capture them first so the new round begins from the same tee.
        Vector3 startPosition = StartPosition;
        float distanceToHole = DistanceToHole;

        Reset();

        StartPosition = startPosition;
        DistanceToHole = distanceToHole;
        // Set after Reset, because Reset ends with ResetBeforeNextShot, which clears Restarting;
        // setting it earlier would be lost.
        Restarting = true;
    }

    /// <summary>
    /// Resets the entire game - this & all-shot stat table.
    /// </summary>
    public void Reset()
    {
        ResetGamePlayStats();
        ResetAllShotsStats();
        // Per-shot end values are cleared here and not in ResetThisShotStats, so they survive
        // between shots until a full reset.
        ResetThisShotStats();

        DistanceToDesiredTargetThisShot = 0.0f;
        DistanceToHoleThisShot = 0.0f;
        DirectionToHoleThisShot = Vector3.zero;
        EndGroundTypeThisShot = TerrainManager.GroundType.Unknown;

        // Must stay last: it clears Restarting and MulliganApplied after every other reset step.
        ResetBeforeNextShot();
    }

    /// <summary>
    /// This method resets anything that could be set by the 1st-pass queries -meaning prior to init sim queries.
    /// This needs to be called right before a next putt is about to happen, so during a new round.
    /// </summary>
    public void ResetBeforeNextShot()
    {
        Restarting = false;
        MulliganApplied = false;
    }

    private void ResetGamePlayStats()
    {
        UserQuit = false;
        BallIsSunk = false;
        GameOver = false;
        Reload = false;
        Restarting = false;
    }

    private void ResetAllShotsStats()
    {
        DistanceToHole = 0.0f;
        StartPosition = Vector3.zero;

        // Array sizes are fixed counts, not read from the enums. An enum value at or past the
        // count is skipped by the bounds checks for power-ups and ground types, but the snap
        // quality and type counters index without a check and would throw.
        int enumCount = 6;
        NumOfPowerUpsUsed = new int[enumCount];
        for (int i = 0; i < enumCount; ++i)
        {
            NumOfPowerUpsUsed[i] = 0;
        }

        enumCount = 13;
        NumOfShotsStartAtGround = new int[enumCount];
        NumOfShotsEndAtGround = new int[enumCount];
        for (int i = 0; i < enumCount; ++i)
        {
            NumOfShotsStartAtGround[i] = 0;
            NumOfShotsEndAtGround[i] = 0;
        }

        enumCount = 4;
        NumOfShotsOfSnapQuality = new int[enumCount];
        for (int i = 0; i < enumCount; ++i)
        {
            NumOfShotsOfSnapQuality[i] = 0;
        }

        // This count also sizes the type-by-quality dictionary below, so changing it changes the
        // number of type keys.
        enumCount = 4;
        NumOfShotsOfSnapType = new int[enumCount];
        for (int i = 0; i < enumCount; ++i)
        {
            NumOfShotsOfSnapType[i] = 0;
        }

        NumOfShotsOfSnapTypeOfQuality = new Dictionary<int, List<int>>();
        for (int i = 0; i < enumCount; ++i)
        {
            NumOfShotsOfSnapTypeOfQuality.Add(i, new List<int>());
            // Four quality slots per type, matching the four-entry quality counter array.
            for (int j = 0; j < 4; ++j)
            {
                NumOfShotsOfSnapTypeOfQuality[i].Add(0);
            }
        }
    }

    /// <summary>
    /// This method resets anything that could be set by the 1st-pass queries -meaning prior to init sim queries.
    /// </summary>
    public void ResetThisShotStats()
    {
        StartPositionThisShot = Vector3.zero;
        EndPositionThisShot = Vector3.zero;
        TotalYardsThisShot = 0.0f;
        SnapImprecisionThisShot = 0.0f;
        SnapQualityThisShot = ObjectiveData.SnapQualityEnum.none;
        BackSpinTypeThisShot = ObjectiveData.SnapTypeEnum.none;
        SideSpinTypeThisShot = ObjectiveData.SnapTypeEnum.none;
        StartGroundTypeThisShot = TerrainManager.GroundType.Unknown;

        IsPuttingThisShot = false;
    }

    /// <summary>
    /// Update the starting information of the current start. This is updated prior to putting the ball.
    /// </summary>
    public void UpdateShotStartStats()
    {
        StartGroundTypeThisShot = TerrainManager.Instance.CurrentGround.type;
        StartPositionThisShot = Ball.Instance.CachedTransform.position;
        // Start stats must be captured before the shot; UpdateShotsEndStats computes distance from
        // StartPositionThisShot and counts StartGroundTypeThisShot.
        IsPuttingThisShot = SimulationManager.Instance.IsPutting();
    }

    /// <summary>
    /// Update the stop information of this and all-shot stats.
    /// Called when the ball stops moving and the putter is decoupled from the ball.
    /// All calculations here require Shot's Start-related stats to be valid.
    /// </summary>
    public void UpdateShotsEndStats()
    {
        // This shot's stats

        EndGroundTypeThisShot = TerrainManager.Instance.CurrentGround.type;
        EndPositionThisShot = Ball.Instance.CachedTransform.position;
        // Straight-line distance between start and stop, not the path length. For example, start
        // (0,0,0) and stop (3,0,4) gives 5.
        TotalYardsThisShot = (EndPositionThisShot - StartPositionThisShot).magnitude;

        // All shot's stats

        int index = (int) StartGroundTypeThisShot;
        // Out-of-range ground types, such as a value past the 13-slot array, are not counted
        // rather than throwing.
        if (index >= 0 && index < NumOfShotsStartAtGround.Length)
        {
            ++NumOfShotsStartAtGround[index];
        }

        // Reads the ground again instead of using EndGroundTypeThisShot; both come from the same
        // CurrentGround within this call.
        index = (int)TerrainManager.Instance.CurrentGround.type;
        if (index >= 0 && index < NumOfShotsEndAtGround.Length)
        {
            ++NumOfShotsEndAtGround[index];
        }

        // No bounds check here: the quality enum's integer value must be below 4.
        ++NumOfShotsOfSnapQuality[(int)SnapQualityThisShot];

        // One shot can be counted under both a back/top spin type and side spin, so type totals
        // can exceed the shot count.
        if (BackSpinTypeThisShot == ObjectiveData.SnapTypeEnum.backSpin ||
            BackSpinTypeThisShot == ObjectiveData.SnapTypeEnum.topSpin)
        {
            ++NumOfShotsOfSnapType[(int) BackSpinTypeThisShot];
            ++NumOfShotsOfSnapTypeOfQuality[(int)BackSpinTypeThisShot][(int)SnapQualityThisShot];
        }

        if (SideSpinTypeThisShot == ObjectiveData.SnapTypeEnum.sideSpin)
        {
            ++NumOfShotsOfSnapType[(int)SideSpinTypeThisShot];
            ++NumOfShotsOfSnapTypeOfQuality[(int)SideSpinTypeThisShot][(int)SnapQualityThisShot];
        }

        // A shot with no spin on either axis is counted once under none. A shot with side spin
        // none and back spin set to some other value not listed here is not counted by type.
        if (BackSpinTypeThisShot == ObjectiveData.SnapTypeEnum.none && SideSpinTypeThisShot == ObjectiveData.SnapTypeEnum.none)
        {
            ++NumOfShotsOfSnapType[(int)ObjectiveData.SnapTypeEnum.none];
            ++NumOfShotsOfSnapTypeOfQuality[(int)ObjectiveData.SnapTypeEnum.none][(int)SnapQualityThisShot];
        }
    }

    /// <summary>
    /// Update the power up used. This is all-shot stats.
    /// </summary>
    public void UpdatePowerUpUsed(PowerUpType powerUpType)
    {
        int index = (int)powerUpType;
        if (index >= 0 && index < NumOfPowerUpsUsed.Length)
        {
            ++NumOfPowerUpsUsed[index];
        }
    }

    /// <summary>
    /// Returns the power up types used at least once, in power-up type order, separated by spaces.
    /// </summary>
    public string GetPowerUpUsedStr()
    {
        string powerUpUsedStr = String.Empty;
        for (int i = 0; i < NumOfPowerUpsUsed.Length; ++i)
        {
            if (NumOfPowerUpsUsed[i] > 0)
            {
                // Each used type is followed by a space, so a non-empty result ends with a
                // trailing space and an empty result means no power-up was used.
                powerUpUsedStr += (PowerUpType) i + " ";
            }
        }

        return powerUpUsedStr;
    }

    /// <summary>
    /// Get distance from ball to hole as well as the direction that represents that. These values change shot to shot.
    /// </summary>
    public void UpdateToHoleInfoThisShot()
    {
        DistanceToHoleThisShot = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude;
        // The direction is not re-checked for zero length; if the ball sits on the hole position
        // it normalizes to zero.
        DirectionToHoleThisShot = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).normalized;
    }

    /// <summary>
    /// This resets the end position this shot - in case the ball gets out of bounds.
    /// </summary>
    public void ResetEndPositionThisShot()
    {
        // Put the ball back at the shot's start, so an out-of-bounds shot adds no distance.
        EndPositionThisShot = StartPositionThisShot;
    }

    /// <summary>
    /// Get distance from ball to the desired target. This value changes shot to shot.
    /// </summary>
    public void UpdateDesiredTargetDistanceThisShot()
    {
        DistanceToDesiredTargetThisShot = (ManagerSingleton<GolfTarget>.Instance.GetPosition() - Ball.Instance.CachedTransform.position).magnitude;
    }

    /// <summary>
    /// Sets the snap quality of the current shot.
    /// </summary>
    public void UpdateSnapQuality(ObjectiveData.SnapQualityEnum snapQuality)
    {
        SnapQualityThisShot = snapQuality;
    }

    /// <summary>
    /// Sets the back spin type of the current shot.
    /// </summary>
    public void UpdateBackSpin(ObjectiveData.SnapTypeEnum backSpin)
    {
        BackSpinTypeThisShot = backSpin;
    }

    /// <summary>
    /// Sets the side spin type of the current shot.
    /// </summary>
    public void UpdateSideSpin(ObjectiveData.SnapTypeEnum sideSpin)
    {
        SideSpinTypeThisShot = sideSpin;
    }

    /// <summary>
    /// Sets the snap imprecision of the current shot.
    /// </summary>
    public void UpdateSnapImprecision(float imprecision)
    {
        SnapImprecisionThisShot = imprecision;
    }
}
