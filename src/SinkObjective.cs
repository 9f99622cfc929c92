/*
 * Earns a sub-objective when the ball is sunk on an objective that requires a sink and spans the
 * entire hole; once earned, later calls return true without rechecking.
 */
using System;

[Serializable]
public class SinkObjective : ObjectiveAbstract
{
    private bool _debugActive = false;

    public SinkObjective()
    {

    }

    public SinkObjective(ObjectiveData objectiveData)
    {
        _objectiveData = objectiveData;
    }

    private bool IsSinkOnly()
    {
        return _objectiveData.RequiredSink;
    }

    public override bool IsObjectiveEarned()
    {
        SinkObjectiveLog(_objectiveData.Description);

        if (!IsEarned)
        {
            SinkObjectiveLog("SubObjective is not already earned");
            SinkObjectiveLog("IsSinkOnly " + IsSinkOnly() + " Victory " + ManagerSingleton<SimulationStats>.Instance.BallIsSunk + " EntireHole " + IsEntireHole());
            // All three must hold together, so an objective with RequiredSink false or any
            // DurationShots other than entireHole is never earned here.
            if (IsSinkOnly() && ManagerSingleton<SimulationStats>.Instance.BallIsSunk && IsEntireHole())
            {
                SinkObjectiveLog("SubObjective is Earned!");
                IsEarned = true;
            }
            else
            {
                SinkObjectiveLog("SubObjective is not Earned");
                // This branch runs only while IsEarned is false, so this restates the unearned
                // state.
                IsEarned = false;
            }
        }

        return IsEarned;
    }

    private bool IsEntireHole()
    {
        return _objectiveData.DurationShots.Equals(ObjectiveData.DurationShotsEnum.entireHole);
    }

    private void SinkObjectiveLog(string text)
    {
        if (_debugActive)
        {
            ShowLog_BlueColor(text);
        }
    }
}
