/// <summary>
/// Message contracts: listeners register one callback per message name, messages expose an integer
/// hash and text, and a group tied to one hash holds listeners and dispatches messages.
/// </summary>
public delegate void MessageListenerCallback(IMessage message);

public interface IMessageListener
{
    void RegisterMessage(string message, MessageListenerCallback callback);
    void UnRegisterMessage(string message);
	void UnRegisterAllMessages();

    void OnMessage(IMessage message);
}

public interface IMessage
{
    int MessageHash { get; }
    string ToText();
}

public interface IMessageListenerGroup
{
    int MessageHash { get; }
    void AddListener(IMessageListener messageListener);
	void RemoveListener(IMessageListener messageListener);
	void ClearListeners(IMessageListener messageListener);
	void DispatchMessage(IMessage message);
}
