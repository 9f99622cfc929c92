using UnityEngine;

/// <summary>
/// The marker over the flag shown while the player picks a shot.
/// </summary>
public class FlagFeedback : ManagerSingleton<FlagFeedback>
{
    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
