using UnityEngine;

/// <summary>
/// The credits of the settings menu: while enabled, they scroll up at Speed and start over past
/// EndY.
/// </summary>
public class CreditsRoll : MonoBehaviour
{
    #region Inspector
    public float Speed = 40f;
    public float StartY;
    public float EndY = 2000f;
    #endregion

    private void OnEnable()
    {
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(position.x, StartY, position.z);
    }

    private void Update()
    {
        Vector3 position = transform.localPosition;
        float y = position.y + Speed * Time.deltaTime;
        transform.localPosition = new Vector3(position.x, y > EndY ? StartY : y, position.z);
    }
}
