/*
 * Drives one hole marker on the course map. It shows the hole number, par, the player's best score
 * against par and the earned stars, and puts the marker in one of three visual states (active,
 * selected or inactive) based on saved progress. UpdateLevelInfo is the main entry point: it
 * resets the marker, calls BasicUpdateLevelInfo, picks a state, then calls UnlockNextLevel. For
 * the hole just played, UnlockNextLevel may start the UnlockStarsEnum coroutine once per map
 * visit; that coroutine can end in UnlockingCallback, which calls Unlock on the next marker in
 * MapMenu.LevelPrefabs. RefreshFriendsProgression fills the friend picture slots and mirrors them
 * to the side of the map the marker sits on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using Holoville.HOTween;

/// <summary>
/// Map level controller.
/// </summary>
public class MapLevelController : MonoBehaviour
{
    /// <summary>
    /// Seconds UnlockStarsEnum waits before it shows any stars.
    /// </summary>
    public float InitDelay = .2f;
    /// <summary>
    /// Extra wait after the star burst, applied only when stars were newly earned this run.
    /// </summary>
    public float AfterStarsDelay = .3f;
    /// <summary>
    /// Used both as the duration and as the start delay of the friend picture scale tweens.
    /// </summary>
    public float PictureDelay = .5f;

    /// <summary>
    /// SetUIActiveState, SetUISelectedState and SetUIInactiveState each turn on exactly one of
    /// these three sprites.
    /// </summary>
    public UISprite ActiveSprite;
    public UISprite InactiveSprite;
    public UISprite SelectedSprite;

    public UILabel LevelNumber;
    public UISprite Flag;
    public UILabel ParNumber;

    public UISprite PlayerScoreBackground;
    public UILabel PlayerScore;

    /// <summary>
    /// Star groups for one, two or three objectives; UnlockStarsEnum plays "MapHoleStarScaleBounce"
    /// on their Animation components.
    /// </summary>
    public GameObject OneStar;
    public Animation OneStarAnims;
    public GameObject TwoStars;
    public Animation[] TwoStarsAnims;
    public GameObject ThreeStars;
    public Animation[] ThreeStarsAnims;

    public ParticleSystem UnlockParticuleSystem;

    public GameObject StarBurst;
    
    /// <summary>
    /// Set by BasicUpdateLevelInfo. UnlockNextLevel compares it by reference with
    /// TransientDataManager.CurrentLevelInfo.
    /// </summary>
    public LevelInfo CurrentLevelInfo;

    public MapMenu MapMenu;
    
    /// <summary>
    /// FriendsPicture and FriendsShadow are used as parallel lists by slot index, and Awake reads
    /// FriendsShadow[i] for every index of FriendsPicture.
    /// </summary>
    public List<UITexture> FriendsPicture;
	public List<UISprite> FriendsShadow;
    public UILabel PlusFriends;
    /// <summary>
    /// Right-side layout saved in Awake; CheckSwapPictures negates these values when the marker
    /// sits left of centre.
    /// </summary>
    private float[] FriendsPictureLocalPosX;
    private float[] FriendsShadowLocalPosX;
    /// <summary>
    /// Filled with a fixed 155 degrees rather than read from the transform, so the mirrored
    /// rotation is always 180 - 155 = 25.
    /// </summary>
    private float[] FriendsShadowLocalRotZ;
    private float PlusFriendLocalPosX;
    
    public UITweener ScaleTweener;
    /// <summary>
    /// Awake overwrites this on each loop pass, so it ends up as the last slot's parent scale (or
    /// Vector3.zero with no slots). Every slot is restored to this one value.
    /// </summary>
    private Vector3 _baseFriendScale;
    
    /// <summary>
    /// Set by DisableButtonCallback and never cleared here, so OnClick stays disabled for the rest
    /// of this object's life.
    /// </summary>
    private bool _disableButtonCallback;
    /// <summary>
    /// Set by DisableTweener; makes Unlock skip both the refresh and the unlock animation.
    /// </summary>
    private bool _disableUnlockAnim;
    /// <summary>
    /// True while an animated Unlock runs, so the first branch of UnlockNextLevel is skipped during
    /// the nested UpdateLevelInfo call.
    /// </summary>
    private bool _isUnlocking;
    /// <summary>
    /// Cleared in each UpdateLevelInfo call and set when this hole was just completed with new
    /// objectives. UnlockStarsEnum reads it to decide whether to unlock the next marker.
    /// </summary>
    private bool _unlockNextLevel;
    
    private bool _debugIsActive = false;
    /// <summary>
    /// When true, UnlockingCallback unlocks the next marker without incrementing saved progress,
    /// then resets this flag.
    /// </summary>
    public bool ThrewDebugHud = false;

    /// <summary>
    /// Pairs of player id and picture URL for the friends shown at this hole.
    /// </summary>
    private List<KeyValuePair<string, string>> _friendsAtLevel;
    /// <summary>
    /// Textures by player id, added only through CachePicture and emptied whenever the pictures are
    /// unloaded.
    /// </summary>
    private Dictionary<string, Texture2D> _cachedPictures;

    private void Awake()
    {
        _friendsAtLevel = new List<KeyValuePair<string, string>>();
        _cachedPictures = new Dictionary<string, Texture2D>();

        for (int i = 0; i < FriendsPicture.Count; i++)
        {
            _baseFriendScale = FriendsPicture[i].transform.parent.localScale;
        }

        // Each marker's Awake clears this shared flag, so the newly-earned-stars animation can
        // play once for the map being built.
        UnityService<TransientDataManager>.Instance.ObjectivesUnlockedThisTimeShown = false;

        FriendsPictureLocalPosX = new float[FriendsPicture.Count];
        FriendsShadowLocalPosX = new float[FriendsPicture.Count];
        FriendsShadowLocalRotZ = new float[FriendsPicture.Count];

        for (int i = 0; i < FriendsPicture.Count; i++)
        {
            FriendsPictureLocalPosX[i] = FriendsPicture[i].transform.parent.localPosition.x;
            FriendsShadowLocalPosX[i] = FriendsShadow[i].transform.localPosition.x;
            FriendsShadowLocalRotZ[i] = 155f;
        }

        // Saved the same way as the slot positions, so CheckSwapPictures can mirror the "+N" label
        // too.
        PlusFriendLocalPosX = PlusFriends.transform.localPosition.x;
    }

    /// <summary>
    /// Mirrors the friend layout when the marker's x is negative. For example, a picture saved at x
    /// 120 moves to -120 and the shadow turns to 25 degrees; otherwise the saved values are
    /// restored.
    /// </summary>
    public void CheckSwapPictures()
    {
        if (transform.localPosition.x < 0)
        {
            for (int i = 0; i < FriendsPicture.Count; i++)
            {
                CheckSwapPicturesInternal(-FriendsPictureLocalPosX[i], -FriendsShadowLocalPosX[i], 180 - FriendsShadowLocalRotZ[i], i);
            }

            PlusFriends.transform.localPosition = new Vector3(-PlusFriendLocalPosX, PlusFriends.transform.localPosition.y, PlusFriends.transform.localPosition.z);
        }
        else
        {
            for (int i = 0; i < FriendsPicture.Count; i++)
            {
                CheckSwapPicturesInternal(+FriendsPictureLocalPosX[i], +FriendsShadowLocalPosX[i], FriendsShadowLocalRotZ[i], i);
            }

            PlusFriends.transform.localPosition = new Vector3(PlusFriendLocalPosX, PlusFriends.transform.localPosition.y, PlusFriends.transform.localPosition.z);
        }
    }

    private void CheckSwapPicturesInternal(float pictureXPos, float shadowXPos, float shadowZRot, int slot)
    {
        FriendsShadow[slot].transform.localPosition = new Vector3(shadowXPos, FriendsShadow[slot].transform.localPosition.y, FriendsShadow[slot].transform.localPosition.z);
        FriendsShadow[slot].transform.localRotation = Quaternion.Euler(FriendsShadow[slot].transform.localRotation.x, FriendsShadow[slot].transform.localRotation.y, shadowZRot);
        FriendsPicture[slot].transform.parent.localPosition = new Vector3(pictureXPos, FriendsPicture[slot].transform.parent.localPosition.y, FriendsPicture[slot].transform.parent.localPosition.z);
    }

    /// <summary>
    /// Clears references, sets each picture and shadow material to null, and empties the picture
    /// cache.
    /// </summary>
    private void OnDestroy()
    {
        ActiveSprite = null;
        InactiveSprite = null;
        SelectedSprite = null;
        Flag = null;
        PlayerScoreBackground = null;
        OneStar = null;
        TwoStars = null;
        ThreeStars = null;
        UnlockParticuleSystem = null;
        MapMenu = null;
        StarBurst = null;
        CurrentLevelInfo = null;
        MapMenu = null;

        for (int i = 0; i < FriendsPicture.Count; i ++)
        {
            FriendsPicture[i].material = null;
            FriendsPicture[i] = null;
        }

        for (int i = 0; i < FriendsShadow.Count; i++)
        {
            FriendsShadow[i].material = null;
            FriendsShadow[i] = null;
        }
        
        _cachedPictures.Clear();
    }

    public void UpdateHolePosition(LevelInfo levelInfo)
    {
        transform.localPosition = levelInfo.HolePosition;
    }

    /// <summary>
    /// This version is used for levels where no objectives where unlocked. It will display everything on screen without anim.
    /// </summary>
    /// <param name="levelInfo"></param>
    public void BasicUpdateLevelInfo(LevelInfo levelInfo)
    {
        CurrentLevelInfo = levelInfo;

        // Display index is used for the label, while LevelNumber is used as the key into saved
        // scores.
        int levelNumber = levelInfo.GetDisplayIndexForCurrentHole();

        LevelNumber.text = levelNumber.ToString();
        ParNumber.text = Localization.instance.Get("id_mapMenu_Par") + " " + levelInfo.Par.ToString();

        // The score is shown only if LevelShots has at least LevelNumber entries and a best score
        // above zero exists.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.LevelShots.Count >= levelInfo.LevelNumber && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(levelInfo.LevelNumber) > 0)
        {
            PlayerScoreBackground.gameObject.SetActive(true);
            PlayerScore.gameObject.SetActive(true);

            StringBuilder sb = new StringBuilder(string.Empty);
            // Score relative to par. For example, best 5 and par 4 gives "+1", best 3 gives "-1"
            // (the sign comes from the integer), and an equal score gives "0".
            int scoreString = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(levelInfo.LevelNumber) - levelInfo.Par;
            if (scoreString > 0)
            {
                sb.Append("+");
            }
            sb.Append(scoreString);

            PlayerScore.text = sb.ToString();
        }
        else
        {
            PlayerScoreBackground.gameObject.SetActive(false);
            PlayerScore.gameObject.SetActive(false);    
        }      

        // This call only switches stars on, so callers that reuse the marker must hide all three
        // groups beforehand.
        CheckForObjectivesEarned();
    }

    public void UpdateLevelInfo(LevelInfo levelInfo)
    {
        // Hidden first because CheckForObjectivesEarned never switches a group off.
        OneStar.SetActive(false);
        TwoStars.SetActive(false);
        ThreeStars.SetActive(false);

        _unlockNextLevel = false;

        BasicUpdateLevelInfo(levelInfo);

        int courseIndex = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
        bool isCourseUnlocked = UnityService<PersistentManager>.Instance.ProfilePlayerScore.IsCourseUnlocked(courseIndex);
        int lastUnlockedHole = UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(courseIndex);
        int newLevelNumber = levelInfo.GetDisplayIndexForCurrentHole();

        // Stops any selected-state pulse and resets both scales, so a marker that was selected
        // earlier does not keep pulsing or stay resized.
        ScaleTweener.Play(false);
        ScaleTweener.enabled = false;
        ScaleTweener.transform.localScale = Vector3.one;
        transform.localScale = Vector3.one;

        bool isActiveLevel = false;

        // is active HOLE
        if (lastUnlockedHole == GameConst.kLevelsInCourse && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(levelInfo.LevelNumber) > 0
            && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(levelInfo.LevelNumber) > 0)
        {
            isActiveLevel = true;
        }

        // For example, with lastUnlockedHole 4 in an unlocked course, holes 1–3 are active, hole 4
        // is selected and later holes are inactive. Earlier holes of a locked course show as
        // inactive.
        if (lastUnlockedHole > newLevelNumber || isActiveLevel)
        {
            if (isCourseUnlocked)
            {
                SetUIActiveState(levelInfo);
            }
            else
            {
                SetUIInactiveState();
            }
        }
        else if (lastUnlockedHole == newLevelNumber && isCourseUnlocked)
        {
            SetUISelectedState();
        }
        else
        {
            SetUIInactiveState();
        }

        UnlockNextLevel(lastUnlockedHole, levelInfo, newLevelNumber);
    }

    public void SetUIActiveState(LevelInfo levelInfo)
    {
        ActiveSprite.gameObject.SetActive(true);
        InactiveSprite.gameObject.SetActive(false);
        SelectedSprite.gameObject.SetActive(false);
        PlayerScoreBackground.gameObject.SetActive(true);
        // The background is always shown in this state, but the score label only when a best score
        // exists.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(levelInfo.LevelNumber) > 0)
        {
            PlayerScore.gameObject.SetActive(true);
        }
        // Enabling the collider lets OnClick fire; SetUIInactiveState disables it.
        collider.enabled = true;
    }

    public void SetUISelectedState()
    {
        ActiveSprite.gameObject.SetActive(false);
        InactiveSprite.gameObject.SetActive(false);
        SelectedSprite.gameObject.SetActive(true);
        PlayerScoreBackground.gameObject.SetActive(true);
        PlayerScore.gameObject.SetActive(false);
        collider.enabled = true;

        // Restores friend pictures that an unlock tween may have shrunk to zero.
        for (int i = 0; i < FriendsPicture.Count; i++)
        {
            FriendsPicture[i].transform.parent.localScale = _baseFriendScale;
        }

        ScaleTweener.enabled = true;
        // Reset before Play(true) makes the pulse restart from its first frame.
        ScaleTweener.Reset();
        ScaleTweener.Play(true);
    }

    public void SetUIInactiveState()
    {
        ActiveSprite.gameObject.SetActive(false);
        InactiveSprite.gameObject.SetActive(true);
        SelectedSprite.gameObject.SetActive(false);
        PlayerScoreBackground.gameObject.SetActive(false);
        PlayerScore.gameObject.SetActive(false);
        collider.enabled = false;
    }

    public void UnlockNextLevel(int lastUnlockedHole, LevelInfo levelInfo, int newLevelNumber)
    {
        // Matches the frontier hole once it has a score and at least one objective, except while
        // Unlock is running. This stops the pulse.
        if (lastUnlockedHole == newLevelNumber 
            && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(levelInfo.LevelNumber) > 0 
            && UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(levelInfo.LevelNumber) > 0
            && !_isUnlocking
        )
        {
            ScaleTweener.Play(false);
            ScaleTweener.enabled = false;
            transform.localScale = Vector3.one;
            // we earned new objectives this time, let's unlock the next course
            if (UnityService<TransientDataManager>.Instance.NumberOfObjectivesUnlockedThisTime > 0)
            {
                _unlockNextLevel = true;
            }
        }

        // Runs only on the marker whose LevelInfo is the same object as the one just played, and
        // only once per map visit.
        if (CurrentLevelInfo == UnityService<TransientDataManager>.Instance.CurrentLevelInfo && !UnityService<TransientDataManager>.Instance.ObjectivesUnlockedThisTimeShown)
        {
            int nbObjectivesEarned = 0;
            if (CurrentLevelInfo.LevelNumber > 0)
            {
                foreach (bool objective in UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel(CurrentLevelInfo.LevelNumber))
                {
                    if (objective)
                    {
                        nbObjectivesEarned++;
                    }
                }
            }

            OneStar.SetActive(false);
            TwoStars.SetActive(false);
            ThreeStars.SetActive(false);

            // Splits the total into stars held before this run and stars new this run. For
            // example, 3 earned with 1 new gives baseStars 2 and earnedStars 1.
            nbObjectivesEarned -= UnityService<TransientDataManager>.Instance.NumberOfObjectivesUnlockedThisTime;
            StartCoroutine(UnlockStarsEnum(nbObjectivesEarned, UnityService<TransientDataManager>.Instance.NumberOfObjectivesUnlockedThisTime));

            // Set so that later calls from this or any other marker skip the star animation.
            UnityService<TransientDataManager>.Instance.ObjectivesUnlockedThisTimeShown = true;
        }
    }

    public void OnClick()
    {
        if (MapMenu != null && !_disableButtonCallback)
        {
            // FTUE
            if (NFtueManager.Instance.InFtue && !string.IsNullOrEmpty(NFtueManager.Instance.OnlyAllowedLevel))
            {
                string clickedLevel = UnityService<TransientDataManager>.Instance.GetCourseIdByLevelInfo(CurrentLevelInfo);
                if (clickedLevel != NFtueManager.Instance.OnlyAllowedLevel)
                {
                    return;
                }
            }
            
            MapMenu.OnLevelButtonClicked(CurrentLevelInfo);
        }
    }
    
    /// <summary>
    /// Counts true entries in the saved objective list; a LevelNumber of 0 or less counts as zero
    /// stars.
    /// </summary>
    public void CheckForObjectivesEarned()
    {
        int nbObjectivesEarned = 0;
        if (CurrentLevelInfo.LevelNumber > 0)
        {
            foreach (bool objective in UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetObjectivesEarnedPerLevel( CurrentLevelInfo.LevelNumber ))
            {
                if (objective)
                {
                    nbObjectivesEarned++;
                }
            }
        }
        
        // Counts other than 1, 2 or 3 leave every star group hidden.
        if (nbObjectivesEarned == 1)
        {
            OneStar.SetActive(true);
        }
        else if (nbObjectivesEarned == 2)
        {
            TwoStars.SetActive(true);
        }
        else if (nbObjectivesEarned == 3)
        {
            ThreeStars.SetActive(true);
        }
    }

    public IEnumerator UnlockStarsEnum(int baseStars, int earnedStars)
    {
        yield return new WaitForSeconds(InitDelay);

        // Total to display. Each branch hides the next smaller group so that the final count
        // replaces the earlier one.
        int displayedStars = baseStars + earnedStars;
        StarBurst.gameObject.SetActive(true);
        if (displayedStars == 1)
        {
            OneStar.SetActive(true);
            OneStarAnims.Play("MapHoleStarScaleBounce");
            MenuSoundHelper.PlayStarSFX(0, baseStars);
        }
        else if (displayedStars == 2)
        {
            OneStar.SetActive(false);
            TwoStars.SetActive(true);
            for (int i = 0; i < TwoStarsAnims.Length; i++)
            {
                TwoStarsAnims[i].Play("MapHoleStarScaleBounce");
                MenuSoundHelper.PlayStarSFX(i, baseStars);
            }
        }
        else if (displayedStars == 3)
        {
            TwoStars.SetActive(false);
            ThreeStars.SetActive(true);
            for (int i = 0; i < ThreeStarsAnims.Length; i++)
            {
                ThreeStarsAnims[i].Play("MapHoleStarScaleBounce");
                MenuSoundHelper.PlayStarSFX(i, baseStars);
            }
        }
        
        // The burst particles, and the wait after them, happen only when new stars were earned
        // this run.
        if (earnedStars > 0)
        {
            StarBurst.particleSystem.Play();

            yield return new WaitForSeconds(AfterStarsDelay);
        }
        
        // Invoke finds DisableStarBurst by its name string, so renaming that method breaks the
        // deactivation two seconds later.
        Invoke("DisableStarBurst", 2);

        if (_unlockNextLevel)
        {
            bool shouldProceed = true;

            // Tweens the scale-tweener's transform back to one over 1.25 seconds with an
            // exponential ease-out.
            HOTween.To(ScaleTweener.transform, 1.25f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutExpo));
            
            int displayIndexCurrentHole = CurrentLevelInfo.GetDisplayIndexForCurrentHole();
            // For a hole that does not end a course (display index not a multiple of
            // kLevelsInCourse), the first friend picture shrinks to zero and UnlockingCallback
            // waits for that tween to finish. Otherwise the callback runs at once.
            if (displayIndexCurrentHole % GameConst.kLevelsInCourse != 0 && FriendsPicture.Count > 0)
            {
                Tweener currentTween = HOTween.To(FriendsPicture[0].transform.parent, PictureDelay, new TweenParms().Prop("localScale", Vector3.zero));
                currentTween.ApplyCallback(CallbackType.OnComplete, UnlockingCallback);
                shouldProceed = false;
            }

            if (shouldProceed)
            {
                UnlockingCallback();
            }
        }
    }

    private void DisableStarBurst()
    {
        StarBurst.gameObject.SetActive(false);
    }

    private void UnlockingCallback()
    {
        int displayIndexCurrentHole = CurrentLevelInfo.GetDisplayIndexForCurrentHole();
        
        // The last hole of a course unlocks the next marker without animation and refreshes the
        // club house.
        if (displayIndexCurrentHole % GameConst.kLevelsInCourse == 0)
        {
            // The next marker's index wraps with kLevelsInCourse. For example, this marker at
            // index 2 unlocks index 3, and IndexOf returning -1 would pick index 0.
            MapMenu.LevelPrefabs[(MapMenu.LevelPrefabs.IndexOf(this) + 1) % GameConst.kLevelsInCourse].Unlock(withIncrement: !ThrewDebugHud, withAnim: false);
			MapMenu.ClubHouse.ClubHouseRefresh();
        }
        else
        {
            MapMenu.LevelPrefabs[(MapMenu.LevelPrefabs.IndexOf(this) + 1) % GameConst.kLevelsInCourse].Unlock(withAnim: true, withIncrement: !ThrewDebugHud);
        }
                
        // Once the next hole is unlocked, this marker switches from selected to active.
        SetUIActiveState(CurrentLevelInfo);

        if (FriendsPicture.Count > 0)
            FriendsPicture[0].transform.parent.localScale = _baseFriendScale;
        
        ThrewDebugHud = false;
    }

    public void Unlock(bool withIncrement = true, bool withAnim = true)
    {
        if (withAnim)
        {
            // Set before the refresh below so that its nested UnlockNextLevel does not treat this
            // marker as a just-completed frontier hole.
            _isUnlocking = true;
        }
        
        if (withIncrement)
        {
            int courseIndex = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
            // Saved progress is incremented before the refresh, so UpdateLevelInfo already sees
            // this hole as unlocked and selects it.
            UnityService<PersistentManager>.Instance.ProfilePlayerScore.IncrementLastUnlockedHoleInCourse(courseIndex);
        }

        // DisableTweener suppresses the refresh and the animation, but the progress increment
        // above still happens.
        if (!_disableUnlockAnim)
        {
            UpdateLevelInfo(CurrentLevelInfo);
        }
        
        if (withAnim && !_disableUnlockAnim)
        {
            UnlockParticuleSystem.gameObject.SetActive(true);
            UnlockParticuleSystem.Play();

            MenuSoundHelper.PlayUnlockSFX();
            if (FriendsPicture.Count > 0)
            {
                // The picture starts at zero scale and grows back to _baseFriendScale after
                // waiting PictureDelay.
                FriendsPicture[0].transform.parent.localScale = Vector3.zero;
                HOTween.To(FriendsPicture[0].transform.parent, PictureDelay, new TweenParms().Prop("localScale", _baseFriendScale).Delay(PictureDelay));
            }
            ScaleTweener.enabled = true;
            ScaleTweener.Reset();
            ScaleTweener.Play(true);
            _isUnlocking = false;
            // Tells MapMenu that the player's own progression has moved to this hole.
            UpdateOurProgression();
        }

        // Runs after every Unlock, whether or not it is animated.
        UpdateProgressionBonusJob();
    }

    /// <summary>
    /// Starts the hole completion FTUE job once the second hole of the first course is unlocked.
    /// </summary>
    private void UpdateProgressionBonusJob()
    {
        // Checks course 0 regardless of the current course, and starts the job only while the
        // tutorial job index is still 0.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCourse(0) == 2)
        {
            if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentFTUEJobIndex == 0)
            {
                UnityService<BonusJobsManager>.Instance.StartNewFTUEJob(BonusJobsManager.FTUEJobType.CompleteHoles);
            }
        }
    }

    public void DisableButtonCallback()
    {
        _disableButtonCallback = true;
    }

    /// <summary>
    /// One-way switch; no code shown here clears it.
    /// </summary>
    public void DisableTweener()
    {
        _disableUnlockAnim = true;
    }

    /// <summary>
    /// Updated our progression if we have just unlocked this level
    /// </summary>
    private void UpdateOurProgression()
    {
        // Passes the display index, not LevelNumber.
        int displayIndexCurrentHole = CurrentLevelInfo.GetDisplayIndexForCurrentHole();
        MapLevelLog("Updating our progression on level " + displayIndexCurrentHole);
        MapMenu.UnlockedFriendProgressionUpdate (displayIndexCurrentHole);
    }

    /// <summary>
    /// Unloads each slot through its WebImageDisplay component (looked up by type name), hides the
    /// slots and the "+N" label, and empties the cache, so the next display loads pictures again by
    /// URL.
    /// </summary>
    private void UnloadFriendsPictures()
    {
        int displayIndexCurrentHole = CurrentLevelInfo.GetDisplayIndexForCurrentHole();
        MapLevelLog("Unloading Pictures at level " + displayIndexCurrentHole);

        for (int i = 0; i < FriendsPicture.Count; i ++)
        {
            ((WebImageDisplay)FriendsPicture[i].gameObject.GetComponent("WebImageDisplay")).UnloadImage();
            FriendsShadow[i].gameObject.SetActive(false);
            FriendsPicture[i].gameObject.SetActive(false);
        }

        PlusFriends.gameObject.SetActive(false);

        _cachedPictures.Clear();
    }

    private void DisplayFriendsProgression()
    {
        int displayIndexCurrentHole = CurrentLevelInfo.GetDisplayIndexForCurrentHole();
        MapLevelLog("Displaying Pictures at level " + displayIndexCurrentHole);

        int currentLevel = displayIndexCurrentHole;
        int maxSlot = FriendsPicture.Count;
        int numDisplayedPictures = 0;
        bool holderDisplayed = false;

        _friendsAtLevel = MapMenu.RetrieveHoleFriends(currentLevel);

        // Slot 0 holds the player's own picture when the saved picture position is this hole. If
        // no entry matches the active player's id, List.Find returns a default pair whose Value is
        // null, and the check below skips it.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLevelPositionOfOurPicture() == currentLevel && _friendsAtLevel.Count > 0)
        {
            string providerPictureUrl = _friendsAtLevel.Find(delegate(KeyValuePair<string, string> obj)
            {
                return obj.Key == UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id;

            }).Value;

            if (!string.IsNullOrEmpty(providerPictureUrl))
            {
                FriendsShadow[0].gameObject.SetActive(true);
                FriendsPicture[0].gameObject.SetActive(true);
                // Reserving slot 0 leaves one slot fewer for friends.
                maxSlot--;
                holderDisplayed = true;
                numDisplayedPictures ++;
                LoadProviderPicture(UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id, providerPictureUrl, 0);
            }
        }

        // On hole 1 no friend pictures are shown; only the player's own picture can appear.
        if (currentLevel != 1)
        {
            int loadingStartIdx = holderDisplayed ? 1 : 0;
            int holes = 0;

            // Clamped at zero, so an empty list with the own picture shown fills nothing.
            int maxFriends = _friendsAtLevel.Count - loadingStartIdx;
            if (maxFriends < 0)
                maxFriends = 0;

            for (int i = 0; i < maxSlot; i ++)
            {
                string facebookID = string.Empty;
                string pictureUrl = string.Empty;

                // For example, with 4 slots, the own picture shown and 5 entries: maxSlot 3 and
                // maxFriends 4, so slots 1–3 take entries 0–2, four pictures are displayed and the
                // label reads "+1".
                if (holes < maxFriends && loadingStartIdx < FriendsPicture.Count)
                {
                    FriendsPicture[loadingStartIdx].gameObject.SetActive(true);
                    FriendsShadow[loadingStartIdx].gameObject.SetActive(true);

                    facebookID = _friendsAtLevel[holes].Key;
                    pictureUrl = _friendsAtLevel[holes].Value;
                    
                    holes ++;
                    numDisplayedPictures ++;
                    LoadPicture(facebookID, pictureUrl, loadingStartIdx);
                    loadingStartIdx ++;
                }
            }

            if (holes < _friendsAtLevel.Count)
            {
                int numberOfRemainingFriends = _friendsAtLevel.Count - numDisplayedPictures;

                if (numberOfRemainingFriends > 0)
                {
                    PlusFriends.text = "+" + numberOfRemainingFriends;
                    PlusFriends.gameObject.SetActive(true);
                    float y = PlusFriends.gameObject.transform.localPosition.y;
                    float z = PlusFriends.gameObject.transform.localPosition.z;
                    // Offset from slot 0's distance to centre. For example, slot 0 at x 120 with 3
                    // pictures gives 3*85 + 55 = 310, negated on the left side.
                    float x = numDisplayedPictures * 85f + (Math.Abs(FriendsPicture[0].transform.parent.transform.localPosition.x) - 65f);
                    if (FriendsPicture[0].transform.parent.transform.localPosition.x < 0)
                    {
                        x = -1 * x;
                    }
                    PlusFriends.gameObject.transform.localPosition = new Vector3(x, y, z);
                }
            }
        }
    }

    /// <summary>
    /// Order matters here: slots are cleared, then filled, then mirrored to the marker's side of
    /// the map.
    /// </summary>
    public void RefreshFriendsProgression()
    {
        MapLevelLog("Refreshing Progression at level " + CurrentLevelInfo.LevelNumber);

        UnloadFriendsPictures();
        DisplayFriendsProgression();
        CheckSwapPictures();
    }

    public void RemoveFriendsProgression()
    {
        MapLevelLog("Clearing friends progression at level " + CurrentLevelInfo.LevelNumber);
        UnloadFriendsPictures();
    }

    /// <summary>
    /// Keeps the first texture stored for an id and ignores any later one.
    /// </summary>
    public void CachePicture(string id, Texture2D target)
    {
        if (!_cachedPictures.ContainsKey(id))
        {
            MapLevelLog("Caching picture of " + id);
            _cachedPictures.Add(id, target);
        }
    }

    /// <summary>
    /// Uses the cached texture when one exists for the id; otherwise the component loads the image
    /// from the URL.
    /// </summary>
    private void LoadPicture(string id, string url, int slotIdx)
    {
        int displayIndexCurrentHole = CurrentLevelInfo.GetDisplayIndexForCurrentHole();
        
        if (_cachedPictures.ContainsKey(id))
        {
            MapLevelLog("Retrieving cached picture of " + id + " for slot " + (slotIdx + 1) + " at level " + displayIndexCurrentHole);
            ((WebImageDisplay)FriendsPicture[slotIdx].gameObject.GetComponent("WebImageDisplay")).LoadCachedImage(_cachedPictures[id]);
        }
        else
        {
            MapLevelLog("Retrieving web picture of " + id + " for slot " + (slotIdx + 1) + " at level " + displayIndexCurrentHole);
            ((WebImageDisplay)FriendsPicture[slotIdx].gameObject.GetComponent("WebImageDisplay")).LoadImageFromUrl(id, url);
        }
    }

    /// <summary>
    /// Every provider case loads into the given slot using the active player's id, not the id
    /// argument.
    /// </summary>
    private void LoadProviderPicture(string id, string url, int slotIdx)
    {
        MapLevelLog("LoginCache.ActiveAccountProvider " + LoginCache.ActiveAccountProvider);
        switch (LoginCache.ActiveAccountProvider)
        {
            case AccountProvider.GameCenter:
            case AccountProvider.GooglePlay:
                MapLevelLog("Loading Game center picture of ME");
                LoadPicture(UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id, url, slotIdx);
                break;
            default:
                MapLevelLog("Default case/Unrecognized");
                LoadPicture(UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id, url, slotIdx);
                break;
        }
    }

    /// <summary>
    /// The body is empty, so every message passed here is discarded.
    /// </summary>
    private void MapLevelLog(string text)
    {
    }
}
