using UnityEngine;

/// <summary>
/// A value shown by a debug menu page.
/// </summary>
public class UIValue : MonoBehaviour
{
    public UILabel ValueLabel;

    public void SetValue(string value)
    {
        ValueLabel.text = value;
    }
}
