/*
 * Implements a string-keyed publish/subscribe system in which message names are reduced to hash
 * codes. MessageManager keeps one MessageListenerGroup per hash; MessageListener.RegisterMessage
 * adds the listener to that group through AddListener and stores its callback under the returned
 * hash. DispatchMessage hashes the name, finds the group and calls OnMessage on each listener in
 * it, which then invokes the callbacks stored for that hash. UnRegisterMessage clears both the
 * group membership and the stored callbacks. PooledGameObjectMessageListener forwards its calls to
 * a MessageListener it owns.
 */
using System;
using System.Collections.Generic;

namespace VelsaTiaGolf.Messages
{
    ////////////////////////////////////////////////////////////////////////

    public class Message : IMessage
    {
        /// <summary>
        /// Cached at construction so MessageHash never rehashes; it is the only key used to match a
        /// message with its group and callbacks.
        /// </summary>
        private int _messageHash;
        private string _message = string.Empty;

        public Message(string message)
        {
            _message = message;
            _messageHash = GetMessageHash(message);
        }

        public int MessageHash
        {
            get
            {
                return _messageHash;
            }
        }

        /// <summary>
        /// Every lookup in this file goes through this hash, so two names with equal hash codes are
        /// treated as the same message; a null name throws here.
        /// </summary>
        public static int GetMessageHash(string message)
        {
            int hashCode = message.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Prefixes the hash, e.g. a name "Start" whose hash is 42 becomes "42: Start".
        /// </summary>
        public string ToText()
        {
            return _messageHash + ": " + _message;
        }
    }

    ////////////////////////////////////////////////////////////////////////

    public class MessageListener : IMessageListener
    {
        /// <summary>
        /// Maps a message hash to the combined delegate of all callbacks this listener registered
        /// for it.
        /// </summary>
        private Dictionary<int, MessageListenerCallback> _messagesCallbacksDictionary = new Dictionary<int, MessageListenerCallback>();

        public MessageListener()
        {
        }

        ~MessageListener()
        {
            // clear our all messages before destroying
            this.UnRegisterAllMessages();
        }

        public void RegisterMessage(string message, MessageListenerCallback callback)
        {
            // The listener joins the manager's group even when callback is null, and the returned
            // hash is the key used below.
            int messageHashCode = UnityService<MessageManager>.Instance.AddListener(this, message);

            if (callback != null)
            {
                MessageListenerCallback listenerCallback;

                this._messagesCallbacksDictionary.TryGetValue(messageHashCode, out listenerCallback);

                // An existing callback for the hash is combined with the new one; registering the
                // same callback twice makes it run twice per dispatch, while the group still holds
                // this listener once.
                if (listenerCallback == null)
                {
                    listenerCallback = new MessageListenerCallback(callback);

                    this._messagesCallbacksDictionary.Add(messageHashCode, listenerCallback);
                }
                else
                {
                    // Delegates are immutable, so += yields a new delegate that must be written
                    // back into the dictionary or the addition is lost.
                    listenerCallback += callback;

                    this._messagesCallbacksDictionary[messageHashCode] = listenerCallback;
                }
            }
        }

        public void RegisterMessage(string[] messageArray, MessageListenerCallback callback)
        {
            foreach (string message in messageArray)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    this.RegisterMessage(message, callback);
                }
            }
        }

        /// <summary>
        /// Removes the listener from the manager and drops its stored callbacks for the message, so
        /// registering it again starts with only the new callback.
        /// </summary>
        public void UnRegisterMessage(string message)
        {
            UnityService<MessageManager>.Instance.RemoveListener(this, message);
            this._messagesCallbacksDictionary.Remove(Message.GetMessageHash(message));
        }

        public void UnRegisterAllMessages()
        {
            UnityService<MessageManager>.Instance.RemoveListener(this);
        }

        public void OnMessage(IMessage message)
        {
            MessageListenerCallback listenerCallback;

            // Looks up by the incoming message's hash; a listener in the group with no callback
            // for that hash ignores the message.
            this._messagesCallbacksDictionary.TryGetValue(message.MessageHash, out listenerCallback);

            if (listenerCallback != null)
            {
                listenerCallback(message);
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////

    public class MessageListenerGroup : IMessageListenerGroup
    {
        private Message _groupMessage;
        private List<IMessageListener> _messageListenersList = new List<IMessageListener>();

        public MessageListenerGroup(Message message)
        {
            _groupMessage = message;
        }

        public int MessageHash
        {
            get
            {
                return _groupMessage.MessageHash;
            }
        }

        public void AddListener(IMessageListener messageListener)
        {
            // IndexOf uses equality, so adding the same listener again leaves one entry and one
            // OnMessage call per dispatch.
            if (_messageListenersList.IndexOf(messageListener) < 0)
            {
                _messageListenersList.Add(messageListener);
            }
        }

        public void RemoveListener(IMessageListener messageListener)
        {
            _messageListenersList.Remove(messageListener);
        }

        public void ClearListeners(IMessageListener messageListener)
        {
            _messageListenersList.Clear();
        }

        public void DispatchMessage(IMessage message)
        {
            // A listener that unregisters while being dispatched changes this list, so a copy of it
            // is iterated.
            foreach (IMessageListener messageListener in _messageListenersList.ToArray())
            {
                if (messageListener != null)
                {
                    messageListener.OnMessage(message);
                }
            }
        }
    }

    ////////////////////////////////////////////////////////////////////////

    public class PooledGameObjectMessageListener : PooledGameObject
    {
        /// <summary>
        /// Each pooled object owns one listener, and that instance is what the manager's groups
        /// hold.
        /// </summary>
        private MessageListener _messageListener = new MessageListener();

        public PooledGameObjectMessageListener()
        {
        }

        public void RegisterMessage(string message, MessageListenerCallback callback)
        {
            this._messageListener.RegisterMessage(message, callback);
        }

        public void UnRegisterMessage(string message)
        {
            this._messageListener.UnRegisterMessage(message);
        }

        public void UnRegisterAllMessages()
        {
            // Removes the inner listener from every group, as
            // MessageListener.UnRegisterAllMessages does.
            UnityService<MessageManager>.Instance.RemoveListener(this._messageListener);
        }
    }

    ////////////////////////////////////////////////////////////////////////

    public class MessageManager : UnityService<MessageManager>
    {
        /// <summary>
        /// One group per message hash; groups are created on the first AddListener and stay even
        /// after their last listener leaves.
        /// </summary>
        private Dictionary<int, IMessageListenerGroup> _messageListenerGroupsDictionary = new Dictionary<int, IMessageListenerGroup>();

        public MessageManager()
        {
        }

        public int AddListener(IMessageListener messageListener, string message)
        {
            int messageHashCode = Message.GetMessageHash(message);

            IMessageListenerGroup messageListenerGroup;

            _messageListenerGroupsDictionary.TryGetValue(messageHashCode, out messageListenerGroup);

            // The first listener for this hash creates the group, storing a Message built from
            // this name.
            if (messageListenerGroup == null)
            {
                messageListenerGroup = new MessageListenerGroup(new Message(message));

                _messageListenerGroupsDictionary.Add(messageHashCode, messageListenerGroup);
            }

            messageListenerGroup.AddListener(messageListener);

            return messageHashCode;
        }

        public void RemoveListener(IMessageListener messageListener, string message)
        {
            int messageHashCode = Message.GetMessageHash(message);

            IMessageListenerGroup messageListenerGroup;

            _messageListenerGroupsDictionary.TryGetValue(messageHashCode, out messageListenerGroup);

            if (messageListenerGroup != null)
            {
                messageListenerGroup.RemoveListener(messageListener);
            }
        }

        public void RemoveListener(IMessageListener messageListener)
        {
            // Walks every group so no membership is missed, whichever messages the listener
            // registered.
            foreach (KeyValuePair<int, IMessageListenerGroup> kvp in _messageListenerGroupsDictionary)
            {
                kvp.Value.RemoveListener(messageListener);
            }
        }

        public void ClearListeners(IMessageListener messageListener)
        {
            _messageListenerGroupsDictionary.Clear();
        }

        public void DispatchMessage(string[] messageNameArray)
        {
            if (messageNameArray != null)
            {
                foreach (string messageName in messageNameArray)
                {
                    if (!string.IsNullOrEmpty(messageName))
                    {
                        this.DispatchMessage(messageName);
                    }
                }
            }
        }

        public void DispatchMessage(string messageName)
        {
            if (!string.IsNullOrEmpty(messageName))
            {
                // A fresh Message is built per dispatch; only its hash has to match the group's,
                // and this instance is what listeners receive.
                Message message = new Message(messageName);

                this.DispatchMessage(message);
            }
        }

        public void DispatchMessage(IMessage message)
        {
            IMessageListenerGroup listenerGroup;

            // With no group for the hash, nothing happens and no error is raised.
            _messageListenerGroupsDictionary.TryGetValue(message.MessageHash, out listenerGroup);

            if (listenerGroup != null)
            {
                listenerGroup.DispatchMessage(message);
            }
        }
    }
}
