using UnityEngine;

/// <summary>
/// The progression panel of the clubhouse menu (laid out in its scene).
/// </summary>
public class ClubHouseProgressionItem : MonoBehaviour
{
}
