// Stand-in for the game's server: players, their info and their friends.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class PlayerHandlers
    {
        private readonly ServerState _state;

        public PlayerHandlers(ServerState state)
        {
            _state = state;
        }

        /// <summary>
        /// GET /players/{id}: the player's info; 404 for a player the server has not seen.
        /// </summary>
        public ServerReply GetPlayer(ServerRequest request)
        {
            ServerPlayer player;
            if (!_state.Players.TryGetValue(request.Path("id"), out player))
            {
                return ServerReply.Error(404, "Unknown player.");
            }
            return ServerReply.Ok(player.ToJson());
        }

        /// <summary>
        /// POST /players {id, name, avatarImageUrl}: stores the info; a player without id gets a new
        /// one. Answers the stored player.
        /// </summary>
        public ServerReply UpdatePlayer(ServerRequest request)
        {
            string id = request.BodyString("id");
            if (string.IsNullOrEmpty(id))
            {
                id = _state.NewId("player");
            }

            ServerPlayer player = _state.GetOrCreatePlayer(id);
            if (request.Body["name"] != null)
            {
                player.Name = request.BodyString("name");
            }
            if (request.Body["avatarImageUrl"] != null)
            {
                player.AvatarImageUrl = request.BodyString("avatarImageUrl");
            }
            return ServerReply.Ok(player.ToJson());
        }

        /// <summary>
        /// GET /players/{id}/profile: {"profiles": {name: the part's JSON as a string}}; empty for a
        /// player with no online profile.
        /// </summary>
        public ServerReply GetProfile(ServerRequest request)
        {
            ServerPlayer player = _state.GetOrCreatePlayer(request.Path("id"));
            JsonObject profiles = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> part in player.Profiles)
            {
                profiles[part.Key] = part.Value.ToJsonString();
            }
            return ServerReply.Ok(new JsonObject { ["profiles"] = profiles });
        }

        /// <summary>
        /// PUT /players/{id}/profile {"profiles": {name: JSON string}}: stores each part given.
        /// </summary>
        public ServerReply SaveProfile(ServerRequest request)
        {
            ServerPlayer player = _state.GetOrCreatePlayer(request.Path("id"));
            JsonObject profiles = request.Body["profiles"] as JsonObject;
            if (profiles != null)
            {
                foreach (KeyValuePair<string, JsonNode> part in profiles)
                {
                    player.Profiles[part.Key] = JsonNode.Parse(part.Value.GetValue<string>());
                }
            }
            return ServerReply.Ok(new JsonObject());
        }

        /// <summary>
        /// GET /players/{id}/friends?profile=P: {"result": [friend info with "state", the friend's
        /// saved profile part P when there is one]}.
        /// </summary>
        public ServerReply GetFriends(ServerRequest request)
        {
            ServerPlayer player;
            if (!_state.Players.TryGetValue(request.Path("id"), out player))
            {
                return ServerReply.Error(404, "Unknown player.");
            }

            string profile = request.QueryValue("profile");
            JsonArray result = new JsonArray();
            foreach (string friendId in player.Friends)
            {
                ServerPlayer friend = _state.GetOrCreatePlayer(friendId);
                JsonObject item = friend.ToJson();
                JsonNode state;
                if (friend.Profiles.TryGetValue(profile, out state))
                {
                    item["state"] = state.DeepClone();
                }
                result.Add(item);
            }
            return ServerReply.Ok(new JsonObject { ["result"] = result });
        }
    }
}
