/*
 * Ties Swrve in-app messages to the game. Showing a message pauses the simulation, if one exists,
 * and blocks game input; dismissing it releases the blocker and resumes the simulation, undoing
 * OnShow in reverse order.
 */
using UnityEngine;
using Swrve.Messaging;

public class SwrveCustomMessageListener : ISwrveMessageListener
{
    public void OnShow(SwrveMessageFormat format)
    {
        if (ManagerSingleton<SimulationManager>.Instance != null)
        {
            ManagerSingleton<SimulationManager>.Instance.Pause();
        }

        InputBlocker.Instance.Activate();
    }

    public void OnShowing(SwrveMessageFormat format)
    {
        // This is here so that the touch->mouse translation works with the display
        Input.simulateMouseWithTouches = true;
    }

    public void OnDismiss(SwrveMessageFormat format)
    {
        InputBlocker.Instance.Deactivate();

        if (ManagerSingleton<SimulationManager>.Instance != null)
        {
            ManagerSingleton<SimulationManager>.Instance.Resume();
        }
    }
}
