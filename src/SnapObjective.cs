/*
 * Decides whether a snap sub-objective is earned. It compares the objective's snap count, spin
 * type and snap quality with the current shot and with the snap counters in SimulationStats.
 * IsObjectiveEarned delegates to CheckAllSnapConditions, which needs the count, type and quality
 * checks all to pass. A none type or quality passes its own check. Once IsEarned is true, later
 * calls return it without rechecking.
 */
using System;

[Serializable]
public class SnapObjective : ObjectiveAbstract
{
    /// <summary>
    /// Turns SnapObjectiveLog output on; message strings are built regardless.
    /// </summary>
    private bool _debugActive = false;

    public SnapObjective()
    {

    }

    public SnapObjective(ObjectiveData objectiveData)
    {
        _objectiveData = objectiveData;
    }

    public override bool IsObjectiveEarned()
    {
        int snapTimes = _objectiveData.SnapTimes;
        ObjectiveData.SnapTypeEnum type = _objectiveData.SnapType;
        ObjectiveData.SnapQualityEnum snapQuality = _objectiveData.SnapQuality;

        SnapObjectiveLog(_objectiveData.Description);

        if (!IsEarned)
        {
            SnapObjectiveLog("SubObjective is not earned");
            IsEarned = CheckAllSnapConditions(snapTimes, type, snapQuality);
            return IsEarned;
        }
        else
        {
            SnapObjectiveLog("SubObjective is already earned");
            return IsEarned;
        }
    }

    /// <summary>
    /// Passes when the type equals either the back-spin or the side-spin type recorded for this
    /// shot; none passes unconditionally.
    /// </summary>
    private bool CheckSnapType(ObjectiveData.SnapTypeEnum type)
    {
        if (type.Equals(ObjectiveData.SnapTypeEnum.none))
        {
            SnapObjectiveLog("SnapType is none - therefore SnapType is true");
            SnapObjectiveLog("SnapType is true");
            return true;
        }
        else
        {
            SnapObjectiveLog("SnapType is " + type + " BackSpinTypeThisShot " +
                ManagerSingleton<SimulationStats>.Instance.BackSpinTypeThisShot + " SideSpinTypeThisShot " +
                ManagerSingleton<SimulationStats>.Instance.SideSpinTypeThisShot);

            SnapObjectiveLog("SnapType is " + (type.Equals(ManagerSingleton<SimulationStats>.Instance.BackSpinTypeThisShot)
                || type.Equals(ManagerSingleton<SimulationStats>.Instance.SideSpinTypeThisShot)));

            return type.Equals(ManagerSingleton<SimulationStats>.Instance.BackSpinTypeThisShot)
                || type.Equals(ManagerSingleton<SimulationStats>.Instance.SideSpinTypeThisShot);
        }
    }

    /// <summary>
    /// Compares only the current shot's quality; accumulated counts are checked separately in
    /// CheckSnapCount.
    /// </summary>
    private bool CheckSnapQuality(ObjectiveData.SnapQualityEnum snapQuality)
    {
        if (snapQuality.Equals(ObjectiveData.SnapQualityEnum.none))
        {
            SnapObjectiveLog("SnapQuality is none - therefore SnapQuality is true");
            SnapObjectiveLog("SnapQuality is true");
            return true;
        }
        else
        {
            SnapObjectiveLog("SnapQuality is " + snapQuality + " Found " + ManagerSingleton<SimulationStats>.Instance.SnapQualityThisShot);
            SnapObjectiveLog("SnapQuality is " + snapQuality.Equals(ManagerSingleton<SimulationStats>.Instance.SnapQualityThisShot));

            return snapQuality.Equals(ManagerSingleton<SimulationStats>.Instance.SnapQualityThisShot);
        }

    }

    /// <summary>
    /// Counts must equal snapTimes exactly, not reach it: with snapTimes 3, a counter of 3 passes
    /// and 4 fails. Counters are indexed by the enums' integer values, so each array must be longer
    /// than the highest value used. With both type and quality none, no branch runs, the result is
    /// false, and such an objective is never earned.
    /// </summary>
    private bool CheckSnapCount(int snapTimes, ObjectiveData.SnapTypeEnum type, ObjectiveData.SnapQualityEnum snapQuality)
    {
        bool snapCount = false;

        // caso 1 : type == none && snapQuality != none
        // in questo caso vengono verificati il numero di snap di grado snapCondition
        if (type.Equals(ObjectiveData.SnapTypeEnum.none) && !snapQuality.Equals(ObjectiveData.SnapQualityEnum.none))
        {
            SnapObjectiveLog("Type is none and Quality is " + snapQuality);
            SnapObjectiveLog("SnapTimes " + snapTimes + " Found " + ManagerSingleton<SimulationStats>.Instance.NumOfShotsOfSnapQuality[(int)snapQuality]);
            // Counts shots of this quality regardless of spin type.
            snapCount = (snapTimes == ManagerSingleton<SimulationStats>.Instance.NumOfShotsOfSnapQuality[(int)snapQuality]);
            SnapObjectiveLog("SnapCount is " + snapCount);
        }
        // caso 2 : type != none && snapQuality == none
        // in questo caso vengono verificati il numero di snap di tipo snapType
        else if (!type.Equals(ObjectiveData.SnapTypeEnum.none) && snapQuality.Equals(ObjectiveData.SnapQualityEnum.none))
        {
            SnapObjectiveLog("Type is " + type + " quality is " + snapQuality);
            SnapObjectiveLog("SnapTimes " + snapTimes + " Found " + ManagerSingleton<SimulationStats>.Instance.NumOfShotsOfSnapType[(int)type]);

            // case 2.1 : snapTimes > 1
            // ho piu di uno snap di quel tipo
            if (snapTimes > 1)
            {
                // Compares the per-type counter with snapTimes; CheckSnapType still requires the
                // current shot to show the type.
                snapCount = (snapTimes == ManagerSingleton<SimulationStats>.Instance.NumOfShotsOfSnapType[(int)type]);
            }
            // case 2.2 : snapTimes = 1
            else
            {
                // With snapTimes of 1 or less, including 0 or negative, only the current shot is
                // checked on the matching spin axis. A type outside the three pairings leaves
                // snapCount false.
                if (ManagerSingleton<SimulationStats>.Instance.BackSpinTypeThisShot == ObjectiveData.SnapTypeEnum.backSpin && type == ObjectiveData.SnapTypeEnum.backSpin)
                {
                    return true;
                }

                if (ManagerSingleton<SimulationStats>.Instance.BackSpinTypeThisShot == ObjectiveData.SnapTypeEnum.topSpin && type == ObjectiveData.SnapTypeEnum.topSpin)
                {
                    return true;
                }

                if (ManagerSingleton<SimulationStats>.Instance.SideSpinTypeThisShot == ObjectiveData.SnapTypeEnum.sideSpin && type == ObjectiveData.SnapTypeEnum.sideSpin)
                {
                    return true;
                }
            }

            SnapObjectiveLog("SnapCount is " + snapCount);
        }
        // caso 3 : type != none && snapQuality != none
        // in questo caso vengono verificati le azioni di snap di tipo snapType di grado snapCondition
        else if (!type.Equals(ObjectiveData.SnapTypeEnum.none) && !snapQuality.Equals(ObjectiveData.SnapQualityEnum.none))
        {
            SnapObjectiveLog("Type is " + type + " quality is " + snapQuality);
            SnapObjectiveLog("SnapTimes " + snapTimes + " Found " + ManagerSingleton<SimulationStats>.Instance.NumOfShotsOfSnapTypeOfQuality[(int)type][(int)snapQuality]);
            // Uses the nested counter indexed first by type and then by quality.
            snapCount = (snapTimes == ManagerSingleton<SimulationStats>.Instance.NumOfShotsOfSnapTypeOfQuality[(int)type][(int)snapQuality]);
            SnapObjectiveLog("SnapCount is " + snapCount);
        }

        return snapCount;
    }

    /// <summary>
    /// All three checks run before combining, and the result is their AND. Example: snapTimes 2,
    /// type backSpin and quality none pass only when the backSpin counter is exactly 2 and this
    /// shot's back-spin or side-spin type is backSpin.
    /// </summary>
    private bool CheckAllSnapConditions(int snapTimes, ObjectiveData.SnapTypeEnum type, ObjectiveData.SnapQualityEnum snapQuality)
    {
        bool sameType = false;
        bool sameQuality = false;
        bool sameCount = false;

        sameCount = CheckSnapCount(snapTimes, type, snapQuality);
        sameType = CheckSnapType(type);
        sameQuality = CheckSnapQuality(snapQuality);

        SnapObjectiveLog("SameCount " + sameCount + " SameType " + sameType + " SameQuality " + sameQuality);

        return sameCount && sameType && sameQuality;
    }

    private void SnapObjectiveLog(string text)
    {
        if (_debugActive)
        {
            ShowLog_BlueColor(text);
        }
    }
}
