// Stand-in for the game's server: the current week's dailies.
using System;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class DailyHandlers
    {
        private static readonly int[][] kHoles = { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7, 8, 9 }, new[] { 10, 11, 12 }, new[] { 13, 14, 15 }, new[] { 16, 17, 18 }, new[] { 1, 9, 18 } };

        private readonly ServerState _state;

        public DailyHandlers(ServerState state)
        {
            _state = state;
        }

        /// <summary>
        /// GET /dailies: {"serverTime", "result": seven dailies, Monday to Sunday of this week (UTC),
        /// each named by the ISO week number}.
        /// </summary>
        public ServerReply GetDailies(ServerRequest request)
        {
            DateTime now = DateTime.UtcNow;
            int week = ISOWeek.GetWeekOfYear(now);
            if (_state.DailiesWeek != week)
            {
                _state.DailiesWeek = week;
                _state.Dailies = MakeWeek(now, week);
            }
            return ServerReply.Ok(new JsonObject { ["serverTime"] = now, ["result"] = _state.Dailies.DeepClone() });
        }

        private static JsonArray MakeWeek(DateTime now, int week)
        {
            DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            JsonArray dailies = new JsonArray();
            for (int day = 0; day < 7; day++)
            {
                string id = string.Format("daily-{0}-w{1:D2}-d{2}", ISOWeek.GetYear(now), week, day);
                JsonArray holes = new JsonArray();
                foreach (int hole in kHoles[day])
                {
                    holes.Add(hole);
                }

                dailies.Add(new JsonObject
                {
                    ["id"] = id,
                    ["name"] = week.ToString(CultureInfo.InvariantCulture),
                    ["type"] = "Daily",
                    ["startTime"] = monday.AddDays(day),
                    ["endTime"] = monday.AddDays(day + 1),
                    ["data"] = new JsonObject
                    {
                        ["courseIndex"] = 1,
                        ["numberOfHoles"] = holes.Count,
                        ["holeToPlayIndex"] = holes,
                        ["holeDifficulty"] = "Medium",
                        ["cupPlacementIndex"] = 0,
                        ["cupSize"] = "Medium",
                        ["windSpeed"] = new JsonArray("Light", "Medium", "NoWind"),
                        ["windOrientation"] = new JsonArray("Any", "Head", "Tail"),
                        ["startPosition"] = new JsonArray("ShortTee", "LongTee", "ShortTee"),
                        ["ballRestrictionItems"] = new JsonArray(),
                        ["clubRestrictionItems"] = new JsonArray()
                    },
                    ["leaderboard"] = new JsonObject { ["id"] = id }
                });
            }
            return dailies;
        }
    }
}
