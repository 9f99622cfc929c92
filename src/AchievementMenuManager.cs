using UnityEngine;

/// <summary>
/// The achievements page of the My Golfer menu; it knows the menu it belongs to.
/// </summary>
public class AchievementMenuManager : MonoBehaviour
{
    /// <summary>
    /// The My Golfer menu holding the page.
    /// </summary>
    public MyGolferMenu MyGolferMenu;
}
