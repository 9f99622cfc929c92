/*
 * Maps message strings to callbacks, can remove one or all mappings, and receives messages.
 */
namespace VelsaTiaGolf.Messages
{
    public interface IMessageListener
    {
        void RegisterMessage(string message, MessageListenerCallback callback);
        void UnRegisterMessage(string message);
        void UnRegisterAllMessages();
        void OnMessage(IMessage message);
    }
}
