// Stand-in for the game's server: the table of the paths it answers, one line per path.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Maps a method and a path pattern ("/players/{id}/friends") to its handler.
    /// </summary>
    public class RouteTable
    {
        private class Route
        {
            public string Method;
            public string[] Segments;
            public Func<ServerRequest, ServerReply> Handler;
        }

        private readonly List<Route> _routes = new List<Route>();

        /// <summary>
        /// The paths of every area; a new area adds its handlers' line here.
        /// </summary>
        public static RouteTable Create(ServerState state)
        {
            RouteTable table = new RouteTable();
            StatusHandlers status = new StatusHandlers(state);
            PlayerHandlers players = new PlayerHandlers(state);
            LeaderboardHandlers leaderboards = new LeaderboardHandlers(state);
            DailyHandlers dailies = new DailyHandlers(state);
            PurchaseHandlers purchases = new PurchaseHandlers();
            PushHandlers push = new PushHandlers(state);
            MatchHandlers matches = new MatchHandlers(state);
            LoginHandlers login = new LoginHandlers(state);
            BundleHandlers bundles = new BundleHandlers();

            table.Add("GET", "/revision", status.GetRevision);
            table.Add("GET", "/ping", status.Ping);
            table.Add("POST", "/players", players.UpdatePlayer);
            table.Add("GET", "/players/{id}", players.GetPlayer);
            table.Add("GET", "/players/{id}/friends", players.GetFriends);
            table.Add("GET", "/players/{id}/profile", players.GetProfile);
            table.Add("PUT", "/players/{id}/profile", players.SaveProfile);
            table.Add("POST", "/leaderboards/{id}/scores", leaderboards.PostScore);
            table.Add("GET", "/leaderboards/{id}", leaderboards.GetLeaderboard);
            table.Add("GET", "/dailies", dailies.GetDailies);
            table.Add("POST", "/purchases/verify", purchases.Verify);
            table.Add("POST", "/push/subscribers", push.Subscribe);
            table.Add("PUT", "/push/subscribers/{id}", push.UpdateSubscriber);
            table.Add("POST", "/push/subscribers/{id}/subscriptions/{event}", push.SubscribeToEvent);
            table.Add("POST", "/push/event/{event}", push.TriggerEvent);
            table.Add("POST", "/players/{id}/matches", matches.Challenge);
            table.Add("GET", "/players/{id}/matches", matches.List);
            table.Add("POST", "/players/{id}/matches/ranked/{rankLevel}", matches.CreateRanked);
            table.Add("GET", "/players/{id}/matches/ranked/{rankLevel}", matches.FindRanked);
            table.Add("POST", "/players/{id}/matches/{matchId}/join", matches.Join);
            table.Add("POST", "/players/{id}/matches/{matchId}/decline", matches.Decline);
            table.Add("POST", "/players/{id}/matches/{matchId}/leave", matches.Leave);
            table.Add("POST", "/players/{id}/matches/{matchId}/finish", matches.Finish);
            table.Add("POST", "/players/{id}/matches/{matchId}/cancel", matches.Cancel);
            table.Add("PUT", "/players/{id}/matches/{matchId}/data", matches.PutData);
            table.Add("GET", "/matches/{matchId}/data", matches.GetData);
            table.Add("GET", "/players/{id}/legacy-matches", matches.ListLegacy);
            table.Add("POST", "/notifications/direct", matches.CreateDirectNotification);
            table.Add("DELETE", "/notifications/direct/{replaceToken}", matches.DeleteDirectNotification);
            table.Add("POST", "/login", login.Login);
            table.Add("POST", "/logout", login.Logout);
            table.Add("GET", "/bundles/{path...}", bundles.GetBundle);
            return table;
        }

        public void Add(string method, string pattern, Func<ServerRequest, ServerReply> handler)
        {
            _routes.Add(new Route { Method = method, Segments = Split(pattern), Handler = handler });
        }

        /// <summary>
        /// Finds the handler of a method and path and fills the request's path values; null when no
        /// route matches.
        /// </summary>
        public Func<ServerRequest, ServerReply> Find(string method, string path, Dictionary<string, string> pathValues)
        {
            string[] segments = Split(path);
            foreach (Route route in _routes)
            {
                // A last "{name...}" segment takes the rest of the path.
                bool rest = route.Segments.Length > 0 && route.Segments[route.Segments.Length - 1].EndsWith("...}");
                if (route.Method != method || (rest ? segments.Length < route.Segments.Length : route.Segments.Length != segments.Length))
                {
                    continue;
                }

                Dictionary<string, string> values = new Dictionary<string, string>();
                bool match = true;
                for (int i = 0; i < segments.Length && match; i++)
                {
                    string pattern = route.Segments[i];
                    if (pattern.EndsWith("...}"))
                    {
                        values[pattern.Substring(1, pattern.Length - 5)] = Uri.UnescapeDataString(string.Join("/", segments, i, segments.Length - i));
                        break;
                    }
                    else if (pattern.StartsWith("{") && pattern.EndsWith("}"))
                    {
                        values[pattern.Substring(1, pattern.Length - 2)] = Uri.UnescapeDataString(segments[i]);
                    }
                    else
                    {
                        match = pattern == segments[i];
                    }
                }

                if (match)
                {
                    foreach (KeyValuePair<string, string> pair in values)
                    {
                        pathValues[pair.Key] = pair.Value;
                    }
                    return route.Handler;
                }
            }
            return null;
        }

        private static string[] Split(string path)
        {
            return path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
