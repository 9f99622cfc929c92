using UnityEngine;
using Swrve.Messaging;

/// <summary>
/// Message animator for a static, dimmed message: no movement or scaling, and the message closes as
/// soon as the format reports it is closing.
/// </summary>
public class SwrveCustomMessageAnimator : ISwrveMessageAnimator
{
    public void InitMessage(SwrveMessageFormat format)
    {
        // Overriding default value as this message needs to blur the app contents
        format.Message.BackgroundAlpha = 0.5f;

        // Restoring default value as this message does not scale
        format.Message.AnimationScale = 1f;

        format.Init(new Point(0, 0), new Point(0, 0));
    }

    public void AnimateMessage(SwrveMessageFormat format)
    {
        // Nothing to do here as the message does not need to animate
    }

    public void AnimateButton(SwrveButton button)
    {
        // Nothing to do here as there is no button animation
    }

    public void AnimateButtonPressed(SwrveButton button)
    {
        // Nothing to do here as there is no button animation
    }

    /// <summary>
    /// Dismissal follows the format's Closing flag directly, so there is no exit animation to wait
    /// for.
    /// </summary>
    public bool IsMessageDismissed(SwrveMessageFormat format)
    {
        return format.Closing;
    }
}
