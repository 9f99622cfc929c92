using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The course select popup of the main menu and the map: it shows one course at a time in its
/// CourseSelectItem, with arrows to the previous and next course. Choosing a course makes it the
/// current course and shows its map; clicking behind the popup leaves it.
/// </summary>
public class CourseSelectPopup : MonoBehaviour
{
    #region Inspector
    public CourseSelectItem CourseItem;
    public Collider BackgroundCollider;
    public Collider PreviousCourseCollider;
    public Collider NextCourseCollider;
    public float TransitionTime = 0.3f;
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    #endregion

    private int _lastCourseInfoIndex = -1;
    private bool _isOpened;

    /// <summary>
    /// Course shown by the popup, read by the leaderboards opened from it.
    /// </summary>
    public CourseInfo CurrentFocusMenuCourseInfo { get; set; }

    /// <summary>
    /// True from Open until Close.
    /// </summary>
    public bool IsOpened
    {
        get { return _isOpened; }
    }

    /// <summary>
    /// Shows the course in the popup; with setDataToTransientDataManager it becomes the current
    /// course, whose map Travel shows.
    /// </summary>
    public void InitInfo(CourseInfo courseInfo, bool keepCurrentCourseSelected, bool setDataToTransientDataManager)
    {
        if (setDataToTransientDataManager)
        {
            UnityService<TransientDataManager>.Instance.CurrentCourseIndex = courseInfo.CourseNumber - 1;
            UnityService<TransientDataManager>.Instance.CurrentCourseInfo = courseInfo;
        }
        CurrentFocusMenuCourseInfo = courseInfo;
        CourseItem.Owner = this;
        CourseItem.InitInfo(courseInfo, keepCurrentCourseSelected, setDataToTransientDataManager);
        CourseItem.UpdateCourseImage();
    }

    /// <summary>
    /// Remembers the course the map shows, to tell a change of course from a return to it.
    /// </summary>
    public void InitLastCourseInfoIndex(CourseInfo courseInfo)
    {
        _lastCourseInfoIndex = courseInfo.CourseNumber - 1;
    }

    /// <summary>
    /// True when the item's course is not the one the map shows.
    /// </summary>
    public bool IsCurrentCourseIndexChange(CourseSelectItem item)
    {
        return item.CourseIndex != _lastCourseInfoIndex;
    }

    /// <summary>
    /// Goes to the map of the item's course. With changeCourse the course becomes the current one
    /// (and the last selected of the profile); the other flags are the map's refresh steps. From
    /// the main menu the map context is entered instead, which refreshes it whole.
    /// </summary>
    public void RefreshMapData(CourseSelectItem item, bool unlockFirstHole, bool changeCourse, bool updateMapInfo, bool updateScrollingManager, bool updatePictures, bool focusOnLastUnlockHole)
    {
        if (changeCourse)
        {
            _lastCourseInfoIndex = item.CourseIndex;
            UnityService<TransientDataManager>.Instance.CurrentCourseIndex = item.CourseIndex;
            UnityService<TransientDataManager>.Instance.CurrentCourseInfo = item.CourseInfo;
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetLastCourseIndexSelected(item.CourseIndex);
        }

        if (MapMenu.Instance != null)
        {
            MapMenu.Instance.EnteringMap(unlockFirstHole, updateMapInfo, updateScrollingManager, updatePictures, focusOnLastUnlockHole);
        }
        else if (MainMenu.Instance != null)
        {
            MainMenu.Instance.OnCourseSelected();
        }
    }

    /// <summary>
    /// Switches the buttons of the popup and of its course on or off.
    /// </summary>
    public void EnableAllButtonsInMenu(bool enable)
    {
        CourseItem.EnableAllButtonsInMenu(enable);
        PreviousCourseCollider.enabled = enable;
        NextCourseCollider.enabled = enable;
    }

    /// <summary>
    /// Stops clicks behind the popup from leaving it (the tutorial keeps the player on it).
    /// </summary>
    public void DisableBackgroundCollider()
    {
        BackgroundCollider.enabled = false;
    }

    /// <summary>
    /// Click behind the popup: back to the map of the current course, or the main menu's hub.
    /// </summary>
    public void OnBehindPopupClick()
    {
        if (MapMenu.Instance != null)
        {
            RefreshMapData(CourseItem, false, false, false, false, false, false);
        }
        else if (MainMenu.Instance != null)
        {
            MainMenu.Instance.EnableCourseSelectPopupMenu(false);
        }
    }

    /// <summary>
    /// A VIP membership changes the restrictions of the course shown.
    /// </summary>
    public void OnVipPurchased()
    {
        CourseItem.UpdateCourseRestrictionDescription();
    }

    /// <summary>
    /// Arrow to the previous course (the first wraps to the last).
    /// </summary>
    public void OnPreviousCourseSelected()
    {
        ShowCourseAtOffset(-1);
    }

    /// <summary>
    /// Arrow to the next course (the last wraps to the first).
    /// </summary>
    public void OnNextCourseSelected()
    {
        ShowCourseAtOffset(1);
    }

    private void ShowCourseAtOffset(int offset)
    {
        CourseInfo[] courses = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses;
        int index = (CurrentFocusMenuCourseInfo.CourseNumber - 1 + offset + courses.Length) % courses.Length;
        InitInfo(courses[index], true, false);
    }

    /// <summary>
    /// Shows the popup, scaling it in; once it is in, the tutorial's step that waits for it (the
    /// clubhouse to buy) plays.
    /// </summary>
    public void Open()
    {
        _isOpened = true;
        gameObject.SetActive(true);
        BackgroundCollider.enabled = true;
        transform.localScale = Vector3.zero;
        HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(TransitionEaseOpen).OnComplete(() =>
        {
            if (NFtueManager.Instance.InFtue)
            {
                NFtueManager.Instance.ExecuteTutorial("BuyClubhouse");
            }
        }));
    }

    /// <summary>
    /// Scales the popup out, then hides it.
    /// </summary>
    public void Close()
    {
        _isOpened = false;
        HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() =>
        {
            if (!_isOpened)
            {
                gameObject.SetActive(false);
            }
        }));
    }
}
