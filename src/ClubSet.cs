/*
 * Holds the club array, tracks which club is selected and turns each club's base stats into
 * effective range, spin and control values. Awake caches the equipped club and ball levels and the
 * customize bonuses, then selects the Driver, so every Get* method reads values fixed at that
 * moment. Each ChangeClub overload ends in the index overload, which stores the club and raises
 * the static OnChangeClub event. AutoSelectClub combines the distance to the hole with the ground
 * under the ball to pick a club. Inspector context-menu methods hand the clubs and the green
 * friction of the terrain prefab to ClubSetCoefficientGen.
 */
using System;
using UnityEngine;

public class ClubSet : MonoBehaviour
{
    #region Instance
    public Club[] Clubs;
    public TerrainManager TerrainManagerPrefab;

    public AnimationCurve WindRatioVsHeight;

    public AnimationCurve UpTimeScaleVsHeightRatio;
    public AnimationCurve DownTimeScaleVsHeightRatio;

    private Club _currentClub;
    private ClubLevel _equippedClub;
    private BallLevel _equippedBall;
    private float _bonusRange;
    private float _bonusSpin;
    private float _bonusControl;
    /// <summary>
    /// Stays -1 until Awake selects the Driver.
    /// </summary>
    private int _currentClubIndex = -1;
    #endregion

    public delegate void OnChangeClubHandler(Club.ClubTypes clubType);
    /// <summary>
    /// Static, so subscribers are not tied to one ClubSet object; OnDestroy clears it.
    /// </summary>
    public static event OnChangeClubHandler OnChangeClub;
    /// <summary>
    /// Assigned in Awake, so if two ClubSets wake up, Instance points at the later one.
    /// </summary>
    private static ClubSet _instance = null;

    #region Unity
    private void Awake()
    {
        _instance = this;
        // These cached fields are assigned only here, so a later change of equipment or bonuses is
        // not seen by this instance.
        _equippedClub = ConfigPattern<ClubConfig,UnityClubConfig>.Instance.GetEquippedClubLevel();
        _equippedBall = ConfigPattern<BallConfig,UnityBallConfig>.Instance.GetEquippedBallLevel();
        _bonusRange = UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Range);
        _bonusSpin = UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Spin);
        _bonusControl = UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.Control);
        // Runs after the caching so any OnChangeClub listener that reads the Current* properties
        // gets the equipment-adjusted values.
        ChangeClub(Club.ClubIds.Driver);
    }

    private void OnDestroy()
    {
        // Dropping every subscriber here means a later ClubSet starts with no listeners left over
        // from this one.
        OnChangeClub = null;
        _instance = null;
    }
    #endregion

    #region Properties
    public Club CurrentClub
    {
        get { return _currentClub; }
        // Goes through ChangeClub so setting the property also raises OnChangeClub.
        set { ChangeClub(value); }
    }

    public int CurrentClubIndex
    {
        get { return _currentClubIndex; }
        set { ChangeClub(value); }
    }

    public float CurrentClubLength
    {
        get { return GetActualLength(_currentClub); }
    }

    public float CurrentClubSpinRatio
    {
        get { return GetActualSpinRatio(_currentClub); }
    }

    public float CurrentClubSideSpinRatio
    {
        get { return GetActualSideSpinRatio(_currentClub); }
    }

    public float CurrentClubSnapControlRatio
    {
        get { return GetActualSnapControl(_currentClub); }
    }

    public float CurrentClubPuttCurveLength
    {
        // Scaled only by the power shot ratio; equipment levels and item bonuses do not apply to
        // the putt curve.
        get { return _currentClub.PuttCurveLength * PowerShotRatio; }
    }

    private float PowerShotRatio
    {
        get { return ManagerSingleton<PowerUpManager>.Instance.GetPowerShotRatio(); }
    }

    public static ClubSet Instance
    {
        get { return  _instance; }
    }
    #endregion


    #region API
    public float GetLongestClubRange()
    {
        // Starting at float.MinValue means an empty Clubs array returns float.MinValue.
        var a = float.MinValue;
        foreach (var c in Clubs)
        {
            var length = GetActualLength(c);
            if (length > a)
            {
                a = length;
            }
        }
        return (a);
    }

    public float GetLongestWedgeRange()
    {
        // Returns float.MinValue when no club has the Wedge type.
        var a = float.MinValue;
        foreach (var c in Clubs)
        {
            if (c.ClubType == Club.ClubTypes.Wedge)
            {
                var length = GetActualLength(c);
                if (length > a)
                {
                    a = length;
                }
                     
            }
        }
        return (a);
    }

    public float GetClubRange(Club.ClubIds id)
    {
        var index = GetClubIndex(id);
        // An id with no matching club gives a range of 0.
        return index >= 0 ? GetActualLength(Clubs[index]) : (0);
    }

    /// <summary>
    /// Same search as GetLongestClubRange but through GetBaseLength, which leaves out the power
    /// shot ratio unless the range cheat is on.
    /// </summary>
    public float GetBaseLongestClubRange()
    {
        var a = float.MinValue;
        foreach (var c in Clubs)
        {
            var length = GetBaseLength(c);
            if (length > a)
            {
                a = length;
            }
        }
        return (a);
    }

    public float GetBaseLongestWedgeRange()
    {
        var a = float.MinValue;
        foreach (var c in Clubs)
        {
            if (c.ClubType == Club.ClubTypes.Wedge)
            {
                var length = GetBaseLength(c);
                if (length > a)
                {
                    a = length;
                }

            }
        }
        return (a);
    }

    /// <summary>
    /// Returns the first match in array order, or -1 when no club has this type.
    /// </summary>
    public int GetClubIndex(Club.ClubTypes type)
    {
        for (int i = 0; i < Clubs.Length; i++)
        {
            if (Clubs[i].ClubType == type)
            {
                return i;
            }
        }

        return -1;
    }

    public int GetClubIndex(Club.ClubIds id)
    {
        for (int i = 0; i < Clubs.Length; i++)
        {
            if (Clubs[i].ClubId == id)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Picks the non-putter club with the shortest range that still reaches the target. For ranges
    /// 200, 150 and 100 and a target of 120, the differences are 80, 30 and -20, so index 1 wins.
    /// If no club reaches, index 0 is returned.
    /// </summary>
    public int GetClosestClubIndex(float range)
    {
        // Abs lets a negative distance be handled like its positive value.
        range = Mathf.Abs(range);

        int mindex = 0;
        var min = float.MaxValue;
        for (int i = 0; i < Clubs.Length; i++)
        {
            var distance = GetActualLength(Clubs[i]) - range;
            if ( distance >= 0 && distance < min 
                && Clubs[i].ClubType != Club.ClubTypes.Putter)
            {
                mindex = i;
                min = distance;
            }
        }

        return mindex;
    }

    public void ChangeClub(Club club)
    {
        int i = 0;
        // The club must be an element of Clubs, matched by reference. Otherwise the loop ends with
        // i equal to Clubs.Length.
        for (; i < Clubs.Length; i++)
        {
            if (Clubs[i] == club)
            {
                break;
            }
        }

        ChangeClub(i);
    }

    public void ChangeClub(int index)
    {
        // The index must lie inside Clubs. The id and type overloads pass GetClubIndex's result
        // straight through, including -1.
        _currentClub = Clubs[index];
        _currentClubIndex = index;
        // The null check covers the case where nothing has subscribed.
        if (OnChangeClub != null)
        {
            OnChangeClub(_currentClub.ClubType);
        }
    }

    public void ChangeClub(Club.ClubIds id)
    {
        var index = GetClubIndex(id);
        ChangeClub(index);
    }

    public void ChangeClub(Club.ClubTypes clubType)
    {
        var index = GetClubIndex(clubType);
        ChangeClub(index);
    }
    

    public void AutoSelectClub()
    {
        var distance = ManagerSingleton<SimulationStats>.Instance.DistanceToHole;
        // The recommendation is computed first but is used only when none of the ground checks
        // below takes over.
        int recommendedClubIndex = GetClosestClubIndex(distance);

        // Bunker is tested before fringe. Either one overrides the distance-based choice.
        if (TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Bunker))
        {
            ChangeClub(Club.ClubIds.SW);
        }
        else if (TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Fringe))
        {
            ChangeClub(Club.ClubIds.PW);
        }
        else if (Clubs[recommendedClubIndex].ClubId == Club.ClubIds.Driver 
            && !TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Tee))
        {
            // Off the tee a Driver recommendation is replaced by the first Iron-typed club in
            // array order.
            ChangeClub(Club.ClubTypes.Iron);
        }
        else
        {
            ChangeClub(recommendedClubIndex);
        }
    }

    public float GetActualLength(Club club)
    {
        // The cheat ignores equipment levels and the range bonus but keeps the power shot ratio.
        if (Cheats.OverwriteClubRange)
        {
            return club.Length * Cheats.ClubRangeMultiplier * PowerShotRatio;
        }
        else
        {
            // The bonus is added after every multiplication, so it is not scaled. For example,
            // Length 200, combined level 1.1, power shot 1.0 and bonus 5 give 225.
            return club.Length * PlayerStats.GetCombineLevel(_equippedClub.RangeMultiplier,_equippedBall.RangeMultiplier)
                * PowerShotRatio + _bonusRange;
        }
    }

    /// <summary>
    /// Differs from GetActualLength only in leaving out PowerShotRatio in the normal branch.
    /// </summary>
    public float GetBaseLength(Club club)
    {
        if (Cheats.OverwriteClubRange)
        {
            return club.Length * Cheats.ClubRangeMultiplier * PowerShotRatio;
        }
        else
        {
            return club.Length * PlayerStats.GetCombineLevel(_equippedClub.RangeMultiplier, _equippedBall.RangeMultiplier)
                +_bonusRange;
        }
    }

    public float GetActualSpinRatio(Club club)
    {
        if (Cheats.EnableFullSpinRatio)
        {
            return (1f * club.SpinRatio);
        }
        else
        {
            // Only the upper end is clamped. For example, SpinRatio 0.8, combined level 1.2 and
            // bonus 0.1 give 1.06, which becomes 1.
            return Math.Min((club.SpinRatio
                             * PlayerStats.GetCombineLevel(_equippedClub.Spin,_equippedBall.Spin) ) +_bonusSpin, 1f);
        }
    }

    public float GetActualSideSpinRatio(Club club)
    {
        if (Cheats.EnableFullSpinRatio)
        {
            return (1f * club.SideSpinRatio);
        }
        else
        {
            // Side spin uses the same _bonusSpin as backspin.
            return Math.Min((club.SideSpinRatio
                             * PlayerStats.GetCombineLevel(_equippedClub.Sidespin, _equippedBall.Sidespin))+_bonusSpin, 1f);
        }
    }

    public float GetActualSnapControl(Club club)
    {
        // Best is tested first, so it wins if both cheats are on. The worst cheat gives 20% of the
        // club's base ratio.
        if (Cheats.EnableBestSnapControl)
        {
            return (1f * club.SnapControlRatio);
        }

        if (Cheats.EnableWorstSnapControl)
        {
            return (0.2f * club.SnapControlRatio);
        }

        return Math.Min((club.SnapControlRatio
                         * PlayerStats.GetCombineLevel(_equippedClub.SnapControl,_equippedBall.SnapControl))+_bonusControl, 1f);
    }

    public Club GetClub(Club.ClubIds id)
    {
        var index = GetClubIndex(id);
        return GetClub(index);
    }

    public Club GetClub(int clubIndex)
    {
        // Out-of-range indexes, including -1 from a failed id lookup, return null instead of
        // throwing.
        if (clubIndex >= 0 && clubIndex < Clubs.Length)
        {
            return Clubs[clubIndex];
        }

        return null;
    }
    #endregion

    #region Generate Ball Distance Curve for UpTime
    /// <summary>
    /// ContextMenu adds this method to the component's inspector menu. It uses the green friction
    /// stored on TerrainManagerPrefab.
    /// </summary>
    [ContextMenu("Generate all coefficient curves")]
    void GenerateAllCoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateAllCoefficientCurves(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction);
    }

    /// <summary>
    /// Each per-club entry passes a single club id to the generator, together with the whole Clubs
    /// array.
    /// </summary>
    [ContextMenu("Generate 00.Driver")]
    void GenerateDriverCoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Driver);
    }

    [ContextMenu("Generate 01.Wood3")]
    void GenerateWood3CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Wood3);
    }

    [ContextMenu("Generate 02.Wood5")]
    void GenerateWood5CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Wood5);
    }

    [ContextMenu("Generate 04.Iron3")]
    void GenerateIron3CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Iron3);
    }

    [ContextMenu("Generate 05.Iron4")]
    void GenerateIron4CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Iron4);
    }

    [ContextMenu("Generate 06.Iron5")]
    void GenerateIron5CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Iron5);
    }

    [ContextMenu("Generate 07.Iron6")]
    void GenerateIron6CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Iron6);
    }

    [ContextMenu("Generate 08.Iron7")]
    void GenerateIron7CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Iron7);
    }

    [ContextMenu("Generate 09.Iron8")]
    void GenerateIron8CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Iron8);
    }

    [ContextMenu("Generate 10.Iron9")]
    void GenerateIron9CoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Iron9);
    }

    [ContextMenu("Generate 11.PW")]
    void GeneratePWCoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.PW);
    }

    [ContextMenu("Generate 12.SW")]
    void GenerateSWCoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.SW);
    }

    [ContextMenu("Generate 13.Putter")]
    void GeneratePutterCoefficientCurves()
    {
        var cg = new ClubSetCoefficientGen();
        cg.GenerateOneCoefficientCurve(Clubs, TerrainManagerPrefab.GreenProperty.Setting.Friction, Club.ClubIds.Putter);
    }
    #endregion
}
