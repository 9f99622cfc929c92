// Stand-in for the game's server: the push server's subscribers, their event subscriptions and triggered events.
using System.Text.Json.Nodes;

namespace GameServer
{
    public class PushHandlers
    {
        private readonly ServerState _state;

        public PushHandlers(ServerState state)
        {
            _state = state;
        }

        /// <summary>
        /// POST /push/subscribers {proto, token, badge}: one subscriber per device token.
        /// </summary>
        public ServerReply Subscribe(ServerRequest request)
        {
            string token = request.BodyString("token");
            if (string.IsNullOrEmpty(token))
            {
                return ServerReply.Error(400, "A subscriber needs a token.");
            }

            ServerSubscriber subscriber = null;
            foreach (ServerSubscriber known in _state.Subscribers.Values)
            {
                if (known.Token == token)
                {
                    subscriber = known;
                }
            }
            if (subscriber == null)
            {
                subscriber = new ServerSubscriber { Id = _state.NewId("subscriber"), Token = token };
                _state.Subscribers.Add(subscriber.Id, subscriber);
            }
            return ServerReply.Ok(new JsonObject { ["subscriberId"] = subscriber.Id });
        }

        /// <summary>
        /// PUT /push/subscribers/{id} {badge}.
        /// </summary>
        public ServerReply UpdateSubscriber(ServerRequest request)
        {
            ServerSubscriber subscriber;
            if (!_state.Subscribers.TryGetValue(request.Path("id"), out subscriber))
            {
                return ServerReply.Error(404, "Unknown subscriber.");
            }

            int badge;
            if (int.TryParse(request.BodyString("badge"), out badge))
            {
                subscriber.Badge = badge;
            }
            return ServerReply.Ok(new JsonObject { ["subscriberId"] = subscriber.Id, ["badge"] = subscriber.Badge });
        }

        /// <summary>
        /// POST /push/subscribers/{id}/subscriptions/{event}.
        /// </summary>
        public ServerReply SubscribeToEvent(ServerRequest request)
        {
            ServerSubscriber subscriber;
            if (!_state.Subscribers.TryGetValue(request.Path("id"), out subscriber))
            {
                return ServerReply.Error(404, "Unknown subscriber.");
            }

            subscriber.Events.Add(request.Path("event"));
            return ServerReply.Ok(new JsonObject { ["subscriberId"] = subscriber.Id, ["event"] = request.Path("event") });
        }

        /// <summary>
        /// POST /push/event/{event} {msg, sound}: queues the message for every subscriber of the
        /// event and answers how many it reached.
        /// </summary>
        public ServerReply TriggerEvent(ServerRequest request)
        {
            string eventName = request.Path("event");
            int delivered = 0;
            foreach (ServerSubscriber subscriber in _state.Subscribers.Values)
            {
                if (subscriber.Events.Contains(eventName))
                {
                    subscriber.Messages.Add(new JsonObject { ["event"] = eventName, ["msg"] = request.BodyString("msg"), ["sound"] = request.BodyString("sound") });
                    delivered++;
                }
            }
            return ServerReply.Ok(new JsonObject { ["event"] = eventName, ["delivered"] = delivered });
        }
    }
}
