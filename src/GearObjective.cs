/*
 * Checks whether the player's equipped club or ball meets an objective's gear requirement.
 * IsObjectiveEarned evaluates only while the objective is unearned. A match sets IsEarned, whose
 * setter in ObjectiveAbstract pays the currency reward once, and later calls return true without
 * rechecking.
 */
using System;
using UnityEngine;

[Serializable]
public class GearObjective : ObjectiveAbstract
{
    #region MEMBER VARIABLES
    private bool _debugActive = false;
    #endregion
    #region PUBLIC CONST

    #endregion

    public GearObjective() { }
	// Serializer
    public GearObjective(ObjectiveData objectiveData) 
    {
        _objectiveData = objectiveData;
    }

    #region PUBLIC METHODS
    public override bool IsObjectiveEarned()
    {

        GearObjectiveLog (_objectiveData.Description);

        if (!IsEarned)
        {
            GearObjectiveLog("SubObjective was not previously earned");

            //With Display Name of ClubID
            int ballLevel = Convert.ToInt32(ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetEquippedBallLevel().Name);
            // Both level Names are parsed as integers before either check, so a non-numeric Name
            // throws a FormatException even if only the other item would match.
            int clubLevel = Convert.ToInt32(ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetEquippedClubLevel().Name);
            
            // Either item alone is enough, and the level bound is inclusive: with
            // RequiredGearLevel 3, a matching club at level 3 earns the objective whatever ball is
            // equipped.
            if ((ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetEquippedClubStats().Name == _objectiveData.RequiredGearClub.ToString() && clubLevel >= _objectiveData.RequiredGearLevel)
                || (ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetEquippedBallStats().Name == _objectiveData.RequiredGearBall.ToString() && ballLevel >= _objectiveData.RequiredGearLevel))
            {
                GearObjectiveLog("EARNED");
                IsEarned = true;
            }
            else
            {

                GearObjectiveLog("NOT EARNED");
                IsEarned = false;
            }
        }

        return IsEarned;
    }
    #endregion

    private void GearObjectiveLog(String text)
    {
        if (_debugActive)
        {
        }
    }
}
