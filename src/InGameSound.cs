/*
 * Turns in-game golf events into calls on SoundController, picking each clip from the current
 * club, the active power-up, the ground type or the score. It also switches between theme
 * ambiance, wind, intro, ending and menu music. One lazily created instance is reached through
 * Instance; its only per-instance state is the landing volume, which carries from bounce to bounce
 * within a shot. The music methods rely on each other in a set order: ResumeThemeAmbiance silences
 * menu and ending music first, PlayEndingMusic silences wind and theme first, and
 * ResetInGameSounds hands over to MenuSoundHelper.PlayMenuMusic, which pauses the theme again.
 */
using System;
using System.Linq;
using UnityEngine;

public class InGameSound
{
    #region Fields

    /// <summary>
    /// Removed from the course theme name on mirror levels, so the theme clip is looked up without
    /// the Mirror part.
    /// </summary>
    private const string kStringToRemove = "Mirror";
    /// <summary>
    /// Lower bound for the first landing's volume, and also the factor each later landing in the
    /// same shot multiplies the previous volume by.
    /// </summary>
    private const float kMinLandSFXVolume = 0.5f; 
    /// <summary>
    /// Vertical speed, in either direction, at which the first landing reaches full volume; slower
    /// impacts scale linearly below it.
    /// </summary>
    private const float kMaxLandSFXVolumeAtVelocityY = 15.0f;
    /// <summary>
    /// Volume of the last landing sound; PlayLandSFX both reads and rewrites it, so later bounces
    /// start from the first impact's level.
    /// </summary>
    private float _landSFXVolumeModifier = 1.0f;

    #region Singleton


    /// <summary>
    /// Every construction replaces the shared instance, so building one directly also changes what
    /// Instance returns.
    /// </summary>
    public InGameSound()
    {
        _instance = this;
    }

    private static InGameSound _instance = null;

    /// <summary>
    /// Creates the object on first access or after Destroy, so callers receive a non-null instance.
    /// </summary>
    public static InGameSound Instance
    {
        get
        {
            if (_instance == null)
                new InGameSound();
            return _instance;
        }
    }

    ~InGameSound()
    {
        _instance = null;
    }

    /// <summary>
    /// Drops the shared reference; the next Instance access builds a new object whose landing
    /// volume starts again at 1.
    /// </summary>
    public static void Destroy()
    {
        _instance = null;
    }

    #endregion

    #region Behaviour methods

    /// <summary>
    /// Plays up to two sounds for a strike. The first is the club's hit sound, or the active
    /// power-up's sound in its place. The second is a surface sound for the ground the ball is hit
    /// from. With no club selected, only the surface sound can play. Green, Tee and unlisted ground
    /// types add no surface sound.
    /// </summary>
    public void PlayHitSFX()
    {
        if (!PowerUpManager.Instance.HasPowerUpActivated())
        {
            Club club = ClubSet.Instance.CurrentClub;
            if (club != null)
            {
                switch (club.ClubType)

                {

                    case Club.ClubTypes.Wood:

                        SoundController.Instance.PlaySound("Hit", "Wood", 1f, false);

                        break;

                    case Club.ClubTypes.Iron:

                        SoundController.Instance.PlaySound("Hit", "Iron", 1f, false);

                        break;

                    case Club.ClubTypes.Wedge:

                        SoundController.Instance.PlaySound("Hit", "Wedge", 1f, false);

                        break;

                    case Club.ClubTypes.Putter:

                        SoundController.Instance.PlaySound("Hit", "Putter", 1f, false);

                        break;

                }
            }
        }
        else
        {
            // Clip names don't always follow the enum: HandBrake plays FullStop and NoWindNoLie
            // plays ZenBall. An unlisted power-up plays no hit sound.
            switch (PowerUpManager.Instance.GetActivatedPowerUp())
            {
                case PowerUpType.PowerShot:

                    SoundController.Instance.PlaySound("PowerHit", "PowerShot", 1f, false);

                    break;

                case PowerUpType.AirSpin:

                    SoundController.Instance.PlaySound("PowerHit", "AirSpin", 1f, false);

                    break;

                case PowerUpType.HandBrake:

                    SoundController.Instance.PlaySound("PowerHit", "FullStop", 1f, false);

                    break;

                case PowerUpType.LuckyBall:

                    SoundController.Instance.PlaySound("PowerHit", "LuckyBall", 1f, false);

                    break;

                case PowerUpType.NoWindNoLie:

                    SoundController.Instance.PlaySound("PowerHit", "ZenBall", 1f, false);

                    break;
            }
        }

        switch (TerrainManager.Instance.CurrentGround.type)
        {
            case TerrainManager.GroundType.Fringe:

                SoundController.Instance.PlaySound("Surface", "Fringe", 1f, false);

                break;

            case TerrainManager.GroundType.Fairway:

                SoundController.Instance.PlaySound("Surface", "Fairway", 1f, false);

                break;

            case TerrainManager.GroundType.LightRough:
            case TerrainManager.GroundType.Rough:
            case TerrainManager.GroundType.HeavyRough:

                SoundController.Instance.PlaySound("Surface", "Rough", 1f, false);

                break;

            case TerrainManager.GroundType.Bunker:

                SoundController.Instance.PlaySound("Surface", "Bunker", 1f, false);
                
                break;

            case TerrainManager.GroundType.Green:
            case TerrainManager.GroundType.Tee:

                break;
        }
    }

    public void PlayMulliganSFX()
    {
        SoundController.Instance.PlaySound("PowerHit", "Mulligan", 1f, false);
    }

    public void PlayMissHitSFX()
    {
        SoundController.Instance.PlaySound("Hit", "Miss", 1f, false);
    }

    public void PlaySwingSFX()
    {
        // Putters, and any club type not listed, make no swing sound.
        Club club = ClubSet.Instance.CurrentClub;
        if (club != null)
        {
            switch (club.ClubType)
            {
                case Club.ClubTypes.Wood:

                    SoundController.Instance.PlaySound("Swing", "Wood", 1f, false);

                    break;

                case Club.ClubTypes.Iron:

                    SoundController.Instance.PlaySound("Swing", "Iron", 1f, false);

                    break;

                case Club.ClubTypes.Wedge:

                    SoundController.Instance.PlaySound("Swing", "Wedge", 1f, false);

                    break;
            }

        }
    }

    public void PlayLandSFX(TerrainManager.GroundType groundType, float velocityY)
    {
        // On the shot's first contact (touchCountThisShot 0), volume comes from impact speed. A
        // velocityY of -6 gives 6/15 = 0.4, which is clamped up to 0.5; -12 gives 0.8; -30 gives
        // 2, which is clamped to 1. Each later contact halves the stored value, so 0.8 becomes 0.4
        // and then 0.2, falling below the 0.5 floor.
        if (TerrainManager.Instance.CurrentGround.touchCountThisShot == 0)
        {
            _landSFXVolumeModifier = Mathf.Clamp(Mathf.Abs(velocityY) / kMaxLandSFXVolumeAtVelocityY, kMinLandSFXVolume, 1.0f);
        }
        else
        {
            _landSFXVolumeModifier *= kMinLandSFXVolume;
        }

        // Water plays the Rock clip here, and PlayWaterSFX plays Water separately. Vegetation and
        // Pin share Wood. Path and other unlisted types play nothing but still update the stored
        // volume.
        switch (groundType)
        {
            case TerrainManager.GroundType.Green:
            case TerrainManager.GroundType.Tee:
                SoundController.Instance.PlaySound("Land", "Green", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.Fringe:
                SoundController.Instance.PlaySound("Land", "Fringe", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.Fairway:
                SoundController.Instance.PlaySound("Land", "Fairway", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.LightRough:
                SoundController.Instance.PlaySound("Land", "LightRough", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.Rough:
                SoundController.Instance.PlaySound("Land", "Rough", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.HeavyRough:
                SoundController.Instance.PlaySound("Land", "HeavyRough", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.Bunker:
                SoundController.Instance.PlaySound("Land", "Bunker", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.Water:
                SoundController.Instance.PlaySound("Land", "Rock", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.OutOfBound:
                SoundController.Instance.PlaySound("Land", "OutOfBound", _landSFXVolumeModifier, false);
                break;
            case TerrainManager.GroundType.Vegetation:
            case TerrainManager.GroundType.Pin:
                SoundController.Instance.PlaySound("Land", "Wood", _landSFXVolumeModifier, false);
                break;
        }
    }

    public void PlayLeafSFX()
    {
        SoundController.Instance.PlaySound("Land", "Leaf", 1f, false);
    }

    public void PlayWaterSFX()
    {
        SoundController.Instance.PlaySound("Land", "Water", 1f, false);
    }

    public void PlayRollingSFX()
    {
        // Uses the ground the ball currently sits on; the overload takes any type.
        PlayRollingSFX(TerrainManager.Instance.CurrentGround.type);
    }

    public void PlayRollingSFX(TerrainManager.GroundType groundType)
    {
        // Fringe and Tee reuse the Green rolling clip, and out-of-bounds and path ground reuse
        // Rough. Water and other unlisted types start no rolling sound.
        switch (groundType)
        {
            case TerrainManager.GroundType.Green:
            case TerrainManager.GroundType.Fringe:
            case TerrainManager.GroundType.Tee:
                SoundController.Instance.PlaySound("Rolling", "Green", 1f, false);
                break;
            case TerrainManager.GroundType.Fairway:
                SoundController.Instance.PlaySound("Rolling", "Fairway", 1f, false);
                break;
            case TerrainManager.GroundType.LightRough:
            case TerrainManager.GroundType.Rough:
            case TerrainManager.GroundType.HeavyRough:
            case TerrainManager.GroundType.OutOfBound:
            case TerrainManager.GroundType.Path:
                SoundController.Instance.PlaySound("Rolling", "Rough", 1f, false);
                break;
            case TerrainManager.GroundType.Bunker:
                SoundController.Instance.PlaySound("Rolling", "Bunker", 1f, false);
                break;
        }
        
    }

    public void StopRollingSFX()
    {
        // Stops the whole Rolling group, whichever surface clip started it.
        SoundController.Instance.StopSound("Rolling");
    }

    public void PlaySinkSFX()
    {
        SoundController.Instance.PlaySound("Land", "Cup", 1f, false);
    }

    public void PlaySnapFeedbackSFX()
    {
        // Only a perfect snap gets a sound; every other quality is silent.
        ObjectiveData.SnapQualityEnum qualityThisShot = SimulationStats.Instance.SnapQualityThisShot;
        if (qualityThisShot == ObjectiveData.SnapQualityEnum.perfect)
        {
            SoundController.Instance.PlaySound("Feedback", "Perfect", 1f, false);
        }
    }

    public void PlayShotFeedbackSFX()
    {
        // Judges the shot from where the ball came to rest; Fairway counts as good only on the
        // level's first shot.
        switch (TerrainManager.Instance.CurrentGround.type)
        {
            case TerrainManager.GroundType.Fairway:
                if (ScoreManager.Instance.ShotsForLevel == 1)
                    SoundController.Instance.PlaySound("Feedback", "GoodShot", 1f, false);
                break;
            case TerrainManager.GroundType.Bunker:
            case TerrainManager.GroundType.Water:
            case TerrainManager.GroundType.OutOfBound:
                SoundController.Instance.PlaySound("Feedback", "BadShot", 1f, false);
                break;
            case TerrainManager.GroundType.Green:
                // GoodShot needs a non-putt with CurrentFromPar + 1 below zero: a score of -2
                // gives -1 and qualifies, while -1 gives 0 and does not. This branch is tested
                // first, so a sunk ball that meets it plays GoodShot and not Cup.
                if (!SimulationStats.Instance.IsPuttingThisShot && ScoreManager.Instance.CurrentFromPar + 1 < 0)
                {
                    SoundController.Instance.PlaySound("Feedback", "GoodShot", 1f, false);
                }
                else if (SimulationStats.Instance.BallIsSunk)
                {
                    SoundController.Instance.PlaySound("Feedback", "Cup", 1f, false);
                }
                break;
        }
    }

    public void PlayWindAmbiance()
    {
        SoundController.Instance.PlaySound("WindAmbiance", "Wind", 1f, false);
    }

    public void StopWindAmbiance()
    {
        SoundController.Instance.StopSound("WindAmbiance");
    }

    public void ResumeThemeAmbiance()
    {
        // Menu and ending music are cleared before the theme resumes, so neither plays over it;
        // the clip name is recomputed from the current course each time.
        if (SoundController.Instance.IsPlaying("MenuMusic"))
        {
            SoundController.Instance.StopSound("MenuMusic");
        }
        StopEndingMusic();

        SoundController.Instance.ResumeSound("ThemeAmbiance", GetThemeClipName());
    }

    public void PauseThemeAmbiance()
    {
        SoundController.Instance.PauseSound("ThemeAmbiance");
    }

    public void StopThemAmbiance()
    {
        SoundController.Instance.StopSound("ThemeAmbiance");
    }

    public void PlayIntroMusic()
    {
        // Uses the same theme clip name as the ambiance, and unlike the other calls here it passes
        // true as the last argument.
        SoundController.Instance.PlaySound("IntroMusic", GetThemeClipName(), 1f, true);
    }

    public void StopIntroMusic()
    {
        SoundController.Instance.StopSound("IntroMusic");
    }

    public void PlayEndingMusic()
    {
        // While HasCompletedFtue is false, the ending is always the win music; afterwards the
        // final score decides.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
        {
            PlayEndingMusic(ScoreManager.Instance.IsFinalScoreGood());
        }
        else
        {
            PlayEndingMusic(true);
        }
    }

    public void PlayEndingMusic(bool win)
    {
        // Wind and theme stop first; ResumeThemeAmbiance or RestartInGameSounds stops the ending
        // music again later.
        StopWindAmbiance();
        StopThemAmbiance();

        if (win)
        {
            SoundController.Instance.PlaySound("EndingMusic", "Win", 1f, false);
        }
        else
        {
            SoundController.Instance.PlaySound("EndingMusic", "Lost", 1f, false);
        }
    }

    public void StopEndingMusic()
    {
        SoundController.Instance.StopSound("EndingMusic");
    }
    #endregion

    #region Utils

    private string GetThemeClipName()
    {
        // On mirror levels every occurrence of Mirror is removed from the theme name. If reading
        // the level info or replacing throws, the unmodified name is returned; an exception from
        // the read inside the catch still reaches the caller.
        try
        {
            string name = UnityService<TransientDataManager>.Instance.CurrentCourseThemeName;
            // strip Mirror from the mirror theme name
            if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo.IsMirror)
                name = name.Replace(kStringToRemove, string.Empty);

            return name;
        }
        catch (Exception)
        {
            return UnityService<TransientDataManager>.Instance.CurrentCourseThemeName;
        }
    }

    #endregion

    public void ResetInGameSounds()
    {
        // Menu music is started only after SoundController's pool has been cleared, not before.
        StopEndingMusic();
        SoundController.Instance.DestroyAllSoundsInPool();
        MenuSoundHelper.PlayMenuMusic();
    }

    public void RestartInGameSounds()
    {
        // Restores a round's background: ending music stops, wind starts, and the theme resumes,
        // which also stops any menu music.
        StopEndingMusic();
        PlayWindAmbiance();
        ResumeThemeAmbiance();
    }

    #endregion
}
