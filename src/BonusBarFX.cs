using UnityEngine;

/// <summary>
/// The glow that plays at the end of a gear bonus bar of the gear up menu. SetPosition puts it at
/// the bar's value (0 to 1) along the bar's length.
/// </summary>
public class BonusBarFX : MonoBehaviour
{
    #region Inspector
    public GameObject FX;
    /// <summary>
    /// Local x of the bar's start and end.
    /// </summary>
    public float BarStartX;
    public float BarEndX = 1f;
    #endregion

    public void SetPosition(float barValue)
    {
        Vector3 position = FX.transform.localPosition;
        FX.transform.localPosition = new Vector3(Mathf.Lerp(BarStartX, BarEndX, barValue), position.y, position.z);
    }

    public void PlayFX()
    {
        FX.SetActive(true);
    }

    public void StopFX()
    {
        FX.SetActive(false);
    }
}
