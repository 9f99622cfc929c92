// Stand-in for NGUI: UIButtonMessage, which sends a message when its object is clicked.
using UnityEngine;

/// <summary>
/// When its GameObject is clicked, sends <see cref="functionName"/> to <see cref="target"/>
/// (or, without a target, to its own GameObject).
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
    /// <summary>
    /// Object that gets the message; its own GameObject when null.
    /// </summary>
    public GameObject target;

    /// <summary>
    /// Name of the method called on the target.
    /// </summary>
    public string functionName;

    private void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
            return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
