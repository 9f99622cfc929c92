/*
 * Picks and holds the wind for the current shot as a unit direction plus a scalar force.
 * RandomizeWind takes a speed band and orientation sector from the current daily, from the level
 * info, or forces Light before HasCompletedFtue is true. It then draws a force from that band and
 * an angle measured from the ball-to-hole line. Every setter and reset marks the HUD dirty and
 * copies force and direction into the current level info. The range tables are filled once in the
 * constructor and only read by key afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///     A class to manage wind forces.
/// </summary>
public class Wind
{
    /// <summary>
    /// Plain min/max pair used both for force bands in yards per second and for angle sectors in
    /// degrees.
    /// </summary>
    private class Range
    {
        public float Min;
        public float Max;

        public Range(float min, float max)
        {
            this.Min = min;
            this.Max = max;
        }
    }

    /// <summary>
    /// Key into the force table; NoWind has no entry there, so it must never reach
    /// GenerateWindForce.
    /// </summary>
    public LevelInfo.WindSpeed WindSpeed
    {
        get;
        set;
    }

    public LevelInfo.WindOrientation WindOrientation
    {
        get;
        set;
    }

    /// <summary>
    ///     The direction wind is coming from.
    /// </summary>
    public Vector3 WindDirectionalForce
    {
        // Scales the unit direction by the force, e.g. direction (0,0,1) with force 5 gives
        // (0,0,5); after ResetWind both parts are zero.
        get
        {
            return this._windDirection * this._windForce;
        }
    }

    /// <summary>
    ///     The direction wind is coming from.
    /// </summary>
    public Vector3 WindDirection
    {
        get
        {
            return this._windDirection;
        }
    }

    /// <summary>
    ///     The wind indicator's direction when the wind is zero.
    /// </summary>
    public Vector3 WindIndicatorDirectionWhenNoWind
    {
        get
        {
            // Only RandomizeWindIndicatorDirectionWhenNoWind sets this, so it stays zero until
            // that is called.
            return this._windIndicatorDirectionWhenNoWind;
        }
    }

    /// <summary>
    /// Yards per second when randomized; SetWind stores the raw magnitude it is given.
    /// </summary>
    private float _windForce;

    /// <summary>
    ///     The force of the wind.
    /// </summary>
    public float WindForce
    {
        get
        {
            return this._windForce;
        }
    }

    /// <summary>
    ///     The pretty string of the wind force.
    /// </summary>
    public string WindForceStr
    {
        get
        {
            return UnitConvertor.ToWindForceString(this._windForce);
        }
    }

    /// <summary>
    ///     The minimum wind force.
    /// </summary>
    public float MinWindForce
    {
        get
        {
            // Bottom of the Light band, 1 mph converted to yards per second.
            return this._windForceRange[LevelInfo.WindSpeed.Light].Min;
        }
    }

    /// <summary>
    ///     The maximum wind force.
    /// </summary>
    public float MaxWindForce
    {
        get
        {
            // Top of the Strong band, 20 mph converted to yards per second.
            return this._windForceRange[LevelInfo.WindSpeed.Strong].Max;
        }
    }

    private Dictionary<LevelInfo.WindSpeed, Range> _windForceRange = new Dictionary<LevelInfo.WindSpeed, Range>();

    /// <summary>
    /// Angle sectors relative to the ball-to-hole direction: Tail sectors centre on 0, Head sectors
    /// on 180, and each half splits into three 60-degree parts.
    /// </summary>
    private Dictionary<LevelInfo.WindOrientation, Range> _windDirectionRange = new Dictionary<LevelInfo.WindOrientation, Range>();

    /// <summary>
    /// Unit vector, or zero when there is no wind; every setter normalizes before storing.
    /// </summary>
    private Vector3 _windDirection = Vector3.zero;

    private Vector3 _windIndicatorDirectionWhenNoWind = Vector3.zero;

    public Wind()
    {
        // Bands are converted from mph once here; MinWindForce and MaxWindForce read the Light and
        // Strong extremes.
        this._windForceRange.Add(LevelInfo.WindSpeed.Light, new Range(UnitConvertor.MPHToYardsPerSecond(1f), UnitConvertor.MPHToYardsPerSecond(7f)));
        this._windForceRange.Add(LevelInfo.WindSpeed.Medium, new Range(UnitConvertor.MPHToYardsPerSecond(8f), UnitConvertor.MPHToYardsPerSecond(13f)));
        this._windForceRange.Add(LevelInfo.WindSpeed.Strong, new Range(UnitConvertor.MPHToYardsPerSecond(14f), UnitConvertor.MPHToYardsPerSecond(20f)));

        this._windDirectionRange.Add(LevelInfo.WindOrientation.Any, new Range(0f, 360f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.Head, new Range(90f, 270f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.Tail, new Range(-90f, 90f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.HeadRight, new Range(90f, 150f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.HeadCenter, new Range(150f, 210f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.HeadLeft, new Range(210f, 270f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.TailLeft, new Range(-90f, -30f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.TailCenter, new Range(-30f, 30f));
        this._windDirectionRange.Add(LevelInfo.WindOrientation.TailRight, new Range(30f, 90f));
    }

    /// <summary>
    ///     Randomize the wind with the current config.
    /// </summary>
    public void RandomizeWind()
    {
        // These defaults stand whenever no level info is loaded, giving no wind.
        this.WindSpeed = LevelInfo.WindSpeed.NoWind;
        this.WindOrientation = LevelInfo.WindOrientation.Any;

        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
        {
            // Daily mode takes both values from the current daily and ignores the level's
            // settings.
            if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
            {
                this.WindSpeed = UnityService<DailyManager>.Instance.CurrentDaily.GetWindSpeed();
                this.WindOrientation = UnityService<DailyManager>.Instance.CurrentDaily.GetWindOrientation();
            }
            else if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue == true)
            {
                // Once the FTUE is completed, the level's configured speed and orientation apply.
                this.WindSpeed = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelWindSpeed;
                this.WindOrientation = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelWindOrientation;
            }
            else
            {
                // Before FTUE completion speed is forced to Light, while the level's orientation
                // is still used.
                this.WindSpeed = LevelInfo.WindSpeed.Light;
                this.WindOrientation = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelWindOrientation;
            }
        }

        // NoWind must go to ResetWind, because the force table has no NoWind key.
        if (this.WindSpeed == LevelInfo.WindSpeed.NoWind)
        {
            this.ResetWind();
        }
        else
        {
            this.GenerateWindDirection();
            this.GenerateWindForce();
        }

        // In the NoWind branch, ResetWind has already done these three updates, so they run twice.
        this.UpdateWindIndicatorUI();

        this.UpdateWindForceToTransientData();
        this.UpdateWindDirectionToTransientData();
    }

    /// <summary>
    ///     Generate a random wind direction with the current config.
    /// </summary>
    public void GenerateWindDirection()
    {
        // Flattened direction from ball to hole, with y zeroed; requires both the Hole and Ball
        // instances to exist.
        Vector3 pinDirection = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).normalized;
        pinDirection.y = 0f;

        // Float Random.Range can return either end, e.g. HeadCenter yields an angle from 150 to
        // 210 degrees.
        float rotateAngle = UnityEngine.Random.Range(this._windDirectionRange[this.WindOrientation].Min, this._windDirectionRange[this.WindOrientation].Max);
        
        // The angle is applied about Vector3.up, so sectors are measured from the pin line, not
        // from world axes.
        this._windDirection = VectorExtension.RotateAroundAxis(pinDirection, Vector3.up, rotateAngle);
    }

    /// <summary>
    ///     Generate a random wind force with the current config.
    /// </summary>
    public void GenerateWindForce()
    {
        // Throws KeyNotFoundException for a speed with no band; e.g. Medium draws between
        // converted 8 and 13 mph.
        this._windForce = UnityEngine.Random.Range(this._windForceRange[this.WindSpeed].Min, this._windForceRange[this.WindSpeed].Max);
    }

    /// <summary>
    ///     Randomize the direction of the wind indicator when the wind is zero.
    /// </summary>
    public void RandomizeWindIndicatorDirectionWhenNoWind()
    {
        // Components are drawn independently in [-1, 1], so the vector is unnormalized and may
        // point up or down; force and level info are untouched.
        this._windIndicatorDirectionWhenNoWind = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
    }

    /// <summary>
    ///     Set the wind to a specific value.
    /// </summary>
    public void SetWind(Vector3 wind)
    {
        // Splits any vector into direction and length, e.g. (3,0,4) stores direction (0.6,0,0.8)
        // and force 5; a zero vector yields zero for both.
        this._windDirection = wind.normalized;
        this._windForce = wind.magnitude;
        this.UpdateWindIndicatorUI();

        this.UpdateWindForceToTransientData();
        this.UpdateWindDirectionToTransientData();
    }

    /// <summary>
    ///     Set the wind's force to a specific value.
    /// </summary>
    public void SetWindForce(float force)
    {
        // Direction is kept, and only the force is copied to level info.
        this._windForce = force;
        this.UpdateWindIndicatorUI();

        this.UpdateWindForceToTransientData();
    }

    /// <summary>
    ///     Set the wind's direction to a specific value.
    /// </summary>
    public void SetWindDirection(Vector3 direction)
    {
        // Normalizing drops the input's length, so the current force is kept.
        this._windDirection = direction.normalized;
        this.UpdateWindIndicatorUI();

        this.UpdateWindDirectionToTransientData();
    }

    /// <summary>
    ///     Reset the wind's force and direction.
    /// </summary>
    public void ResetWind()
    {
        this._windDirection = Vector3.zero;
        this._windForce = 0f;
        this.UpdateWindIndicatorUI();

        this.UpdateWindForceToTransientData();
        this.UpdateWindDirectionToTransientData();
    }

    /// <summary>
    ///     Update the wind speed.
    /// </summary>
    public void UpdateWindIndicatorUI()
    {
        // Null-checked because wind can change with no HUD present; the HUD is only flagged dirty
        // and reads the new values itself.
        if (ManagerSingleton<HUDController>.Instance != null)
        {
            ManagerSingleton<HUDController>.Instance.SetWindSpeedDirty();
        }
    }

    private void UpdateWindForceToTransientData()
    {
        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
        {
            // Skipped when no level is loaded, so the wind then lives only in this object.
            UnityService<TransientDataManager>.Instance.CurrentLevelInfo.WindForce = _windForce;
        }
    }

    private void UpdateWindDirectionToTransientData()
    {
        if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
        {
            UnityService<TransientDataManager>.Instance.CurrentLevelInfo.WindDirection = _windDirection;
        }
    }
}
