/*
 * Serializable data for one objective: the enums that describe its conditions and rewards, public
 * fields grouped by objective kind, and a Description built from a localization key. The objective
 * classes read these fields to decide whether the objective is earned and which currency to pay.
 * Description formats up to three distance values, set through distanceValueArgs, into the
 * localized text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ObjectiveData
{
    #region ENUMS
    /// <summary>
    /// ObjectivesTypes holds a list of these values, so one objective can carry several action
    /// kinds.
    /// </summary>
    public enum ObjectiveActionType
    {
        none,
        sink,
        snap,
        shot,
        powerUp,
        gear,
        par,
        oneShot
    }
    /// <summary>
    /// Read by the ObjectiveAbstract.IsEarned setter on the first earn: soft and hard deposit
    /// CurrencyAmount into the matching wallet, and none deposits nothing.
    /// </summary>
    public enum RewardTypeEnum
    {
        none,
        soft,
        hard,
    }

    public enum StartPositionEnum
    {
        none,
        tee,
        fairway,
        rough,
        lightRough,
        heavyRough,
        bunker,
        green,
        fringe,
        any,
        // Don't forget to add it to LevelInfo.s_BallPositionConverter as well !
    }

    public enum TargetEnum
    {
        none,
        fairway,
        rough,
        semiRough,
        bunker,
        green,
        hole,
        pin,
        any,
        // Don't forget to add it to LevelInfo.s_BallPositionConverter as well !
    }

    public enum ShotTypeEnum
    {
        none,
        drive,
        wedge,
        chipIn,
        putt,
        pointToPoint,
    }

    public enum ShotConditionEnum
    {
        none,
        greaterThan,
        lessThan,
    }

    public enum StartConditionEnum
    {
        none,
        greaterThan,
        lessThan,
    }

    public enum EndConditionEnum
    {
        none,
        greaterThan,
        lessThan,
    }


    /// <summary>
    /// ObjectiveAbstract.EnumToIntConvertion maps these to strokes relative to par: none 100000,
    /// eagle -2, birdie -1, par 0, bogey 1; oneShot and entireHole have no case and get 0.
    /// </summary>
    public enum DurationShotsEnum
    {
        // Don't forget to modify EnumConvertion method for each change
        none,
        eagle,
        birdie,
        par,
        bogey,
        oneShot,
        entireHole,
    }

    public enum SnapTypeEnum
    {
        none,
        topSpin,
        sideSpin,
        backSpin,
        COUNT,
    }
    public enum SnapQualityEnum
    {
        none,
        perfect,
        good,
        ok,
        COUNT,
    }
    #endregion

    #region MEMBER VARIABLES
    /// <summary>
    /// Description replaces this with a fresh three-slot array on every call that has distance
    /// values, so slots never carry over between calls.
    /// </summary>
    private String[] _converted = new String[3]; // Temp local container
    #endregion

    #region PUBLIC VARIABLES
    //Localization
    public String ObjectiveID;

    //Condition
    public List<ObjectiveActionType> ObjectivesTypes = new List<ObjectiveActionType>();

    //Display
    public int ParentLevel;
    public int DisplayOrder;

    //Reward
    public RewardTypeEnum CurrencyRewardType;
    public int CurrencyAmount;

    //Shot
    public DurationShotsEnum DurationShots;
    public bool RequiredSink;
    public bool SinkOnly;
    public int Score;
    public ShotTypeEnum ShotType;
    public ShotConditionEnum ShotCondition;
    public float ShotDistance;
    public string Unit;
    //Snap
    public SnapTypeEnum SnapType;
    public SnapQualityEnum SnapQuality;
    public int SnapTimes;
    //PowerUp
    public PowerUpType TypeOfPowerUp;
    public int PowerUpsUsed;
    //Gear
    public BallType RequiredGearBall;
    public ClubType RequiredGearClub;
    public int RequiredGearLevel;
    //Pointto point
    public bool PointToPointCondition; //condition for chips
    public StartPositionEnum StartPosition;
    public TargetEnum Target;
    public StartConditionEnum StartCondition;
    public float StartDistance;
    public string StartDistanceUnit;
    public EndConditionEnum EndCondition;
    public float EndDistance;
    public string EndDistanceUnit;
    #endregion

    #region PROPERTIES
    // return a string with the user data embended in the text
    public string Description
    {
        // Creating the descpription
        get
        {
            // Without distance values the localized text is returned unformatted.
            if (distanceValueArgs != null)
            {
                _converted = new String[3];
                for (int i = 0; i < distanceValueArgs.Count; i++)
                {
                    string unit = string.Empty;
                    // The unit is the first non-empty one of Unit, StartDistanceUnit and
                    // EndDistanceUnit, and it does not depend on i, so every value uses the same
                    // unit.
                    if(!string.IsNullOrEmpty(Unit))
                    {
                        unit = Unit;
                    }
                    else if (!string.IsNullOrEmpty(StartDistanceUnit))
                    {
                        unit = StartDistanceUnit;
                    }
                    else if (!string.IsNullOrEmpty(EndDistanceUnit))
                    {
                        unit = EndDistanceUnit;
                    }
                    
                    // "feet" gives the small-unit string, with one decimal in metric and none
                    // otherwise; any other unit gives the big-unit string with no decimals.
                    if (unit == "feet")
                    {
                        _converted[i] = UnitConvertor.ToSmallUnitDistanceLongString(distanceValueArgs[i], UnitConvertor.IsMetric() ? "F1" : "F0");
                    }
                    else
                    {
                        _converted[i] = UnitConvertor.ToBigUnitDistanceLongString(distanceValueArgs[i], "F0");
                    }
                }
                // The array fills placeholders {0} to {2}. Slots past the list's count stay null
                // and format as empty, and a fourth value would overflow the array.
                return string.Format(Localization.instance.Get(ObjectiveID),_converted);
            }
            return Localization.instance.Get(ObjectiveID);
        }
    }

    // Distance value argument
    public List<float> distanceValueArgs { private get; set; }

    #endregion
}
