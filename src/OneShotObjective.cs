/// <summary>
/// Decides whether a one-shot objective is earned. IsObjectiveEarned reads the level's shot count
/// from ScoreManager and converts DurationShots with EnumToIntConvertion. Only while unearned, it
/// then requires RequiredSink to be set, SimulationStats to report the ball sunk, DurationShots to
/// be oneShot, and the shot count to be no higher than the converted duration. A true result goes
/// through the IsEarned setter, which pays the reward once; after that, calls return true without
/// rechecking.
/// </summary>
public class OneShotObjective : ObjectiveAbstract
{
    #region MEMBER VARIABLE
    private bool _debugActive = false;
    #endregion

    public OneShotObjective() { }
    // Serializer
    public OneShotObjective(ObjectiveData objectiveData)
    {
        _objectiveData = objectiveData;
    }

    #region PRIVATE METHODS

    private bool IsSinkOnly()
    {
        return _objectiveData.RequiredSink;
    }
    #endregion
    #region PUBLIC METHODS
    public override bool IsObjectiveEarned()
    {
        int shotNumber = UnityService<ScoreManager>.Instance.ShotsForLevel;
        int durationShot = EnumToIntConvertion(_objectiveData.DurationShots);
        debugLog(_objectiveData.Description);
        if (!IsEarned)
        {
            debugLog("SubObjective is not already earned");
            debugLog("IsSinkOnly " + IsSinkOnly() + " Victory " + ManagerSingleton<SimulationStats>.Instance.BallIsSunk + " isOneShot " + IsOneShot() + " duration " + shotNumber + "/" + durationShot);

            if (IsSinkOnly()
                && ManagerSingleton<SimulationStats>.Instance.BallIsSunk
                && IsOneShot()
                && shotNumber <= durationShot)
            {
                debugLog("SubObjective is Earned");
                IsEarned = true;
            }
            else
            {
                debugLog("SubObjective is not Earned");
                IsEarned = false;
            }
        }

        return IsEarned;
    }

    private bool IsOneShot()
    {
        return _objectiveData.DurationShots.Equals(ObjectiveData.DurationShotsEnum.oneShot);
    }
    #endregion

    private void debugLog(string text)
    {
        if (_debugActive)
        {
        }
    }
}
