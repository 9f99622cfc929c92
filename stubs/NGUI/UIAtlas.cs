// Stand-in for NGUI: UIAtlas, a sprite atlas (its replacement; nothing is drawn).
using UnityEngine;

/// <summary>
/// An atlas of sprites, which can point at another atlas that replaces it.
/// </summary>
public class UIAtlas : MonoBehaviour
{
    /// <summary>
    /// Atlas used in this one's place.
    /// </summary>
    public UIAtlas replacement;
}
