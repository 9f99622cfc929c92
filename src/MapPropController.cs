/*
 * Holds editor-assigned references to a map prop's sprite and shadow.
 */
using UnityEngine;

public class MapPropController : MonoBehaviour
{
    public UISprite PropSprite;
    public UISprite ShadowSprite;

}
