using UnityEngine;

/// <summary>
/// The currency display of a menu (laid out in its scene).
/// </summary>
public class CurrencyWidget : MonoBehaviour
{
}
