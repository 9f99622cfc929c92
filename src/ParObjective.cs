/*
 * Decides whether a par-relative objective is earned. The level's shot count minus the current
 * level's par must be at most the value EnumToIntConvertion gives for DurationShots, RequiredSink
 * must be set, and SimulationStats must report the ball sunk. The check runs only while unearned;
 * a true result goes through the IsEarned setter, which pays the reward once.
 */
using UnityEngine;

[System.Serializable]
public class ParObjective : ObjectiveAbstract
{
    #region MEMBER VARIABLES
    private bool _debugActive = false;
    #endregion
    #region PUBLIC CONST

    #endregion

    public ParObjective() { }
    // Serializer
    public ParObjective(ObjectiveData objectiveData)
    {
        _objectiveData = objectiveData;
    }

    #region PRIVATE METHODS
    private bool IsSinkOnly()
    {
        debugLog("SubObjective requires Sink " + _objectiveData.RequiredSink);
        return _objectiveData.RequiredSink;
    }
    #endregion
    #region PUBLIC METHODS
    public override bool IsObjectiveEarned()
    {
        debugLog(_objectiveData.Description);

        int currentShotInt = UnityService<ScoreManager>.Instance.ShotsForLevel;
        // Example: 4 shots on a par 5 gives diff -1, which meets birdie (-1) but not eagle (-2);
        // DurationShots none converts to 100000, so any score passes.
        int diff = currentShotInt - UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par;
        int durationShot = EnumToIntConvertion(_objectiveData.DurationShots);

        debugLog("CurrentShotInt " + currentShotInt + " diff " + diff + " durationShot " + durationShot);

        if (!IsEarned)
        {
            debugLog("SubObjective was not previously earned");
            debugLog("IsSinkOnly() " + IsSinkOnly() + " Victory " + ManagerSingleton<SimulationStats>.Instance.BallIsSunk + " Duration " + (diff <= durationShot));
            if (IsSinkOnly() && ManagerSingleton<SimulationStats>.Instance.BallIsSunk && diff <= durationShot)
            {
                debugLog("EARNED");
                IsEarned = true;
            }
            else
            {
                debugLog("NOT EARNED");

                IsEarned = false;
            }
        }

        return IsEarned;
    }
    #endregion

    private void debugLog(string text)
    {
        if (_debugActive)
        {
        }
    }
}
