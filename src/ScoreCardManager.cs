/*
 * Fills the scorecard screen for the current course once, from Start. Labels are found by
 * searching the scene for UILabels named with "idForHole", "scoreForHole" or "parForHole" and
 * sorted by name, so index i lines up with the course's level i. The course is picked by localized
 * name, then per-hole number, par and score are written and totals summed. Start's order matters:
 * the label lists must exist before InitCourseInfos writes into them, and the totals read the
 * course it picks.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ScoreCardManager : MonoBehaviour
{
    public MapLevelController MapInfo;
    public UILabel CourseName;
    public UILabel Par;
    public UILabel Yards;
    public Vector3 HolePosition;
    public UILabel LevelNumber;
    public UILabel ScoreName;
    public UILabel TotalPar;
    public UILabel TotalScore;
    
    private List<UILabel> _NumberForLevelID;
    private List<UILabel> _ParForLevelID;
    private List<UILabel> _ScoreForLevelID;
    /// <summary>
    /// Totals grow with += and start at zero, so they are correct only for the single pass Start
    /// makes.
    /// </summary>
    private int _totalPar = 0;
    private int _totalScore = 0;

    private CourseInfo _currentCourse = null;

    protected void Start()
    {
        Initialize(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
        FeedNumberForHoleID();
        FeedScoreForHoleID();
        FeedParForHoleID();
        InitCourseInfos();
        UpdateTotalPar();
        UpdateTotalScore();
    }
   
    public void Initialize(LevelInfo levelInfo)
    {
        MapInfo.BasicUpdateLevelInfo(levelInfo);

        CourseName.text = Localization.instance.Get(levelInfo.CourseName);
        Par.text = Localization.instance.Get("id_common_par") + " " + levelInfo.Par;
        Yards.text = UnitConvertor.ToBigUnitDistanceLongString(levelInfo.GetDistanceFromTeePosition(levelInfo.GetTeePosition()), "F0");
        ScoreName.text = ScoreManager.Instance.FinalScoreForLevel.ToString();
    }

    private void InitCourseInfos()
    {
        foreach (CourseInfo course in GameProgressionMapSettings.Instance.Courses)
        {
            // The first course whose localized name is contained in the current level's localized
            // course name wins, so a short name inside a longer one can match first.
            if (Localization.instance.Get(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.CourseName).Contains(Localization.instance.Get(course.CourseName)))
            {
                _currentCourse = course;
                break;
            }
        }

        if (_currentCourse == null)
        {
            Debug.LogError(" Current course doesn't exist ");
            return;
        }

        // Each label list needs at least as many entries as the course has levels, or indexing
        // throws.
        for (int i = 0; i < _currentCourse.Levels.Count; i++)
        {
            _NumberForLevelID[i].text = _currentCourse.Levels[i].LevelNumber.ToString();
            _ParForLevelID[i].text = _currentCourse.Levels[i].Par.ToString();
            _ScoreForLevelID[i].text = _currentCourse.Levels[i].PlayerScore.ToString();
        }
    }

    private void UpdateTotalPar()
    {
        for (int i = 0; i < _currentCourse.Levels.Count; i++)
        {
            _totalPar += _currentCourse.Levels[i].Par;
        }
        TotalPar.text = _totalPar.ToString();
    }

    private void UpdateTotalScore()
    {
        for (int i = 0; i < _currentCourse.Levels.Count; i++)
        {
            _totalScore += _currentCourse.Levels[i].PlayerScore;
        }
        TotalScore.text = _totalScore.ToString();
    }

    /// <summary>
    /// Drops the label references gathered from the scene.
    /// </summary>
    protected void OnDestroy()
    {
        if (_NumberForLevelID != null)
        {
            _NumberForLevelID.Clear();
            _NumberForLevelID = null;
        }

        if(_ParForLevelID != null)
        {
            _ParForLevelID.Clear();
            _ParForLevelID = null;
        }

        if(_ScoreForLevelID != null)
        {
            _ScoreForLevelID.Clear();
            _ScoreForLevelID = null;
        }
    }

   private void FeedNumberForHoleID()
   {
        _NumberForLevelID = new List<UILabel>();
        FeedAndSortList(ref _NumberForLevelID, "idForHole");
   }

   private void FeedScoreForHoleID()
   {
        _ScoreForLevelID = new List<UILabel>();
        FeedAndSortList(ref _ScoreForLevelID, "scoreForHole");
    }

   private void FeedParForHoleID()
   {
        _ParForLevelID = new List<UILabel>();
        FeedAndSortList(ref _ParForLevelID, "parForHole");
   }

   private void FeedAndSortList(ref List<UILabel> list, string keyWord)
   {
        // FindObjectsOfType returns only active objects, so labels on inactive objects are never
        // found.
        UILabel[] objs = (UILabel[])FindObjectsOfType(typeof(UILabel));
        list = objs.ToList().Where(s => s.name.Contains(keyWord)).ToList();
        // CompareTo compares text, not numbers, so a name ending in 10 sorts before one ending in
        // 2; names need equal-width numbers to keep holes in order.
        list.Sort((c1, c2) => c1.name.CompareTo(c2.name)) ;
   }

}
