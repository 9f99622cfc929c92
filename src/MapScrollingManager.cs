/*
 * Keeps the vertical map panel within range and positions it on the player's level.
 * InitMapScrollingManager disables input on both map sections and computes a target y from the
 * saved map position. A coroutine applies that y one frame later, after which UpdatePositionDone
 * turns true; pausing reapplies a position from the last unlocked hole. Each frame, Update clamps
 * y between a fixed lower bound and 0. LoadMapImage loads the begin and end section images and
 * raises OnAllImagesLoaded once both have reported back.
 */
using UnityEngine;
using System.Collections;

public class MapScrollingManager : ManagerSingleton<MapScrollingManager>
{
    public GameObject ComingSoonPanel;
    public event System.Action OnAllImagesLoaded;
    private const int kMapSegmentHeight = 4096;
    private const int kMapTopOffset = 1156;
    private const int kNbSectionPerCourses = 2;
    public UIInfinitelyScrollingGridElement BeginSectionCourse;
    public UIInfinitelyScrollingGridElement EndSectionCourse;

    private UIDraggablePanel _cachedDraggablePanel;
    private bool _debugActive = false;
    private bool _updatePositionDone;
    public bool UpdatePositionDone
    {
        get { return _updatePositionDone; }
    }

    private bool _allImagesLoaded;
    public bool AllImagesLoaded
    {
        get { return _allImagesLoaded; }
    }

    private int _imageLoadedCount;

    protected override void Awake()
    {
        base.Awake();
        // Update and EnableMapCollider use this panel to stop drag momentum.
        _cachedDraggablePanel = GetComponent<UIDraggablePanel>();
    }

    private void Start()
    {

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unsubscribes from both sections and drops all listeners of OnAllImagesLoaded.
        BeginSectionCourse.OnImageLoadCompleted -= OnBeginImageLoadCompleted;
        EndSectionCourse.OnImageLoadCompleted -= OnEndImageLoadCompleted;
        OnAllImagesLoaded = null;
    }

    public void InitMapScrollingManager()
    {
        ScrollingLog("On Start - Recalculate position");
        EnableMapCollider(false);
        _updatePositionDone = false;

        ComingSoonPanel.SetActive(false);

        float calculatedPosition = CalculateScrollingPosForLevel(UnityService<PersistentManager>.Instance.ProfilePlayerStats.LastMapPosition);

        StartCoroutine(StartEnum(calculatedPosition));
    }

    IEnumerator StartEnum(float targetPosition)
    {
        // Waits one frame, clamps the target to at most 0 (the top), sets y, and runs Update at
        // once so the lower bound applies before UpdatePositionDone turns true.
        yield return null;

        if (targetPosition > 0)
            targetPosition = 0;

        Vector3 pos = ManagerSingleton<MapScrollingManager>.Instance.transform.localPosition;
        pos.y = targetPosition;
        ManagerSingleton<MapScrollingManager>.Instance.transform.localPosition = pos;

        // call the Update immediately
        Update();

        _updatePositionDone = true;
    }

    float CalculateScrollingPosForLevel(int levelNumber)
    {
        // Level numbers are one-based; 0 or less returns the top position, 0. Otherwise the result
        // is the y of course 0's first hole minus the target hole's y in the current course, plus
        // a section offset. For example, first hole 100, target 700, level 12 and section height
        // 2000 give 100 - 700 - 2000 = -2600.
        if (levelNumber > 0)
        {
            int courseIndex = UnityService<TransientDataManager>.Instance.CurrentCourseIndex;
            int level = levelNumber;

            float initialOffset = GameProgressionMapSettings.Instance.Courses[0].Levels[0].HolePosition.y;

            float targetPosition = GameProgressionMapSettings.Instance.Courses[courseIndex].Levels[level - 1].HolePosition.y;

            ScrollingLog("courseIndex = " + courseIndex + " level " + (level + 1) + " initialOffset " + initialOffset + " targetPosition " + targetPosition);

            ScrollingLog("Returning Calculated position " + (-(targetPosition) + (initialOffset)));
            return -targetPosition + (initialOffset) + GetSectionOffset(levelNumber);
        }

        ScrollingLog("Returning Default Position 0f");
        return 0f; // Default starting place
    }

    public void OnApplicationPause()
    {
        ScrollingLog("OnPause - Recalculate scrolling");
        float calculatedPosition = CalculateScrollingPosForLevel(UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetLastUnlockedHoleInCurrentCourse());

        StartCoroutine(StartEnum(calculatedPosition));
    }

    private readonly int _calculatedHeightThreshold = -2940;

    void Update()
    {
        // Above 0 snaps back to the top; below -2940 it pins to the bottom. Both zero the momentum
        // so a drag cannot carry past either edge.
        if (transform.localPosition.y > 0)
        {
            transform.localPosition = Vector3.zero;
            _cachedDraggablePanel.currentMomentum = Vector3.zero;
        }
        else if (transform.localPosition.y < _calculatedHeightThreshold)
        {
            transform.localPosition = new Vector3(0, _calculatedHeightThreshold, 0);
            _cachedDraggablePanel.currentMomentum = Vector3.zero;

            if (!UnityService<InputController>.Instance.IsPressing)
            {
                _cachedDraggablePanel.currentMomentum = Vector3.zero;
            }
        }
    }

    private void ScrollingLog(string text)
    {
        if (_debugActive)
        {
        }
    }

    #region MiniProgression

    bool IsLastCourseVisible
    {
        get
        {
            // True when the end section shows section number 2, the per-course section count.
            return EndSectionCourse.SectionNumber == kNbSectionPerCourses;
        }
    }

    private float GetSectionOffset(int levelNumber)
    {
        // Subtracts one background height per section before the level's own section; the height
        // comes from the background scale of the grid element that parents the first level prefab.
        int levelNb = GetSectionNumberOfScrollingParts(levelNumber) - 1;
        UIInfinitelyScrollingGridElement uie = MapMenu.Instance.LevelPrefabs[0].gameObject.transform.parent.gameObject.GetComponent<UIInfinitelyScrollingGridElement>();
        float sectionHeight = uie.Background.transform.localScale.y;

        float offset = -(levelNb * sectionHeight);

        ScrollingLog("Section Offset " + offset);

        return offset;
    }

    private int GetSectionNumberOfScrollingParts(int levelNumber)
    {
        // Nine levels per section: levels 1 to 9 give 1, and level 12 gives ((12 - 1) / 9) + 1 =
        // 2.
        return ((levelNumber - 1) / 9) + 1;
    }

    #endregion

    public void EnableMapCollider(bool enable)
    {
        ScrollingLog("EnableMapCollider: " + enable);
        BeginSectionCourse.EnableCollider(enable);
        EndSectionCourse.EnableCollider(enable);

        // Disabling input also zeroes the momentum so the map stops at once.
        if (!enable)
            _cachedDraggablePanel.currentMomentum = Vector3.zero;
    }

    public void LoadMapImage()
    {
        _imageLoadedCount = 0;
        _allImagesLoaded = false;

        // Removing first stops a repeated call from subscribing the handlers twice.
        BeginSectionCourse.OnImageLoadCompleted -= OnBeginImageLoadCompleted;
        EndSectionCourse.OnImageLoadCompleted -= OnEndImageLoadCompleted;

        BeginSectionCourse.OnImageLoadCompleted += OnBeginImageLoadCompleted;
        EndSectionCourse.OnImageLoadCompleted += OnEndImageLoadCompleted;

        BeginSectionCourse.LoadMapImage();
        EndSectionCourse.LoadMapImage();
    }

    void OnBeginImageLoadCompleted(bool success)
    {
        _imageLoadedCount++;

        // Every completion counts, successful or not; when the count reaches 2, one per section,
        // the flag is set and listeners are notified.
        if (_imageLoadedCount == kNbSectionPerCourses)
        {
            _allImagesLoaded = true;

            if (OnAllImagesLoaded != null)
                OnAllImagesLoaded();
        }
    }

    void OnEndImageLoadCompleted(bool success)
    {
        _imageLoadedCount++;

        // Counts the same way as the begin handler, so whichever section finishes second raises
        // the event.
        if (_imageLoadedCount == kNbSectionPerCourses)
        {
            _allImagesLoaded = true;

            if (OnAllImagesLoaded != null)
                OnAllImagesLoaded();
        }
    }
}
