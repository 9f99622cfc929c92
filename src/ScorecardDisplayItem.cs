/*
 * Holds the labels for one scorecard row: hole, par, and both players' scores and points.
 */
using UnityEngine;

public class ScoreCardDisplayItem : MonoBehaviour 
{ 
    #region Inspector   
    public UILabel HoleNumber;
    public UILabel Par;
    public UILabel Score;
    public UILabel Pts;
    public UILabel FriendScore;
    public UILabel FriendPts;
    #endregion
}
