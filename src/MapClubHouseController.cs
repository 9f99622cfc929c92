using UnityEngine;

/// <summary>
/// The club house at the end of a course on the map: it stands there once the course's last
/// hole has been played.
/// </summary>
public class MapClubHouseController : MonoBehaviour
{
    /// <summary>
    /// Shows or hides the club house.
    /// </summary>
    public void EnableClubhouse(bool enable)
    {
        gameObject.SetActive(enable);
    }

    /// <summary>
    /// Shows the club house when the last hole of the current course has a best score, hides it
    /// otherwise.
    /// </summary>
    public void ClubHouseRefresh()
    {
        CourseInfo course = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(UnityService<TransientDataManager>.Instance.CurrentCourseIndex);
        int lastLevelNumber = course.Levels[course.Levels.Count - 1].LevelNumber;
        EnableClubhouse(UnityService<PersistentManager>.Instance.ProfilePlayerScore.GetBestLevelShots(lastLevelNumber) > 0);
    }
}
