/*
 * Holds the label references for one leaderboard row: rank, player name, score, points and stars.
 * OnDestroy clears them.
 */
using UnityEngine;

public class LeaderboardDisplayItem : MonoBehaviour
{
    public UILabel Rank;
    public UILabel PlayerName;
    public UILabel CourseScore;
    public UILabel CoursePoints;
    public UILabel CourseStars;

    public void OnDestroy()
    {
        Rank = null;
        PlayerName = null;
        CourseScore = null;
        CoursePoints = null;
        CourseStars = null;
    }
}
