/*
 * Provides a publish-subscribe bus keyed by message name. MessageManager maps each name's hash to
 * a MessageListenerGroup. A MessageListener joins groups through the manager and keeps its own
 * multicast callback for each hash. Dispatching a name builds a Message, finds the group for its
 * hash and calls OnMessage on each listener in it, which invokes that listener's callbacks for the
 * hash. Names whose string hashes are equal share one group and one callback entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Message : IMessage
{
	private int _messageHash = 0;
	private string _message = string.Empty;

	public Message(string message)
	{
		_message = message;
		_messageHash = GetMessageHash(message);
	}

	public int MessageHash
	{
		get{return _messageHash;}
	}

	public static int GetMessageHash(string message)
	{
		// A null message throws NullReferenceException here, so every name-based entry point needs
		// a non-null name.
		int messageHash = message.GetHashCode();
		return messageHash;
	}

	public string ToText()
	{
		return _messageHash + ": " + _message;
	}
}

public class MessageListener : IMessageListener
{
	private Dictionary<int, MessageListenerCallback> _messagesCallbacksDictionary = new Dictionary<int, MessageListenerCallback>();

	public MessageListener()
	{
	}

	~MessageListener()
	{
		UnRegisterAllMessages();
	}

	public void RegisterMessage(string message, MessageListenerCallback callback)
	{
		// The group ignores a listener it already holds, but the callback below is still added.
		int messageHash = UnityService<MessageManager>.Instance.AddListener(this, message);
		if (callback != null)
		{
			MessageListenerCallback messageListenerCallback = null;
			_messagesCallbacksDictionary.TryGetValue(messageHash, out messageListenerCallback);
			if (messageListenerCallback == null)
			{
				messageListenerCallback = new MessageListenerCallback(callback);
				_messagesCallbacksDictionary.Add(messageHash, messageListenerCallback);
			}
			else
			{
				// Delegates are immutable, so the combined delegate must be stored back. A
				// callback registered twice is combined twice and runs twice per message.
				messageListenerCallback += callback;
				_messagesCallbacksDictionary[messageHash] = messageListenerCallback;
			}
		}
	}

	public void RegisterMessage(string[] messageArray, MessageListenerCallback callback)
	{
		foreach(string message in messageArray)
		{
			if(!string.IsNullOrEmpty(message))
			{
				RegisterMessage(message, callback);
			}
		}
	}

	public void UnRegisterMessage(string message)
	{
		// Also drops this listener's callbacks for the message, so registering it again starts
		// with only the new callback.
		UnityService<MessageManager>.Instance.RemoveListener(this, message);
		_messagesCallbacksDictionary.Remove(Message.GetMessageHash(message));
	}

	public void UnRegisterAllMessages()
	{
		// Only the group memberships are removed; the callbacks dictionary is kept, so registering
		// a message again adds to the old callbacks.
		UnityService<MessageManager>.Instance.RemoveListener(this);
	}

	public void OnMessage(IMessage message)
	{
		MessageListenerCallback messageListenerCallback = null;
		_messagesCallbacksDictionary.TryGetValue(message.MessageHash, out messageListenerCallback);
		// A listener with no callback for the hash does nothing.
		if (messageListenerCallback != null)
		{
			messageListenerCallback(message);
		}
	}
}


public class MessageListenerGroup : IMessageListenerGroup
{
	private Message _groupMessage = null;

	private List<IMessageListener> _messageListenersList = new List<IMessageListener>();

	public MessageListenerGroup(Message message)
	{
		_groupMessage = message;
	}

	public int MessageHash
	{
		get { return _groupMessage.MessageHash; }
	}

	public void AddListener(IMessageListener messageListener)
	{
		// Duplicates are detected with IndexOf, so a listener is held at most once per group.
		if (_messageListenersList.IndexOf(messageListener) == -1)
		{
			_messageListenersList.Add(messageListener);
		}
	}

	public void RemoveListener(IMessageListener messageListener)
	{
		_messageListenersList.Remove(messageListener);
	}

	/// <summary>
	/// The argument is unused; every listener is removed.
	/// </summary>
	public void ClearListeners(IMessageListener messageListener)
	{
		_messageListenersList.Clear();
	}

	public void DispatchMessage(IMessage message)
	{
		// A callback that adds or removes listeners in this group during dispatch changes the list
		// under the foreach, which throws InvalidOperationException.
		foreach(IMessageListener messageListener in _messageListenersList)
		{
			if(messageListener != null)
			{
				messageListener.OnMessage(message);
			}
		}
	}
}

public class PooledGameObjectMessageListener : PooledGameObject
{
	private MessageListener _messageListener = new MessageListener();

	public PooledGameObjectMessageListener() : base()
	{}

	public void RegisterMessage(string message, MessageListenerCallback callback)
	{
		_messageListener.RegisterMessage(message, callback);
	}

	public void UnRegisterMessage(string message)
	{
		_messageListener.UnRegisterMessage(message);
	}

	public void UnRegisterAllMessages()
	{
		// Same effect as the wrapped listener's UnRegisterAllMessages: group memberships are
		// removed and callbacks stay.
		UnityService<MessageManager>.Instance.RemoveListener(_messageListener);
	}
}

public class MessageManager : UnityService<MessageManager>
{
	private Dictionary<int, IMessageListenerGroup> _messageListenerGroupsDictionary = new Dictionary<int, IMessageListenerGroup>();

	public MessageManager()
	{
	}

	public int AddListener(IMessageListener messageListener, string message)
	{
		int messageHash = Message.GetMessageHash(message);
		IMessageListenerGroup messageListenerGroup = null;
		_messageListenerGroupsDictionary.TryGetValue(messageHash, out messageListenerGroup);
		// A group is created on the first registration for a hash and is never removed, even when
		// empty.
		if(messageListenerGroup == null)
		{
			messageListenerGroup = new MessageListenerGroup(new Message(message));
			_messageListenerGroupsDictionary.Add(messageHash, messageListenerGroup);
		}
		messageListenerGroup.AddListener(messageListener);
		return messageHash;
	}

	public void RemoveListener(IMessageListener messageListener, string message)
	{
		int messageHash = Message.GetMessageHash(message);
		IMessageListenerGroup messageListenerGroup = null;
		_messageListenerGroupsDictionary.TryGetValue(messageHash, out messageListenerGroup);
		if (messageListenerGroup != null)
		{
			messageListenerGroup.RemoveListener(messageListener);
		}
	}

	public void RemoveListener(IMessageListener messageListener)
	{
		foreach(KeyValuePair<int, IMessageListenerGroup> idAndMessageListenerGroup in _messageListenerGroupsDictionary)
		{
			idAndMessageListenerGroup.Value.RemoveListener(messageListener);
		}
	}

	public void ClearListeners(IMessageListener messageListener)
	{
		// Drops all groups and ignores the argument. Listeners keep their callbacks but get no
		// messages until they register again.
		_messageListenerGroupsDictionary.Clear();
	}

	public void DispatchMessage(string[] messageNameArray)
	{
		if(messageNameArray != null)
		{
			foreach(string messageName in messageNameArray)
			{
				if(!string.IsNullOrEmpty(messageName))
				{
					DispatchMessage(messageName);
				}
			}
		}
	}

	public void DispatchMessage(string messageName)
	{
		// Null or empty names are ignored; each dispatch builds a new Message to carry the hash.
		if (!string.IsNullOrEmpty(messageName))
		{
			Message message = new Message(messageName);
			DispatchMessage(message);
		}
	}

	public void DispatchMessage(IMessage message)
	{
		IMessageListenerGroup messageListenerGroup = null;
		_messageListenerGroupsDictionary.TryGetValue(message.MessageHash, out messageListenerGroup);
		if(messageListenerGroup != null)
		{
			messageListenerGroup.DispatchMessage(message);
		}
	}
}
