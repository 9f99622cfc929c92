/*
 * Holds listeners under one message hash, with operations to add, remove and clear them and to
 * dispatch messages.
 */
namespace VelsaTiaGolf.Messages
{
    public interface IMessageListenerGroup
    {
        int MessageHash { get; }
        void AddListener(IMessageListener messageListener);
        void RemoveListener(IMessageListener messageListener);
        void ClearListeners(IMessageListener messageListener);
        void DispatchMessage(IMessage message);
    }
}
