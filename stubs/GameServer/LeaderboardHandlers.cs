// Stand-in for the game's server: leaderboards, scores posted then returned by fetches.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class LeaderboardHandlers
    {
        /// <summary>
        /// Entries sent when the fetch names no count.
        /// </summary>
        private const int kDefaultCount = 50;

        private readonly ServerState _state;

        public LeaderboardHandlers(ServerState state)
        {
            _state = state;
        }

        /// <summary>
        /// POST /leaderboards/{id}/scores {playerId, value}: keeps the player's best (highest) value.
        /// Answers the player's entry.
        /// </summary>
        public ServerReply PostScore(ServerRequest request)
        {
            string playerId = request.BodyString("playerId");
            int value;
            if (string.IsNullOrEmpty(playerId) || !int.TryParse(request.BodyString("value"), out value))
            {
                return ServerReply.Error(400, "A score needs a playerId and an integer value.");
            }

            string id = request.Path("id");
            List<KeyValuePair<string, int>> scores;
            if (!_state.Leaderboards.TryGetValue(id, out scores))
            {
                scores = new List<KeyValuePair<string, int>>();
                _state.Leaderboards.Add(id, scores);
            }

            _state.GetOrCreatePlayer(playerId);
            int index = scores.FindIndex(s => s.Key == playerId);
            if (index < 0)
            {
                scores.Add(new KeyValuePair<string, int>(playerId, value));
            }
            else if (value > scores[index].Value)
            {
                scores[index] = new KeyValuePair<string, int>(playerId, value);
            }

            return ServerReply.Ok(FindEntry(Ranked(scores), playerId));
        }

        /// <summary>
        /// GET /leaderboards/{id}?collection=PUBLIC|SOCIAL&amp;playerId=P&amp;count=N: the top N
        /// entries (SOCIAL: only P and P's friends) and P's own entry.
        /// </summary>
        public ServerReply GetLeaderboard(ServerRequest request)
        {
            string playerId = request.QueryValue("playerId");
            int count;
            if (!int.TryParse(request.QueryValue("count"), out count))
            {
                count = kDefaultCount;
            }

            List<KeyValuePair<string, int>> scores;
            if (!_state.Leaderboards.TryGetValue(request.Path("id"), out scores))
            {
                scores = new List<KeyValuePair<string, int>>();
            }

            if (request.QueryValue("collection") == "SOCIAL")
            {
                ServerPlayer player;
                HashSet<string> friends = _state.Players.TryGetValue(playerId, out player) ? player.Friends : new HashSet<string>();
                scores = scores.Where(s => s.Key == playerId || friends.Contains(s.Key)).ToList();
            }

            List<JsonObject> ranked = Ranked(scores);
            JsonArray items = new JsonArray();
            foreach (JsonObject entry in ranked.Take(count))
            {
                items.Add(entry);
            }

            return ServerReply.Ok(new JsonObject
            {
                ["count"] = ranked.Count,
                ["playerScore"] = FindEntry(ranked, playerId)?.DeepClone(),
                ["items"] = items
            });
        }

        /// <summary>
        /// Entries by value, highest first, ranked from 1; equal values keep posting order.
        /// </summary>
        private List<JsonObject> Ranked(List<KeyValuePair<string, int>> scores)
        {
            List<JsonObject> entries = new List<JsonObject>();
            int rank = 1;
            foreach (KeyValuePair<string, int> score in scores.OrderByDescending(s => s.Value))
            {
                entries.Add(new JsonObject
                {
                    ["player"] = _state.GetOrCreatePlayer(score.Key).ToJson(),
                    ["value"] = score.Value,
                    ["rank"] = rank++
                });
            }
            return entries;
        }

        private static JsonObject FindEntry(List<JsonObject> entries, string playerId)
        {
            return entries.FirstOrDefault(e => e["player"]["id"].ToString() == playerId);
        }
    }
}
