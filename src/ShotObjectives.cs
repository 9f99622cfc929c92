/*
 * Decides whether a shot-based sub-objective is earned from the statistics of the shot just
 * played. IsObjectiveEarned reads the shot's yardage and the simulation state, then takes one of
 * two paths. For drive or putt objectives, plus a chip-in case, it runs a distance test against
 * ShotDistance. Otherwise it runs a point-to-point test that maps start and end ground types onto
 * objective enums and routes to one of four checkers. Any path may add the par-relative test in
 * CheckShotsCondition. No branch sets IsEarned back to false, so earning is permanent.
 */
using System;

[Serializable]
public class ShotObjectives : ObjectiveAbstract
{
    /// <summary>
    /// Gates every ShotObjectiveLog call; the message strings are still built before each call even
    /// when it is false.
    /// </summary>
    private bool _debugActive = false;

    public ShotObjectives()
    {

    }

    public ShotObjectives(ObjectiveData objectiveData)
    {
        _objectiveData = objectiveData;
    }

    /// <summary>
    /// Returns true when no sink is required, or when one is required and the ball is sunk; only a
    /// required but missing sink gives false.
    /// </summary>
    private bool SinkFlag()
    {
        ShotObjectiveLog("SubObjective requires Sink " + _objectiveData.RequiredSink);

        if (_objectiveData.RequiredSink && ManagerSingleton<SimulationStats>.Instance.BallIsSunk)
        {
            return true;
        }
        else
        {
            if (!_objectiveData.RequiredSink)
            {
                return true;
            }
        }

        return false;
    }

    public override bool IsObjectiveEarned()
    {
        ShotObjectiveLog(_objectiveData.Description);
        ShotObjectiveLog("LastShotDistance in yards : " + ManagerSingleton<SimulationStats>.Instance.TotalYardsThisShot);

        // This yardage is compared with ShotDistance, and on the point-to-point path with
        // StartDistance.
        float currentDistance = ManagerSingleton<SimulationStats>.Instance.TotalYardsThisShot;
        ObjectiveData.ShotTypeEnum state = GetShotTypeFromState(ManagerSingleton<SimulationManager>.Instance.CurrentStateMachineId);
        ObjectiveData.DurationShotsEnum durationShot = _objectiveData.DurationShots;

        if (!_objectiveData.PointToPointCondition)
        {
            ShotObjectiveLog("SubObjective is not Point to Point");

            // The objective's shot type must equal the current one, so a putt objective is skipped
            // during a drive. If IsEarned is already true, the nested block is skipped and the
            // stored value is returned at the end.
            if (_objectiveData.ShotType != ObjectiveData.ShotTypeEnum.none && _objectiveData.ShotType != ObjectiveData.ShotTypeEnum.chipIn && _objectiveData.ShotType.Equals(state))
            {
                ShotObjectiveLog("SubObjective's ShotType is not none or chipIn. It is " + state);

                // SinkFlag gates both distance tests, so a sink-required objective whose ball is
                // not sunk keeps its stored value.
                if (!IsEarned && SinkFlag())
                {
                    ShotObjectiveLog("SubObjective was not previously earned and respect Sinking conditions");

                    // Any ShotCondition other than greaterThan falls through to the less-than test
                    // below.
                    if (_objectiveData.ShotCondition.Equals(ObjectiveData.ShotConditionEnum.greaterThan))
                    {
                        ShotObjectiveLog("ShotCondition is a case of GREATER THAN");

                        // Strict comparison in yards: with ShotDistance 150, a 150.0 yard shot
                        // fails and 150.2 passes.
                        if (IsGreaterThan(currentDistance))
                        {
                            ShotObjectiveLog("LastShotDistance in yards is GREATER THAN " + _objectiveData.ShotDistance);

                            // Duration limits apply only after the distance test passes; with
                            // DurationShots none or entireHole, the distance alone earns it.
                            if (HasShotsCondition(durationShot))
                            {
                                ShotObjectiveLog("There is a duration conditions on this SubOjective");
                                IsEarned = CheckShotsCondition(durationShot);
                            }
                            else
                            {
                                ShotObjectiveLog("There is no duration conditions on this SubOjective - EARNED");
                                IsEarned = true;
                            }
                        }
                        else
                        {
                            ShotObjectiveLog("LastShotDistance in yards is not GREATER THAN " + _objectiveData.ShotDistance + " - NOT EARNED");
                            IsEarned = false;
                        }

                        return IsEarned;
                    }

                    ShotObjectiveLog("ShotCondition is a case of LESS THAN");
                    if (IsLessThan(currentDistance))
                    {
                        ShotObjectiveLog("LastShotDistance in yards is LESS THAN " + _objectiveData.ShotDistance);

                        if (HasShotsCondition(durationShot))
                        {
                            ShotObjectiveLog("There is a duration conditions on this SubOjective");
                            IsEarned = CheckShotsCondition(durationShot);
                        }
                        else
                        {
                            ShotObjectiveLog("There is no duration conditions on this SubOjective - EARNED");
                            IsEarned = true;
                        }
                    }
                    else
                    {
                        ShotObjectiveLog("LastShotDistance in yards is not LESS THAN " + _objectiveData.ShotDistance + " - NOT EARNED");
                        IsEarned = false;
                    }

                    return IsEarned;
                }
            }
            else if (_objectiveData.ShotType == ObjectiveData.ShotTypeEnum.chipIn)
            {
                // Chip-in is judged only in state drive with the ball sunk, and it never sets
                // IsEarned to false.
                ShotObjectiveLog("ShotType is ChipIn");
                ShotObjectiveLog("ShotType " + state + " isVictory " + ManagerSingleton<SimulationStats>.Instance.BallIsSunk);

                if (state.Equals(ObjectiveData.ShotTypeEnum.drive) && ManagerSingleton<SimulationStats>.Instance.BallIsSunk)
                {
                    ShotObjectiveLog("EARNED");
                    IsEarned = true;
                }
            }
        }
        else
        {
            ShotObjectiveLog("SubObjective is Point to Point");

            // Point-to-point objectives are also evaluated only until first earned.
            if(!IsEarned)
            {
                ShotObjectiveLog("SubObjective is not Earned");
                // Both positions come from ground types at evaluation time, matched by name in the
                // two mapping methods.
                ObjectiveData.StartPositionEnum thisStartPos = PointToPointStartPosition();
                ObjectiveData.TargetEnum thisEndPos = PointToPointEndPosition();

                ShotObjectiveLog("StartPos : " + thisStartPos + " EndPos : " + thisEndPos);

                // Straight-line distance between hole and ball, in feet; the end-condition check
                // may convert it to yards.
                float distanceFromHole = UnitConvertor.ToFeet(
                    (
                     ManagerSingleton<Hole>.Instance.CachedTransform.position
                     -
                     Ball.Instance.CachedTransform.position
                    ).magnitude
                );

                ShotObjectiveLog("_objectiveData.StartCondition " + _objectiveData.StartCondition + 
                    " _objectiveData.EndCondition " + _objectiveData.EndCondition);
                
                // The four branches cover every combination of StartCondition and EndCondition
                // being none or not, so exactly one runs.
                if (!_objectiveData.StartCondition.Equals(ObjectiveData.StartConditionEnum.none) && !_objectiveData.EndCondition.Equals(ObjectiveData.EndConditionEnum.none))
                {
                    ShotObjectiveLog("CheckStartEndWithConditions");
                    // currentDistance becomes the start distance and distanceFromHole the end
                    // distance inside this call.
                    IsEarned = CheckStartEndWithConditions(thisStartPos, thisEndPos, currentDistance, distanceFromHole, durationShot);
                    
                }

                else if (!_objectiveData.StartCondition.Equals(ObjectiveData.StartConditionEnum.none) && _objectiveData.EndCondition.Equals(ObjectiveData.EndConditionEnum.none))
                {
                    ShotObjectiveLog("CheckStartWithCondition");
                    IsEarned = CheckStartWithCondition(thisStartPos, thisEndPos, currentDistance, durationShot);
                }

                else if (_objectiveData.StartCondition.Equals(ObjectiveData.StartConditionEnum.none) && !_objectiveData.EndCondition.Equals(ObjectiveData.EndConditionEnum.none))
                {
                    ShotObjectiveLog("CheckEndWithCondition");
                    IsEarned = CheckEndWithCondition(thisStartPos, thisEndPos, distanceFromHole, durationShot);
                }

                else if (_objectiveData.StartCondition.Equals(ObjectiveData.StartConditionEnum.none) && _objectiveData.EndCondition.Equals(ObjectiveData.EndConditionEnum.none))
                {
                    ShotObjectiveLog("Start and End Conditions are None - CHeckPointToPointStartEnd");
                    IsEarned = CheckPointToPointStartEnd(thisStartPos, thisEndPos, durationShot);
                }


                ShotObjectiveLog("SubObjective is " + IsEarned);
            }
        }

        // Shot-type mismatches and unsunk chip-ins return the stored value unchanged.
        return IsEarned;
    }

    /// <summary>
    /// Both comparisons are strict, so a value equal to ShotDistance is neither greater nor less.
    /// </summary>
    public override bool IsGreaterThan(float value)
    {
        return (_objectiveData.ShotDistance < value);
    }

    public override bool IsLessThan(float value)
    {
        return (_objectiveData.ShotDistance > value);
    }

    /// <summary>
    /// Compares against StartDistance, while IsPointToPointLessThan compares against EndDistance;
    /// both are strict.
    /// </summary>
    public bool IsPointToPointGreaterThan(float value)
    {
        ShotObjectiveLog("TargetStartDistance " + _objectiveData.StartDistance + " current Value " + value);
        return (_objectiveData.StartDistance < value);
    }
    public bool IsPointToPointLessThan(float value)
    {
        ShotObjectiveLog("TargetEndDistance " + _objectiveData.EndDistance + " current Value " + value);
        return (_objectiveData.EndDistance > value);
    }

    /// <summary>
    /// entireHole counts as no per-shot limit here, so only other non-none values lead to
    /// CheckShotsCondition.
    /// </summary>
    private bool HasShotsCondition(ObjectiveData.DurationShotsEnum durationShots)
    {
        ShotObjectiveLog("DurationShots " + durationShots + " " + 
            !durationShots.Equals(ObjectiveData.DurationShotsEnum.none) + " " + !durationShots.Equals(ObjectiveData.DurationShotsEnum.entireHole));

        return (!durationShots.Equals(ObjectiveData.DurationShotsEnum.none) && !durationShots.Equals(ObjectiveData.DurationShotsEnum.entireHole));
    }

    /// <summary>
    /// Measures shots so far against par and passes when the adjusted diff is at most the integer
    /// value of DurationShots. Example: par 4, three shots and no sink required give diff -1 + 1 =
    /// 0, which passes for a duration value of 0 or more. The threshold comes from
    /// _objectiveData.DurationShots, not from the argument.
    /// </summary>
    private bool CheckShotsCondition(ObjectiveData.DurationShotsEnum durationShots)
    {
        // verifico la durata delle battute PLAYER
        int currentShotInt = UnityService<ScoreManager>.Instance.ShotsForLevel;
        int diff = currentShotInt - UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par;
        int durationShot = EnumToIntConvertion(_objectiveData.DurationShots);

        if (!_objectiveData.RequiredSink)
        {
            // Lui segna +1 alla durata del colpo
            diff++;
        }

        ShotObjectiveLog("CurrentShotInt " + currentShotInt + " Diff " + diff + " durationShot" + durationShot + " diff<=durationShot " + (diff <= durationShot));

        if (diff <= durationShot)
        {
            ShotObjectiveLog("Respect Duration Condition");
        }
        else
        {
            ShotObjectiveLog("Does not respect duration condition");
        }


        return diff <= durationShot;
    }

    /// <summary>
    /// The start matches when it equals StartPosition, or when StartPosition is any and the start
    /// name does not contain the Target name. So an any-start objective rejects shots beginning on
    /// ground named like the target. The end must equal Target exactly, and the duration test is
    /// applied on top.
    /// </summary>
    private bool CheckPointToPointStartEnd(ObjectiveData.StartPositionEnum startPost, ObjectiveData.TargetEnum endPost, ObjectiveData.DurationShotsEnum durationShots)
    {
        bool groundPointToPoint = false;

        ShotObjectiveLog("StartPos : " + startPost + " TargetStart " + _objectiveData.StartPosition + 
            " endPos : " + endPost + " targetEnd " + _objectiveData.Target);
            
        // nel caso in cui s'era any nelle target - sia in Partenza [1] che in Arrivo [2]
        if (startPost.Equals(_objectiveData.StartPosition)  || (((_objectiveData.StartPosition == ObjectiveData.StartPositionEnum.any) &&
            !startPost.ToString().Contains(_objectiveData.Target.ToString())))) // [1]
        {
            // [2]
            if (endPost.Equals(_objectiveData.Target))
            {
                groundPointToPoint = true;
            }
        }

        // check seconda condizione - solo se è presente
        bool shotsCondition = HasShotsCondition(durationShots) ? CheckShotsCondition(durationShots) : true;

        ShotObjectiveLog("ShotsCondtions " + shotsCondition + " PosCheck " + groundPointToPoint);

        return groundPointToPoint && shotsCondition;
    }

    /// <summary>
    /// Earned only when the positions match, StartCondition is greaterThan and the yardage strictly
    /// exceeds StartDistance; any other StartCondition leaves greaterThen false. The duration test
    /// also runs inside CheckPointToPointStartEnd, so it is evaluated twice.
    /// </summary>
    private bool CheckStartWithCondition(ObjectiveData.StartPositionEnum startPost, ObjectiveData.TargetEnum endPost, float currentDistance, ObjectiveData.DurationShotsEnum durationShots)
    {
        bool startEndPositions = false;
        bool greaterThen = false;
        bool startTrue = false;

        ShotObjectiveLog("StartPos " + startPost + " endPost " + endPost + " currentDistance " + currentDistance + " duration " + durationShots);

        // The distance test below runs only when the position and duration match passes.
        if (CheckPointToPointStartEnd(startPost, endPost, durationShots))
        {
            ShotObjectiveLog("CheckPOinttoPointStartEnd True");
            startTrue = true;
            ShotObjectiveLog("StartCondition is " + _objectiveData.StartCondition);
            if (_objectiveData.StartCondition.Equals(ObjectiveData.StartConditionEnum.greaterThan))
            {
                ShotObjectiveLog("StartCondition is GreaterThan");
                if (IsPointToPointGreaterThan(currentDistance))
                {
                    ShotObjectiveLog("PointToPointGreaterThan is true");
                    greaterThen = true;
                }
                else
                {
                    ShotObjectiveLog("PointToPointGreaterThan is false");
                    greaterThen = false;
                }
            }
        }

        // check seconda condizione - solo se è presente
        bool shotsConditions = HasShotsCondition(durationShots) ? CheckShotsCondition(durationShots) : true;

        ShotObjectiveLog("startAndEndPostions " + startTrue + " greaterThan " + greaterThen + " shotsConditions " + shotsConditions);

        startEndPositions = startTrue && greaterThen && shotsConditions;

        return startEndPositions;

    }

    /// <summary>
    /// Mirrors the start check for the end: positions must match, EndCondition must be lessThan,
    /// and the ball must be strictly closer to the hole than EndDistance; any other EndCondition
    /// yields false.
    /// </summary>
    private bool CheckEndWithCondition(ObjectiveData.StartPositionEnum startPost, ObjectiveData.TargetEnum endPost, float distanceFromHole, ObjectiveData.DurationShotsEnum durationShots)
    {
        bool startEndPositions = false;
        bool lessThen = false;
        bool endTrue = false;

        ShotObjectiveLog("StartPos " + startPost + " endPost " + endPost + " DistanceFromHole " + distanceFromHole + " duration " + durationShots);

        if (CheckPointToPointStartEnd(startPost, endPost, durationShots))
        {
            ShotObjectiveLog("CheckPointToPointStartEnd True");
            endTrue = true;
            ShotObjectiveLog("EndCondition is " + _objectiveData.EndCondition);
            if (_objectiveData.EndCondition.Equals(ObjectiveData.EndConditionEnum.lessThan))
            {
                ShotObjectiveLog("EndCondition is LessThan");

                // Faccio la conversione piedi in yards
                if (endPost == ObjectiveData.TargetEnum.green)
                {
                    // For targets other than green the distance stays in feet, so EndDistance is
                    // read in yards for green and in feet otherwise.
                    distanceFromHole = UnitConvertor.FeetToYards(distanceFromHole);
                }

                // EndDistance must be strictly greater, so a ball lying exactly at EndDistance
                // fails.
                if (IsPointToPointLessThan(distanceFromHole))
                {
                    ShotObjectiveLog("PointToPointLessThan is true");
                    lessThen = true;
                }
                else
                {
                    ShotObjectiveLog("PointToPointLessThan is false");
                    lessThen = false;
                }
            }
        }

        // check seconda condizione - solo se è presente
        bool shotsConditions = HasShotsCondition(durationShots) ? CheckShotsCondition(durationShots) : true;

        ShotObjectiveLog("startAndEndPostions " + endTrue + " lessThan " + lessThen + " shotsConditions " + shotsConditions);


        startEndPositions = endTrue && lessThen && shotsConditions;

        return startEndPositions;
    }

    /// <summary>
    /// Requires the position match, both the start and end checks, and the duration test; each
    /// sub-check repeats the position and duration tests itself.
    /// </summary>
    private bool CheckStartEndWithConditions(ObjectiveData.StartPositionEnum startPost, ObjectiveData.TargetEnum endPost, float startDistance, float endDistance, ObjectiveData.DurationShotsEnum durationShots)
    {
        bool startEndPositions = false;
        bool startGrTrue = false;
        bool endLeTrue = false;
        bool startEndTrue = false;

        ShotObjectiveLog("StartPos " + startPost + " endPost " + endPost + " startDistance " + startDistance + " endDistance " + endDistance + " duration " + durationShots);

      
        if (CheckPointToPointStartEnd(startPost, endPost, durationShots))
        {
            ShotObjectiveLog("CheckPOinttoPointStartEnd True");
            startEndTrue = true;

            if (CheckStartWithCondition(startPost, endPost, startDistance, durationShots))
            {
                ShotObjectiveLog("CheckStartWithCondtion True");
                startGrTrue = true;
            }

            if (CheckEndWithCondition(startPost, endPost, endDistance, durationShots))
            {
                ShotObjectiveLog("CheckEndWithCondtion True");
                endLeTrue = true;
            }
        }

        // These log arguments, including a CheckShotsCondition call, are evaluated even when
        // logging is off.
        ShotObjectiveLog("HasShotsConditions " + HasShotsCondition(durationShots) + " CheckShotsConditions(TRUE-CASE) " + CheckShotsCondition(durationShots));

        // check seconda condizione - solo se è presente
        bool shotsCondition = HasShotsCondition(durationShots) ? CheckShotsCondition(durationShots) : true;

        ShotObjectiveLog("StartAndEndPostion " + startEndTrue + " startWithCondition " + startGrTrue + " endWithcondition " + endLeTrue + " shotsCondition " + shotsCondition);


        startEndPositions = startEndTrue && startGrTrue && endLeTrue && shotsCondition;

        return startEndPositions;
    }

    /// <summary>
    /// Walks StartPositionEnum values in declaration order and returns the first whose name appears
    /// in the lower-cased start ground type name, so enum names must be lower case to match. At the
    /// first value that does not match, COUNT, Unknown and Water ground types return any at once.
    /// If nothing matches, none is returned.
    /// </summary>
    private ObjectiveData.StartPositionEnum PointToPointStartPosition()
    {
        ObjectiveData.StartPositionEnum retval = ObjectiveData.StartPositionEnum.none;// error

        TerrainManager.GroundType startGroundType = ManagerSingleton<SimulationStats>.Instance.StartGroundTypeThisShot;
        ObjectiveData.StartPositionEnum[] startPositionEnums = (ObjectiveData.StartPositionEnum[])Enum.GetValues(typeof(ObjectiveData.StartPositionEnum));
        for (int i = 0; i < startPositionEnums.Length; i++)
        {
            if (startGroundType.ToString().ToLower().Contains(startPositionEnums[i].ToString()))
            {
                retval = startPositionEnums[i];
                return retval;
            }
            else
            {
                if (startGroundType.Equals(TerrainManager.GroundType.COUNT) || startGroundType.Equals(TerrainManager.GroundType.Unknown)
                    || startGroundType.Equals(TerrainManager.GroundType.Water))
                {
                    retval = ObjectiveData.StartPositionEnum.any;
                    return retval;
                }
            }
        }

        return retval; // error
    }

    /// <summary>
    /// Returns the first TargetEnum value whose name appears in the lower-cased end ground type
    /// name, unless Target is any, in which case nothing matches. Every non-matching value sets the
    /// result to any, and TargetEnum has at least none, any and green. So leaving the loop returns
    /// any, not none.
    /// </summary>
    private ObjectiveData.TargetEnum PointToPointEndPosition()
    {
        ObjectiveData.TargetEnum retval = ObjectiveData.TargetEnum.none;// error

        ShotObjectiveLog(
            "EndGroundType of this shot " + TerrainManager.Instance.GetCurrentGroundOf(Ball.Instance).type);


        // Reads the ground under the ball at the moment of evaluation, not a stored end-of-shot
        // value.
        TerrainManager.GroundType endGroundType = TerrainManager.Instance.GetCurrentGroundOf(Ball.Instance).type;

        ObjectiveData.TargetEnum[] endPositionEnums = (ObjectiveData.TargetEnum[])Enum.GetValues(typeof(ObjectiveData.TargetEnum));
        for (int i = 0; i < endPositionEnums.Length; i++)
        {
            if (endGroundType.ToString().ToLower().Contains(endPositionEnums[i].ToString()) && !_objectiveData.Target.Equals(ObjectiveData.TargetEnum.any))
            {
                ShotObjectiveLog("endGroundType " + endGroundType + " endPos " + endPositionEnums[i] + " objectiveData.Target " + _objectiveData.Target);
                ShotObjectiveLog("In this case retval is " + endPositionEnums[i] + "");
                retval = endPositionEnums[i];
                return retval;
            }
            else
            {
                ShotObjectiveLog("endGroundType " + endGroundType + " endPos " + endPositionEnums[i] + " objectiveData.Target " + _objectiveData.Target);
                ShotObjectiveLog("In this case retval is ObjectiveData.TargetEnum.any");
                retval = ObjectiveData.TargetEnum.any;
            }
        }
        return retval; // error
    }

    /// <summary>
    /// Only None, Drive and Putting are mapped; every other state keeps the default none.
    /// </summary>
    private ObjectiveData.ShotTypeEnum GetShotTypeFromState(SimulationManager.StateMachineId state)
    {
        ObjectiveData.ShotTypeEnum retval = ObjectiveData.ShotTypeEnum.none;

        switch (state)
        {
            case SimulationManager.StateMachineId.None:

                retval = ObjectiveData.ShotTypeEnum.none;
                break;

            case SimulationManager.StateMachineId.Drive:

                retval = ObjectiveData.ShotTypeEnum.drive;
                break;

            case SimulationManager.StateMachineId.Putting:

                retval = ObjectiveData.ShotTypeEnum.putt;
                break;
        }

        return retval;

    }

    private void ShotObjectiveLog(string text)
    {
        if (_debugActive)
        {
            ShowLog_BlueColor(text);
        }
    }
}
