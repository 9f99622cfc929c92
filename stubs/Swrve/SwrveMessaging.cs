// Stand-in for the Swrve SDK's in-app messaging (Swrve.Messaging): no message is ever shown here.
namespace Swrve.Messaging
{
    /// <summary>
    /// A point on screen.
    /// </summary>
    public struct Point
    {
        /// <summary>The horizontal position.</summary>
        public int X;
        /// <summary>The vertical position.</summary>
        public int Y;

        /// <summary>
        /// Makes a point.
        /// </summary>
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// An in-app message.
    /// </summary>
    public class SwrveMessage
    {
        /// <summary>How much the app behind the message is dimmed.</summary>
        public float BackgroundAlpha = 1f;
        /// <summary>The message's scale while it animates.</summary>
        public float AnimationScale = 1f;
    }

    /// <summary>
    /// One layout of an in-app message.
    /// </summary>
    public class SwrveMessageFormat
    {
        /// <summary>The message of this format.</summary>
        public SwrveMessage Message;
        /// <summary>Whether the message is closing.</summary>
        public bool Closing;

        /// <summary>
        /// Sets where the message starts and ends its animation; no message is shown here.
        /// </summary>
        public void Init(Point startPoint, Point endPoint)
        {
        }
    }

    /// <summary>
    /// A button of an in-app message.
    /// </summary>
    public class SwrveButton
    {
    }

    /// <summary>
    /// Animates in-app messages.
    /// </summary>
    public interface ISwrveMessageAnimator
    {
        /// <summary>Prepares a message before it is shown.</summary>
        void InitMessage(SwrveMessageFormat format);
        /// <summary>Animates a message each frame.</summary>
        void AnimateMessage(SwrveMessageFormat format);
        /// <summary>Animates a button each frame.</summary>
        void AnimateButton(SwrveButton button);
        /// <summary>Animates a pressed button.</summary>
        void AnimateButtonPressed(SwrveButton button);
        /// <summary>Whether the message has finished closing.</summary>
        bool IsMessageDismissed(SwrveMessageFormat format);
    }

    /// <summary>
    /// Hears when in-app messages are shown and dismissed.
    /// </summary>
    public interface ISwrveMessageListener
    {
        /// <summary>A message is about to be shown.</summary>
        void OnShow(SwrveMessageFormat format);
        /// <summary>A message is being shown.</summary>
        void OnShowing(SwrveMessageFormat format);
        /// <summary>A message was dismissed.</summary>
        void OnDismiss(SwrveMessageFormat format);
    }
}
