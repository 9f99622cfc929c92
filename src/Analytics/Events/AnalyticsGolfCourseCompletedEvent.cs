
namespace Analytics.Events
{
    [AnalyticsName ("golfCourseCompleted")]
    public class GolfCourseCompleted : BaseEvent
    {
        public enum Result
        {
            /// <summary>
            /// The numeric value is what is sent in courseCompleted, 0 or 1.
            /// </summary>
            NotCompleted = 0,
            Completed
        }

        /// <summary> 
        /// Whether the course was completed or not
        /// EnumName: Boolean
        /// Constants: 1 - was completed, 0 - was not completed
        /// </summary>
        [AnalyticsName ("courseCompleted")]
        public int CourseCompleted;
        
        /// <summary>
        /// The displayed name of the course the user completed
        /// </summary>
        [AnalyticsName ("courseName")]
        public string CourseName;
        
        /// <summary>
        /// The ID of the course the user completed
        /// </summary>
        [AnalyticsName ("courseId")]
        public string CourseId;
        
        /// <summary>
        /// The user's score (number of strokes) for this hole
        /// </summary>
        [AnalyticsName ("courseScore")]
        public int CourseScore;
        
        /// <summary>
        /// Which number hole of this course the user just completed (1-18)
        /// This should never be sent less than 1 of omitted.
        /// </summary>
        [AnalyticsName ("holeNumber")]
        public string holeNumber;
        
        /// <summary>
        /// The par value of the hole the user just completed
        /// EnumName: ParType
        /// Constants: 1, 2, 3, 4, 5, 6
        /// </summary>
        [AnalyticsName ("holePar")]
        public int HolePar;
        
        /// <summary>
        /// The ID of the match or '0'/'-1' if it doesn't apply
        /// </summary>
        [AnalyticsName ("matchId")]
        public string MatchId;
        
        /// <summary>
        /// The number of points the user earned or '-1' if it doesn't apply
        /// </summary>
        [AnalyticsName ("matchPoints")]
        public int MatchPoints;
        
        /// <summary>
        /// The type of match (Daily/WeeklyLeague)
        /// EnumName: matchType
        /// Constants: "versus', 'career', 'practice', 'daily', 'weekly'
        /// </summary>
        [AnalyticsName ("matchType")]
        public string MatchType;
        
        /// <summary>
        /// The level of the user when the event was sent
        /// </summary>
        [AnalyticsName ("userLevel")]
        public int UserLevel;

        /// <summary>
        /// The minimum wind of the hole the user just completed
        /// </summary>
        [AnalyticsName ("windLowLimit")]
        public float WindLowLimit;
        
        /// <summary>
        /// The maximum wind of the hole the user just completed
        /// </summary> 
        [AnalyticsName ("windMaxLimit")]
        public float WindMaxLimit;
    }
}

/// <summary>
/// Fills every field from the current level state; the caller creates the event.
/// </summary>
public static class GolfCourseCompletedExtensions
{
    public static Analytics.Events.GolfCourseCompleted InitFromCurrentLevel(this Analytics.Events.GolfCourseCompleted e, 
        Analytics.Events.GolfCourseCompleted.Result courseOutcome, 
        TransientDataManager transientData, 
        ScoreManager scoreData, 
        AmbianceManager ambianceData,
        PersistentManager persistentData)
    {
        e.CourseCompleted = (int)courseOutcome;
        e.CourseId = transientData.CurrentCourseId();
        e.CourseName = transientData.CurrentCourseInfo.CourseThemeName;
        // Holds the value of FromParForLevel, which by its name is relative to par and not a raw
        // stroke count.
        e.CourseScore = scoreData.FromParForLevel;
        // Actually it's not holeNumber but holeIndex but the server expects holeNumber and keeps logs indicating it's holeNumber so as long as it doesn't break anything leave it the way it is.
		e.holeNumber = transientData.CurrentLevelInfo.GetDisplayIndexForCurrentHole().ToString();
        e.HolePar = transientData.CurrentLevelInfo.Par;
        // An empty or null match id is sent as "-1".
        e.MatchId = string.IsNullOrEmpty(transientData.CurrentJoiningMatchId) ? "-1" : transientData.CurrentJoiningMatchId;
        e.MatchPoints = scoreData.PointsForLevel;
        // Sent as the enum name, so renaming a GameMode value changes the data sent.
        e.MatchType = transientData.CurrentGameMode.ToString();
        e.UserLevel = persistentData.ProfilePlayerStats.GetRankLevel();
        // The wind limits are converted to kilometres per hour before sending.
        e.WindLowLimit = UnitConvertor.ToKPH(ambianceData.CurrentWind.CurrentMinWindForce);
        e.WindMaxLimit = UnitConvertor.ToKPH(ambianceData.CurrentWind.CurrentMaxWindForce);

        return e;
    }
}
