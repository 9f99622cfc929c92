using UnityEngine;

/// <summary>
/// The button of today's daily challenge: its number of holes, its restriction and its state
/// (new, in progress or completed).
/// </summary>
public class DailyButton : MonoBehaviour
{
    #region Inspector
    public UILabel HoleCountLabel;
    public UILabel RestrictionLabel;
    /// <summary>
    /// One marker per WWWPlayer.Daily.State, in the enum's order; only the daily's shows.
    /// </summary>
    public GameObject[] StateMarkers;
    #endregion

    public void SetDailyInfo(int numberOfHoles, WWWPlayer.Daily.State state, string restrictionDescription)
    {
        HoleCountLabel.text = numberOfHoles.ToString();
        RestrictionLabel.text = restrictionDescription;
        for (int i = 0; i < StateMarkers.Length; i++)
        {
            StateMarkers[i].SetActive(i == (int)state);
        }
    }
}
