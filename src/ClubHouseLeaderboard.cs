using UnityEngine;

/// <summary>
/// The leaderboard panel of the clubhouse menu (laid out in its scene).
/// </summary>
public class ClubHouseLeaderboard : MonoBehaviour
{
}
