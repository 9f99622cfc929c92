/*
 * Builds each club's lookup curves by simulating shots: it sweeps or searches launch speed and
 * spin, then records landing distance against speed, apex height, air time and angular speed in
 * the club's PrecalculatedCurve. The two public entry points set the progress total and call
 * GenerateCoefficientCurve for each club. That method sends putters to a rolling sweep and runs
 * every other club through no-spin, back-spin, top-spin and side-spin passes. Each pass first
 * empties its curves through ResetFlightCurve, then appends samples through AddToFlightCurve and
 * AddCurveData. The no-spin pass must run before CalculateNoSpinSpeedVsHeight, which replays the
 * speeds it stored. Every loop polls the shared _progressBar, so a cancel stops work mid-pass.
 */
using UnityEngine;
using System;

public class ClubSetCoefficientGen 
{
    /// <summary>
    /// Shots shorter than this fraction of the neighbouring club's Length are not recorded, except
    /// for wedges.
    /// </summary>
    private const float kMinRangeRatio = 0.5f;
    /// <summary>
    /// Sweeps stop once a shot travels this multiple of the club's Length, e.g. Length 100 gives
    /// 2.2 × 100 = 220.
    /// </summary>
    private const float kMaxRangeRatio = 2.2f;
    private const float kFlightStartDistance = 5f;
    /// <summary>
    /// Side spin targets move this much further each time one is solved.
    /// </summary>
    private const float kFlightDeltaDistance = 20f;
    private const float kFlightStartSpeed = 1.5f;
    private const float kFlightDeltaSpeed = 1.0f;
    /// <summary>
    /// Speed correction applied after each side spin shot while searching for the forward target.
    /// </summary>
    private const float kFlightSideSpinDeltaSpeed = 0.03f;
    /// <summary>
    /// Wedges step speed by a quarter of the step (0.25 instead of 1.0) until speed passes 20,
    /// which gives denser low-speed samples.
    /// </summary>
    private const float kMaxSpeedToApplySpeedMultiplier = 20f;
    private const float kFlightDeltaSpeedMultiplier = 0.25f;
    /// <summary>
    /// The starting side spin angular speed is this value times the club's side spin angle.
    /// </summary>
    private const float kFlightStartAngular = -500f;
    private const float kFlightDeltaAngular = -5f;
    private const float kRollingStartSpeed = 0.01f;
    private const float kRollingDeltaSpeed = 0.02f;
    private const float kFlightDeltaTime = 0.03f;
    private const float kRollingDeltaTime = 0.01f;
    /// <summary>
    /// Landing tolerance for side spin targets; clubs with loft under kSmallAngle use the looser
    /// 1.5.
    /// </summary>
    private const float kReachTargetThreshold = 1f;
    private const float kReachTargetThresholdSmallAngle = 1.5f;
    private const float kSmallAngle = 20f;
    private const float kMaxSpinRatio = 1.0f;
    /// <summary>
    /// Flight shots end at the first step below this height.
    /// </summary>
    private const float kLevelGroundHeight = 0f;
    
    // how deep the ball will fall before concluding it will roll forever
    private const float kLowestGroundHeight = -40f;

    /// <summary>
    /// Selects the InitGolf spin argument, the curve set and the angular value used by the shared
    /// flight routines.
    /// </summary>
    private enum FlightMode
    {
        NoSpin,
        BackSpin,
        TopSpin,
        SideSpin
    }
    
    /// <summary>
    /// Every simulated shot starts here and aims along kTargetDir; all distances are measured from
    /// this point.
    /// </summary>
    private Vector3 kStartPoint = Vector3.zero;
    private Vector3 kTargetDir = Vector3.forward;
    
    private DateTime _startTime;
    
    /// <summary>
    /// Pass gates checked in GenerateCoefficientCurve.
    /// </summary>
    private bool _generateNoSpin = true;
    private bool _generateBackSpin = true;
    private bool _generateTopSpin = true;
    private bool _generateSideSpin = true;
    private bool _generatePuttRolling = true;
    
    /// <summary>
    /// Shared by all passes: each loop polls Terminated, so a cancel stops both the current pass
    /// and the ones after it.
    /// </summary>
    private CounterProgressBar _progressBar = new CounterProgressBar("Generate coefficient curve");

    /// <summary>
    /// One side spin curve pair is built for each entry in Club.RefValues.SideSpinRatio.
    /// </summary>
    private int SideSpinCount
    {
        get
        {
            return Club.RefValues.SideSpinRatio.Length;
        }
    }



    public void GenerateAllCoefficientCurves(Club[] clubs, float greenFriction)
    {
        // Counts 3 + SideSpinCount steps for all clubs but one and a single step for the last,
        // e.g. 5 clubs and 4 side spin ratios give 4 × 7 + 1 = 29.
        _progressBar.TotalCount = (clubs.Length - 1) * (3 + SideSpinCount) + 1;
        _startTime = DateTime.Now;

        for (int i = 0; i < clubs.Length; i++)
        {
            GenerateCoefficientCurve(clubs, greenFriction, i);

            // A cancel leaves later clubs untouched, while earlier clubs keep their new curves.
            if (_progressBar.Terminated)
            {
                break;
            }
        }

        _progressBar.Reset();

        TimeSpan deltaTime = DateTime.Now - _startTime;
        // The message is chosen from Terminated as it reads after Reset.
        if (_progressBar.Terminated == false)
        {
            Debug.Log("Generate all coefficient curves completed. It takes " + deltaTime.Minutes + "m " + deltaTime.Seconds + "s.");
        }
        else
        {
            Debug.Log("Generate all coefficient curves canceled.");            
        }
    }

    public void GenerateOneCoefficientCurve(Club[] clubs, float greenFriction, Club.ClubIds id)
    {
        // The enum value is used directly as the array index, so the ClubIds order must match the
        // clubs array.
        int index = (int)id;
        _progressBar.TotalCount = (clubs[index].ClubType == Club.ClubTypes.Putter) ? 1 : 3 + SideSpinCount;
        _startTime = DateTime.Now;

        GenerateCoefficientCurve(clubs, greenFriction, index);

        _progressBar.Reset();

        TimeSpan deltaTime = DateTime.Now - _startTime;
        Debug.Log("Generate " + id + " coefficient curves completed. It takes " + deltaTime.Minutes + "m " + deltaTime.Seconds + "s.");
    }

    private void GenerateCoefficientCurve(Club[] clubs, float greenFriction, int index)
    {
        // Putters get only the rolling curve; their other curves change only through the cleanup
        // at the end.
        if (clubs[index].ClubType == Club.ClubTypes.Putter)
        {
            if (_generatePuttRolling == true)
            {
                CalculateRollingCoefficient(clubs[index], kRollingDeltaSpeed, greenFriction);
            }
        }
        else
        {
            Club nextClub = null;
            Club prevClub = null;
            if (index < (clubs.Length - 1))
            {
                // A following putter is not used as a neighbour, so the last non-putter gets null
                // here.
                nextClub = (clubs[index + 1].ClubType != Club.ClubTypes.Putter) ? clubs[index + 1] : null;
            }
            if (index > 0)
            {
                prevClub = clubs[index - 1];
            }

            if (_generateNoSpin == true)
            {
                // nextClub goes into the callee's second parameter, which is the club its minimum
                // range is derived from.
                CalculateFlightCoefficient(clubs[index], nextClub, prevClub, kFlightDeltaSpeed, FlightMode.NoSpin);
                // Must follow the NoSpin flight pass, because it replays the speeds that pass
                // stored in NoSpinSpeedVsHeight.
                CalculateNoSpinSpeedVsHeight(clubs[index]);
            }
            if (_generateBackSpin == true)
            {
                CalculateFlightCoefficient(clubs[index], nextClub, prevClub, kFlightDeltaSpeed, FlightMode.BackSpin);
            }
            if (_generateTopSpin == true)
            {
                CalculateFlightCoefficient(clubs[index], nextClub, prevClub, kFlightDeltaSpeed, FlightMode.TopSpin);
            }
            if (_generateSideSpin == true)
            {
                // The lists are rebuilt so each ratio index has a fresh pair before the
                // calculation resets and fills it by index; a cancel leaves fewer pairs than
                // SideSpinCount.
                clubs[index].PrecalculatedCurve.SideSpinSpeed.Clear();
                clubs[index].PrecalculatedCurve.SideSpinAngularSpeed.Clear();
                for (int i = 0; i < SideSpinCount; i++)
                {
                    clubs[index].PrecalculatedCurve.SideSpinSpeed.Add(new Club.CurveData());
                    clubs[index].PrecalculatedCurve.SideSpinAngularSpeed.Add(new Club.CurveData());
                    CalculatesSideSpinCoefficient(clubs[index], nextClub, prevClub, kFlightDeltaSpeed, i);
                    if (_progressBar.Terminated)
                    {
                        break;
                    }
                }
            }
        }

        // Runs on every curve of the club whichever passes ran, putters included.
        clubs[index].PrecalculatedCurve.NoSpinSpeed.ClearIntermediateData();
        clubs[index].PrecalculatedCurve.NoSpinApexHeight.ClearIntermediateData();
        clubs[index].PrecalculatedCurve.NoSpinAirTime.ClearIntermediateData();
        clubs[index].PrecalculatedCurve.BackSpinSpeed.ClearIntermediateData();
        clubs[index].PrecalculatedCurve.BackSpinAngularSpeed.ClearIntermediateData();
        clubs[index].PrecalculatedCurve.TopSpinSpeed.ClearIntermediateData();
        clubs[index].PrecalculatedCurve.TopSpinAngularSpeed.ClearIntermediateData();
        foreach (Club.CurveData curveData in clubs[index].PrecalculatedCurve.SideSpinSpeed)
        {
            curveData.ClearIntermediateData();
        }
        foreach (Club.CurveData curveData in clubs[index].PrecalculatedCurve.SideSpinAngularSpeed)
        {
            curveData.ClearIntermediateData();
        }
    }

    /// <summary>
    /// Raises launch speed step by step and simulates one straight shot per speed toward a point
    /// kFlightStartDistance ahead. It records landing distance against speed, apex and air time,
    /// and for back or top spin the projectile's angular velocity. The InitGolf switch has cases
    /// for NoSpin, BackSpin and TopSpin only.
    /// </summary>
    private bool CalculateFlightCoefficient(Club club, Club prevClub, Club nextClub, float deltaSpeed, FlightMode flightMode)
    {
        _progressBar.Update("Calculating " + flightMode + " for " + club.ClubId + "...", string.Empty);

        ResetFlightCurve(club, flightMode, 0);

        // main procedure of calculating speed vs distance in flight
        GolfProjectile golfPro = new GolfProjectile();
        golfPro.SetupGameInfoForPrecalculation(club);

        float val = 0f;
        float maxVal = 0f;

        float speed = kFlightStartSpeed;
        // minRange is half the Length of the second argument, or 0 for wedges or when that
        // argument is null; e.g. Length 80 gives 40.
        float minRange = (prevClub != null && club.ClubType != Club.ClubTypes.Wedge) ? (prevClub.Length * kMinRangeRatio) : 0f;
        float maxRange = club.Length * kMaxRangeRatio;
        Vector3 targetPos = kTargetDir * kFlightStartDistance;
        // Ends when a shot lands at or beyond maxRange; each pass reinitialises the projectile
        // with the next speed.
        while ((val < maxRange) && (_progressBar.Terminated == false))
        {
            switch(flightMode)
            {
                case FlightMode.NoSpin:
                    golfPro.InitGolf(kStartPoint, targetPos, speed, Time.time, Vector3.zero, 0f, 0f);
                    break;

                case FlightMode.BackSpin:
                    golfPro.InitGolf(kStartPoint, targetPos, speed, Time.time, Vector3.zero, 0f, -1f);
                    break;

                case FlightMode.TopSpin:
                    golfPro.InitGolf(kStartPoint, targetPos, speed, Time.time, Vector3.zero, 0f, 1f);
                    break;
            }

            golfPro.UpdateLocationAndVelocity(kFlightDeltaTime);

            // Steps in 0.03 s increments until the ball drops below ground height, so the landing
            // point is the first sample under y = 0.
            while ((golfPro.Position.y >= kLevelGroundHeight) && (_progressBar.Terminated == false))
            {
                golfPro.UpdateLocationAndVelocity(kFlightDeltaTime);
            }
            
            // Straight-line distance from the start, including the small negative height at
            // landing.
            val = (golfPro.Position - kStartPoint).magnitude;
            maxVal = Mathf.Max(val, maxVal);
            
            // maxVal already includes val, so only shots at least as long as every earlier one
            // pass, which keeps recorded distances non-decreasing; e.g. samples 40, 52, 50, 55
            // record 40, 52 and 55 when minRange is 40.
            if ((val >= minRange) && (val >= maxVal))
            {
                float angularSpeed = 0f;
                switch (flightMode)
                {
                    case FlightMode.NoSpin:
                        // One entry per recorded no-spin distance; CalculateNoSpinSpeedVsHeight
                        // later fills its DistanceCurve with the height each recorded speed
                        // reaches at this distance.
                        Club.DistanceCurveData speedVsHeight = new Club.DistanceCurveData();
                        speedVsHeight.Distance = val;
                        speedVsHeight.Speed = speed;
                        speedVsHeight.DistanceCurve = new Club.CurveData();
                        club.PrecalculatedCurve.NoSpinSpeedVsHeight.Add(speedVsHeight);
                        break;

                    case FlightMode.BackSpin:
                        angularSpeed = golfPro.BackSpinAngularVelocity;
                        break;

                    case FlightMode.TopSpin:
                        angularSpeed = golfPro.TopSpinAngularVelocity;
                        break;
                }
                AddToFlightCurve(club, val, golfPro.ApexHeight, speed, angularSpeed, golfPro.AirTime, flightMode, 0);
            }

            // Wedges step by 0.25 up to speed 20 and by the full step after that; other clubs
            // always use the full step.
            if ((club.ClubType == Club.ClubTypes.Wedge) && (speed <= kMaxSpeedToApplySpeedMultiplier))
            {
                speed += deltaSpeed * kFlightDeltaSpeedMultiplier;
            }
            else
            {
                speed += deltaSpeed;
            }
        }

        return true;
    }

    /// <summary>
    /// For each recorded no-spin speed, replays the shot. As its horizontal distance passes each
    /// recorded distance in turn, it adds (height there, that speed) to that distance's
    /// DistanceCurve. It needs the distances in ascending order, which the max filter of the flight
    /// pass provides.
    /// </summary>
    private void CalculateNoSpinSpeedVsHeight(Club club)
    {
        _progressBar.Update("Calculating no spin speed vs height for " + club.ClubId + "...", string.Empty);

        GolfProjectile golfPro = new GolfProjectile();
        golfPro.SetupGameInfoForPrecalculation(club);
        Vector3 targetPos = kTargetDir * kFlightStartDistance;

        for (int i = 0; i < club.PrecalculatedCurve.NoSpinSpeedVsHeight.Count; i++)
        {
            if (_progressBar.Terminated)
            {
                break;
            }
            
            golfPro.InitGolf(kStartPoint, targetPos, club.PrecalculatedCurve.NoSpinSpeedVsHeight[i].Speed, Time.time, Vector3.zero, 0f, 0f);

            golfPro.UpdateLocationAndVelocity(kFlightDeltaTime);
            Vector3 oldPos = golfPro.Position;
            int index = 0;

            // Keeps stepping below ground down to kLowestGroundHeight so that distances beyond the
            // landing point still get a negative height; stops once every entry is matched.
            while ((golfPro.Position.y >= kLowestGroundHeight) && (index < club.PrecalculatedCurve.NoSpinSpeedVsHeight.Count) && (_progressBar.Terminated == false))
            {
                golfPro.UpdateLocationAndVelocity(kFlightDeltaTime);
                
                // Distances here are horizontal only, unlike the 3D landing distance the entries
                // were recorded with.
                Vector3 posXy = new Vector3(golfPro.Position.x, 0f, golfPro.Position.z);
                Vector3 oldPosXy = new Vector3(oldPos.x, 0f, oldPos.z);

                float newDistance = (posXy - kStartPoint).magnitude;
                float oldDistance = (oldPosXy - kStartPoint).magnitude;
                float targetVal = club.PrecalculatedCurve.NoSpinSpeedVsHeight[index].Distance;
                float deltaNew = newDistance - targetVal;
                float deltaOld = oldDistance - targetVal;
                // Matches when the previous sample is already at or past the target, or when the
                // two samples straddle it. The closer sample's height is used, e.g. target 30, old
                // 29.6 and new 30.5 pick the old height.
                if (deltaOld >= 0f || Mathf.Sign(deltaOld) != Mathf.Sign(deltaNew))
                {
                    float pos = (Mathf.Abs(deltaOld) <= Mathf.Abs(deltaNew)) ? oldPos.y : golfPro.Position.y;
                    // Keyed by height and valued by speed i, so each distance gets a
                    // height-to-speed curve.
                    AddCurveData(club.PrecalculatedCurve.NoSpinSpeedVsHeight[index].DistanceCurve, pos, club.PrecalculatedCurve.NoSpinSpeedVsHeight[i].Speed);
                    index++;
                }

                oldPos = golfPro.Position;
            }
        }
    }

    /// <summary>
    /// For each target distance, finds the speed and side spin angular speed that land a shot
    /// within threshold of a point straight ahead. It then records landing distance against speed
    /// and side spin angular velocity for ratio index. Targets start at minRange (or 5) and move 20
    /// further each time one is solved, until a shot lands at maxRange.
    /// </summary>
    private bool CalculatesSideSpinCoefficient(Club club, Club prevClub, Club nextClub, float deltaSpeed, int index)
    {
        _progressBar.Update("Calculating side spin for " + club.ClubId + "..." + index + "-", string.Empty);

        ResetFlightCurve(club, FlightMode.SideSpin, index);

        GolfProjectile golfPro = new GolfProjectile();
        golfPro.SetupGameInfoForPrecalculation(club);
        float minRange = (prevClub != null && club.ClubType != Club.ClubTypes.Wedge) ? (prevClub.Length * kMinRangeRatio) : 0f;
        float maxRange = club.Length * kMaxRangeRatio;

        // The reference ratio is negated before use.
        float sideSpinRatio = -Club.RefValues.SideSpinRatio[index];
        float sideSpinAngle = club.GetSideSpinAngle(sideSpinRatio);
        float dis = 0f;
        // E.g. a second argument of Length 80 starts the targets at 40, then 60, 80 and so on.
        float curveRange = (minRange > 0f) ? minRange : 5f;
        float speed = club.GetNoSpinSpeed(curveRange);
        // angularSpeed is not reset between targets, so each solved value seeds the next search.
        float angularSpeed = kFlightStartAngular * sideSpinAngle;
        Vector3 targetPos = kTargetDir * curveRange;
        
        bool forwardOk = false;
        bool sideOk = false;

        int count = 0;
        while ((dis < maxRange) && (_progressBar.Terminated == false))
        {
            golfPro.SetupSideSpinForPrecalculation(sideSpinAngle, angularSpeed);
            golfPro.InitGolf(kStartPoint, targetPos, speed, Time.time, Vector3.zero, sideSpinRatio, 0f);

            // When the projectile reports no active side spin, the target counts as solved and no
            // point is recorded.
            if (golfPro.IsSideSpinActive == true)
            {
                golfPro.UpdateLocationAndVelocity(kFlightDeltaTime);

                while ((golfPro.Position.y >= kLevelGroundHeight) && (_progressBar.Terminated == false))
                {
                    golfPro.UpdateLocationAndVelocity(kFlightDeltaTime);
                }

                dis = (golfPro.Position - kStartPoint).magnitude;
                
                float reachTargetThreshold = (club.LoftAngle < kSmallAngle) ? kReachTargetThresholdSmallAngle : kReachTargetThreshold;
                
                # region Forwarding Target
                float endForward = Mathf.Abs(golfPro.PositionZ - targetPos.z);
                
                // Speed moves 0.03 per shot toward the target depth and is still nudged after
                // forwardOk is set; only the side check can clear the flag.
                if (forwardOk == false && endForward <= reachTargetThreshold)
                {
                    forwardOk = true;
                }
                else if (golfPro.PositionZ > targetPos.z)
                {
                    speed -= kFlightSideSpinDeltaSpeed;
                }
                else if (golfPro.PositionZ < targetPos.z)
                {
                    speed += kFlightSideSpinDeltaSpeed;
                }
                # endregion

                # region Sideway Target
                if (forwardOk == true)
                {
                    float endSide = Mathf.Abs(golfPro.PositionX - targetPos.x);
                    float addAngle = kFlightDeltaAngular;
                    // Larger lateral misses take bigger angular steps: above 10 uses 5 × loft,
                    // above 5 uses 2.5 × loft, above 2 uses 10, otherwise 5; e.g. loft 30 and a
                    // miss of 7 give 75. The step is negative, so landing at greater x lowers
                    // angularSpeed and landing at smaller x raises it.
                    if (endSide > 10f)
                    {
                        addAngle *= club.LoftAngle;
                    }
                    else if (endSide > 5f)
                    {
                        addAngle *= club.LoftAngle / 2f;
                    }
                    else if (endSide > 2f)
                    {
                        addAngle *= 2f;
                    }
                    
                    if (endSide <= reachTargetThreshold)
                    {
                        sideOk = true;

                        // Correcting the side can push the depth off target; forwardOk is then
                        // cleared, while sideOk stays set until the point is recorded.
                        if (Mathf.Abs(golfPro.PositionZ - targetPos.z) > reachTargetThreshold)
                        {
                            forwardOk = false;
                        }
                    }
                    else if (golfPro.PositionX > targetPos.x)
                    {
                        angularSpeed += addAngle;
                    }
                    else if (golfPro.PositionX < targetPos.x)
                    {
                        angularSpeed -= addAngle;
                    }
                }
                # endregion
            }
            else
            {
                forwardOk = true;
                sideOk = true;
            }

            // On success the target moves forward by kFlightDeltaDistance and speed is guessed
            // again from the new range, while angularSpeed carries over.
            if (forwardOk == true && sideOk == true)
            {
                if (golfPro.IsSideSpinActive == true)
                {
                    AddToFlightCurve(club, dis, golfPro.ApexHeight, speed, 
                                     golfPro.SideSpinAngularVelocity, golfPro.AirTime, FlightMode.SideSpin, index);
                }
                
                curveRange += kFlightDeltaDistance;
                speed = club.GetNoSpinSpeed(curveRange);
                targetPos = kTargetDir * curveRange;
                forwardOk = false;
                sideOk = false;
                
                count++;
            }

            // The detail line shows the points recorded so far and the landing position against
            // the target in depth and side.
            _progressBar.UpdateDetail(string.Format("{0}, Z({1} to {2}), X({3} to {4})",
                                                    count,
                                                    golfPro.Position.z.ToString("F1"),
                                                    targetPos.z.ToString("F1"),
                                                    golfPro.Position.x.ToString("F1"),
                                                    targetPos.x.ToString("F1")));
        }

        return true;
    }

    /// <summary>
    /// Putter sweep: rolls a ball on a flat floor with the given friction at speeds from 0.01 in
    /// steps of deltaSpeed. It records every stop distance against speed in NoSpinSpeed until a
    /// roll reaches 2.2 × Length.
    /// </summary>
    private bool CalculateRollingCoefficient(Club club, float deltaSpeed, float friction)
    {
        _progressBar.Update("Calculating rolling for " + club.ClubId + "...", string.Empty);

        // reset
        ResetCurveData(club.PrecalculatedCurve.NoSpinSpeed);

        // main procedure
        RollingPath rollingPath = new RollingPath();
        float dis = 0f;
        float speed = kRollingStartSpeed;
        while ((dis < club.Length * kMaxRangeRatio) && (_progressBar.Terminated == false))
        {
            rollingPath.Init(kStartPoint, speed * kTargetDir, Time.time);
            rollingPath.SetupFloorInfoForPrecalculation(Vector3.up, friction, 0f, 0f, 1f);

            rollingPath.UpdateLocationAndVelocity(kRollingDeltaTime);
            // Each roll ends only when the rolling path's velocity is exactly zero.
            while ((rollingPath.Velocity != Vector3.zero) && (_progressBar.Terminated == false))
            {
                rollingPath.UpdateLocationAndVelocity(kRollingDeltaTime);
            }

            dis = (rollingPath.Position - kStartPoint).magnitude;

            AddCurveData(club.PrecalculatedCurve.NoSpinSpeed, dis, speed);
            
            speed += deltaSpeed;
        }

        return true;
    }

    /// <summary>
    /// For SideSpin the index must already exist in both side spin lists, which
    /// GenerateCoefficientCurve ensures by adding the pair first.
    /// </summary>
    private void ResetFlightCurve(Club club, FlightMode mode, int index)
    {
        switch(mode)
        {
            case FlightMode.NoSpin:
                ResetCurveData(club.PrecalculatedCurve.NoSpinSpeed);
                ResetCurveData(club.PrecalculatedCurve.NoSpinApexHeight);
                ResetCurveData(club.PrecalculatedCurve.NoSpinAirTime);
                // Speed-vs-height entries are dropped and rebuilt by the next NoSpin sweep.
                club.PrecalculatedCurve.NoSpinSpeedVsHeight.Clear();
                break;

            case FlightMode.BackSpin:
                ResetCurveData(club.PrecalculatedCurve.BackSpinSpeed);
                ResetCurveData(club.PrecalculatedCurve.BackSpinAngularSpeed);
                break;

            case FlightMode.TopSpin:
                ResetCurveData(club.PrecalculatedCurve.TopSpinSpeed);
                ResetCurveData(club.PrecalculatedCurve.TopSpinAngularSpeed);
                break;

            case FlightMode.SideSpin:
                ResetCurveData(club.PrecalculatedCurve.SideSpinSpeed[index]);
                ResetCurveData(club.PrecalculatedCurve.SideSpinAngularSpeed[index]);
                break;
        }
    }

    /// <summary>
    /// Writes one sample to each curve of the mode; NoSpin ignores angularSpeed and stores apex
    /// height and air time instead.
    /// </summary>
    private void AddToFlightCurve(Club club, float distance, float apexHeight, float speed, float angularSpeed, float airTime, FlightMode mode, int index)
    {
        switch(mode)
        {
            case FlightMode.NoSpin:
                AddCurveData(club.PrecalculatedCurve.NoSpinSpeed, distance, speed);
                AddCurveData(club.PrecalculatedCurve.NoSpinApexHeight, distance, apexHeight);
                AddCurveData(club.PrecalculatedCurve.NoSpinAirTime, distance, airTime);
                break;

            case FlightMode.BackSpin:
                AddCurveData(club.PrecalculatedCurve.BackSpinSpeed, distance, speed);
                AddCurveData(club.PrecalculatedCurve.BackSpinAngularSpeed, distance, angularSpeed);
                break;

            case FlightMode.TopSpin:
                AddCurveData(club.PrecalculatedCurve.TopSpinSpeed, distance, speed);
                AddCurveData(club.PrecalculatedCurve.TopSpinAngularSpeed, distance, angularSpeed);
                break;

            case FlightMode.SideSpin:
                AddCurveData(club.PrecalculatedCurve.SideSpinSpeed[index], distance, speed);
                AddCurveData(club.PrecalculatedCurve.SideSpinAngularSpeed[index], distance, angularSpeed);
                break;
        }
    }

    // Reset distance, speed
    private void ResetCurveData(Club.CurveData curveData)
    {
        // The lists restart with a (0, 0) seed, but the AnimationCurve is emptied without one, so
        // it starts from the first real sample.
        curveData.Keys.Clear();
        curveData.Values.Clear();
        curveData.Keys.Add(0f);
        curveData.Values.Add(0f);

        if (curveData.Curve == null)
        {
            curveData.Curve = new AnimationCurve();
        }
        else
        {
            // Removes the first key length times, which empties the curve while keeping the same
            // instance.
            for (int i = curveData.Curve.length, j = 0; j < i; j++)
            {
                curveData.Curve.RemoveKey(0);
            }
        }
    }

    // Add distance, speed
    private void AddCurveData(Club.CurveData curveData, float key, float value)
    {
        // The raw lists keep full values, while the curve stores both divided by 100, e.g.
        // distance 150 and speed 40 become key (1.5, 0.4). AnimationCurve.AddKey skips a time that
        // already has a key, so equal distances appear twice in the lists but once in the curve.
        curveData.Keys.Add(key);
        curveData.Values.Add(value);
        curveData.Curve.AddKey(key / 100f, value / 100f);
    }
}
