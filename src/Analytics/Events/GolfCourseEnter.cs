using UnityEngine;

namespace Analytics.Events
{
    /// <summary>
    /// Holds the same course fields as golfCourseCompleted, without the score or outcome.
    /// </summary>
    [AnalyticsName ("golfCourseEnter")]
    public class GolfCourseEnter : BaseEvent
    {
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
        /// Which number hole of this course the user just completed (1-18)
        /// </summary> 
        [AnalyticsName ("holeNumber")]
        public string HoleNumber;
        
        /// <summary>
        /// The par value of the hole the user just completed
        /// EnumName: ParType
        /// Constants: 3, 4, 5, 6
        /// </summary>
        [AnalyticsName ("holePar")]
        public int HolePar;
        
        /// <summary>
        /// The ID of the match or '0'/'-1' if it doesn't apply
        /// </summary>
        [AnalyticsName ("matchId")]
        public string MatchId;
        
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
