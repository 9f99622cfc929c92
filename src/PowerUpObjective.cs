/*
 * Marks the objective earned once PowerUpManager reports the configured TypeOfPowerUp as
 * activated; after that it stays earned without rechecking.
 */
using System;
using UnityEngine;

[Serializable]
public class PowerUpObjective : ObjectiveAbstract
{
    #region MEMBER VARIABLES

    #endregion
    #region PUBLIC CONST

    #endregion

    public PowerUpObjective() { }
	// Serializer
    public PowerUpObjective(ObjectiveData objectiveData) 
    {
        _objectiveData = objectiveData;
    }

    #region PUBLIC METHODS
    public override bool IsObjectiveEarned()
    {
        if (!IsEarned)
        {
            // While unearned, a false result just stores false, and a true result pays the reward
            // through the IsEarned setter.
            IsEarned = IsPowerUpUsed();
        }
        
        return IsEarned;
    }

    public bool IsPowerUpUsed()
    {
        return (ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(_objectiveData.TypeOfPowerUp));

    }
    #endregion
}
