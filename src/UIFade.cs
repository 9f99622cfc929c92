/*
 * Gives this UITexture its own copy of FadeMat, so editing it leaves the shared asset unchanged.
 */
using UnityEngine;

public class UIFade : MonoBehaviour
{
    public Material FadeMat;

    public void Start ()
    {
        Material theMat=(Material)Instantiate(FadeMat);
        this.GetComponent<UITexture>().material=theMat;
    }
}
