/*
 * Versus round setup menu in which each Left/Right handler steps one private setting, wraps it at
 * either end and refreshes only that setting's label. Awake reads the course count, prepares the
 * course picture buffer and refreshes every label through UpdateDisplay. Course changes are gated
 * by the picture's CanSwitchTexture, and they also toggle the locked icon, the locked label and
 * the invite button according to the player's unlocked courses.
 */
using UnityEngine;

public class VersusRoundParametersMenu : BaseMenu
{
    #region PUBLIC VARIABLES
    public UILabel TurnTimeLimitLabel;
    public UILabel CourseLabel;
    public UILabel RoundLengthLabel;
    public UILabel CupSizeLabel;
    public UILabel PinPlacementLabel;
    public UILabel TeeDistanceLabel;
    public UILabel WindLabel;
    public UILabel CourseLockedLabel;
    public UILabel PowerUpLimitLabel;
    public UISprite CourseLockedIcon;
    public GameObject InviteButtonGO;
    public CourseTextureBufferSwitcher CoursePicture;
    #endregion
    #region OBJECT STATE
    /// <summary>
    /// _turnTimeLimit and _teeDistance have no initializer, so they start at their enum's zero
    /// value.
    /// </summary>
    private TurnBasedMatchManager.TurnTimeLimit _turnTimeLimit;
    /// <summary>
    /// Kept within 0 to _courseCount - 1 by the wrapping in the course handlers.
    /// </summary>
    private int _courseIndex = 0;
    private int _courseCount = 0;
    private TurnBasedMatchManager.RoundLength _roundLength = TurnBasedMatchManager.RoundLength.Random3;
    private LevelInfo.Size _cupSize = LevelInfo.Size.Medium;
    private LevelInfo.HoleDifficulty _pinPlacement = LevelInfo.HoleDifficulty.Medium;
    private LevelInfo.WindSpeed _windSpeed = LevelInfo.WindSpeed.Medium;
    private LevelInfo.StartPosition _teeDistance;
    private TurnBasedMatchManager.PowerUpLimit _limitOnPowerups = TurnBasedMatchManager.PowerUpLimit.one;
    #endregion
    #region PRIVATE METHODS
    public void Awake()
    {
        _courseCount = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseCount();
        // The texture buffer is set up before UpdateDisplay, whose UpdateCourse loads the picture
        // for course 0.
        CoursePicture.SetupCourseTextureBuffer("GUI/Texture/ScreenCourseBig_");
        UpdateDisplay();
    }

    public void OnDestroy()
    {
        CourseLockedIcon = null;
        CoursePicture = null;
        InviteButtonGO = null;
    }

    private void OnChallengeSelected()
    {
    }

    public void OnCourseRightSelected()
    {
        // Preventing loading textures to overload the system
        if (!CoursePicture.CanSwitchTexture())
        {
            // The press is simply dropped here, and the index and labels stay as they are.
            return;
        }
        // Example with 4 courses: index 3 becomes 4, which exceeds 3, so it wraps to 0.
        ++_courseIndex;
        if (_courseIndex > _courseCount - 1)
        {
            _courseIndex = 0;
        }
        UpdateCourse();
    }

    public void OnCourseLeftSelected()
    {
        // Preventing loading textures to overload the system
        if (!CoursePicture.CanSwitchTexture())
        {
            return;
        }
        // Example with 4 courses: index 0 becomes -1 and wraps to 3.
        --_courseIndex;
        if (_courseIndex < 0)
        {
            _courseIndex = _courseCount - 1;
        }
        UpdateCourse();
    }

    private void OnRoundLengthRightSelected()
    {
        // Past the last value, at Count, the length wraps to Holes18; below zero, the left handler
        // wraps it to Random3.
        ++_roundLength;
        if (_roundLength == TurnBasedMatchManager.RoundLength.Count)
        {
            // Roll over
            _roundLength = TurnBasedMatchManager.RoundLength.Holes18;
        }

        UpdateRoundLength();
    }

    private void OnRoundLengthLeftSelected()
    {
        --_roundLength;
        if (_roundLength < 0)
        {
            // Roll over
            _roundLength = TurnBasedMatchManager.RoundLength.Random3;
        }

        UpdateRoundLength();
    }

    private void OnTurnTimeLimitRightSelected()
    {
        // Wraps at Count to None; the left handler wraps below zero to Hours72.
        ++_turnTimeLimit;
        if (_turnTimeLimit == TurnBasedMatchManager.TurnTimeLimit.Count)
        {
            // Roll over
            _turnTimeLimit = TurnBasedMatchManager.TurnTimeLimit.None;
        }

        UpdateTurnTimeLimit();
    }

    private void OnTurnTimeLimitLeftSelected()
    {
        --_turnTimeLimit;
        if (_turnTimeLimit < 0)
        {
            // Roll over
            _turnTimeLimit = TurnBasedMatchManager.TurnTimeLimit.Hours72;
        }
        UpdateTurnTimeLimit();
    }

    private void OnCupSizeRightSelected()
    {
        ++_cupSize;
        if (_cupSize == LevelInfo.Size.Count)
        {
            _cupSize = LevelInfo.Size.Small;
        }
        UpdateCupSize();
    }

    private void OnCupSizeLeftSelected()
    {
        // Below zero, the cup size wraps to Large; the right handler wraps at Count to Small.
        --_cupSize;
        if (_cupSize < 0)
        {
            _cupSize = LevelInfo.Size.Large;
        }
        UpdateCupSize();
    }

    private void OnPinPlacementRightSelected()
    {
        // Wraps at Count to Easy; the left handler wraps below zero to Hard.
        ++_pinPlacement;
        if (_pinPlacement == LevelInfo.HoleDifficulty.Count)
        {
            _pinPlacement = LevelInfo.HoleDifficulty.Easy;
        }
        UpdatePinPlacement();
    }

    private void OnPinPlacementLeftSelected()
    {
        --_pinPlacement;
        if (_pinPlacement < 0)
        {
            _pinPlacement = LevelInfo.HoleDifficulty.Hard;
        }
        UpdatePinPlacement();
    }

    private void OnWindRightSelected()
    {
        ++_windSpeed;
        if (_windSpeed == LevelInfo.WindSpeed.Count)
        {
            // Past the last value, at Count, the wind wraps back to NoWind.
            _windSpeed = LevelInfo.WindSpeed.NoWind;
        }
        UpdateWind();
    }

    private void OnWindLeftSelected()
    {
        // NoWind is treated specially - an interim assignment needs to be made
        if (_windSpeed == LevelInfo.WindSpeed.NoWind)
        {
            // From NoWind the value jumps straight to Strong without decrementing; any other value
            // steps down by one.
            _windSpeed = LevelInfo.WindSpeed.Strong;
        }
        else
        {
            --_windSpeed;
        }
        UpdateWind();
    }

    private void OnTeeDistanceRightSelected()
    {
        // Wraps at Count to ShortTee; the left handler wraps below zero to LongTee.
        ++_teeDistance;
        if (_teeDistance == LevelInfo.StartPosition.Count)
        {
            _teeDistance = LevelInfo.StartPosition.ShortTee;
        }
        UpdateTeeDistance();
    }

    private void OnTeeDistanceLeftSelected()
    {
        --_teeDistance;
        if (_teeDistance < 0)
        {
            _teeDistance = LevelInfo.StartPosition.LongTee;
        }
        UpdateTeeDistance();
    }

    private void OnPowerUpLimitLeftSelected()
    {
        --_limitOnPowerups;
        // Unlike the other left handlers, this tests <= 0, so reaching the enum's zero value also
        // wraps, to noLimit; the right handler wraps at Count to one.
        if (_limitOnPowerups <= 0)
        {
            _limitOnPowerups = TurnBasedMatchManager.PowerUpLimit.noLimit;
        }
        UpdatePowerUpLimit();
    }

    private void OnPowerUpLimitRightSelected()
    {
        ++_limitOnPowerups;
        if (_limitOnPowerups == TurnBasedMatchManager.PowerUpLimit.Count)
        {
            _limitOnPowerups = TurnBasedMatchManager.PowerUpLimit.one;
        }
        UpdatePowerUpLimit();
    }

    private void OnBackSelected()
    {
        // The back transition is only requested while InputSelected is set; otherwise the press
        // does nothing.
        if (InputSelected != null)
        {
            RequestBackTransition(GameFlowContextGroup.ContextID.VersusMain, true);
        }
    }

    public void OnCurrencySelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop, true);
    }

    #region Update Display
    /// <summary>
    /// Refreshes every setting label, the course picture and the lock state; it is called once from
    /// Awake.
    /// </summary>
    private void UpdateDisplay()
    {
        UpdateCourse();
        UpdateRoundLength();
        UpdateTurnTimeLimit();
        UpdateCupSize();
        UpdatePinPlacement();
        UpdateTeeDistance();
        UpdateWind();
        UpdatePowerUpLimit();
    }

    private void UpdateCourse()
    {
        CourseInfo info = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(_courseIndex);
        // When no CourseInfo exists for the index, the label keeps its previous text, but the
        // picture and lock state are still updated.
        if (info != null)
        {
            CourseLabel.text = Localization.instance.Get(info.CourseName);
        }
        CoursePicture.LoadCourseTexture(_courseIndex);

        // A locked course shows the lock icon and label and hides the invite button; an unlocked
        // course does the reverse.
        bool courseLocked = !UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(_courseIndex);
        CourseLockedIcon.gameObject.SetActive(courseLocked);
        CourseLockedLabel.gameObject.SetActive(courseLocked);
        InviteButtonGO.gameObject.SetActive(!courseLocked);
    }

    private void UpdateRoundLength()
    {
        // Labels come from the enums' ToDescription or ToLongDescription extension methods.
        RoundLengthLabel.text = _roundLength.ToDescription();
    }

    private void UpdateTurnTimeLimit()
    {
        TurnTimeLimitLabel.text = _turnTimeLimit.ToDescription();
    }

    private void UpdateCupSize()
    {
        CupSizeLabel.text = _cupSize.ToLongDescription();
    }

    private void UpdatePinPlacement()
    {
        PinPlacementLabel.text = _pinPlacement.ToDescription();
    }

    private void UpdateTeeDistance()
    {
        TeeDistanceLabel.text = _teeDistance.ToDescription();
    }

    private void UpdateWind()
    {
        WindLabel.text = _windSpeed.ToLongDescription();
    }

    private void UpdatePowerUpLimit()
    {
        PowerUpLimitLabel.text = _limitOnPowerups.ToDescription();
    }
    #endregion

    #endregion
}
