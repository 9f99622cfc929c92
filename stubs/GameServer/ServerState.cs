// Stand-in for the game's server: everything it remembers, in memory, for as long as it runs.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class ServerPlayer
    {
        public string Id;
        public string Name = string.Empty;
        public string AvatarImageUrl = string.Empty;
        public HashSet<string> Friends = new HashSet<string>();

        /// <summary>
        /// Saved profile parts by profile name ("PlayerScore", "PlayerStats"), sent to friends.
        /// </summary>
        public Dictionary<string, JsonNode> Profiles = new Dictionary<string, JsonNode>();

        public JsonObject ToJson()
        {
            return new JsonObject { ["id"] = Id, ["name"] = Name, ["avatarImageUrl"] = AvatarImageUrl };
        }
    }

    public class ServerSubscriber
    {
        public string Id;
        public string Token;
        public int Badge;
        public HashSet<string> Events = new HashSet<string>();
        public List<JsonObject> Messages = new List<JsonObject>();
    }

    public class ServerState
    {
        private int _nextId = 1;

        public Dictionary<string, ServerPlayer> Players = new Dictionary<string, ServerPlayer>();

        /// <summary>
        /// Posted scores by leaderboard id, in posting order: player id to best value.
        /// </summary>
        public Dictionary<string, List<KeyValuePair<string, int>>> Leaderboards = new Dictionary<string, List<KeyValuePair<string, int>>>();

        /// <summary>
        /// Login accounts ("Guest:supportId", "Facebook:userId") to their player id.
        /// </summary>
        public Dictionary<string, string> Accounts = new Dictionary<string, string>();

        /// <summary>
        /// Session cookies to their player id.
        /// </summary>
        public Dictionary<string, string> Sessions = new Dictionary<string, string>();

        public Dictionary<string, ServerSubscriber> Subscribers = new Dictionary<string, ServerSubscriber>();

        /// <summary>
        /// Turn-based matches by id, in creation order; direct notifications by replace token.
        /// </summary>
        public Dictionary<string, ServerMatch> Matches = new Dictionary<string, ServerMatch>();
        public Dictionary<string, JsonObject> DirectNotifications = new Dictionary<string, JsonObject>();

        /// <summary>
        /// The week's dailies, made once per week number.
        /// </summary>
        public int DailiesWeek = -1;
        public JsonArray Dailies;

        /// <summary>
        /// Revision status by client version; versions not listed are "OK".
        /// </summary>
        public Dictionary<string, string> RevisionStatus = new Dictionary<string, string>();

        public string NewId(string prefix)
        {
            return prefix + (_nextId++);
        }

        /// <summary>
        /// The player with this id, created with no name when the server has not seen it yet.
        /// </summary>
        public ServerPlayer GetOrCreatePlayer(string id)
        {
            ServerPlayer player;
            if (!Players.TryGetValue(id, out player))
            {
                player = new ServerPlayer { Id = id };
                Players.Add(id, player);
            }
            return player;
        }
    }
}
