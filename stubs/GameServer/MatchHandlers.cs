// Stand-in for the game's server: 1-vs-1 turn-based matches (friendly challenges, ranked matches, turns) and direct notifications.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class MatchHandlers
    {
        private readonly ServerState _state;

        public MatchHandlers(ServerState state)
        {
            _state = state;
        }

        #region Making and finding matches
        /// <summary>
        /// POST /players/{id}/matches {players: [id, opponent], customData}: a friendly match owned
        /// by the player, the opponent invited.
        /// </summary>
        public ServerReply Challenge(ServerRequest request)
        {
            string ownerId = request.Path("id");
            JsonArray players = request.Body["players"] as JsonArray;
            string opponentId = players != null && players.Count == 2 ? players[1].ToString() : string.Empty;
            if (string.IsNullOrEmpty(opponentId) || opponentId == ownerId)
            {
                return ServerReply.Error(400, "A challenge names the player and one other player.");
            }

            ServerMatch match = NewMatch(ownerId, "WaitingInvitees", request.Body["customData"]);
            match.Participants.Add(new ServerParticipant { Id = _state.NewId("participant"), PlayerId = opponentId, Status = "Invited" });
            return ServerReply.Ok(match.ToJson());
        }

        /// <summary>
        /// POST /players/{id}/matches/ranked/{rankLevel} {customData}: a ranked match owned by the
        /// player, open for a player of that rank level.
        /// </summary>
        public ServerReply CreateRanked(ServerRequest request)
        {
            int rankLevel;
            if (!int.TryParse(request.Path("rankLevel"), out rankLevel))
            {
                return ServerReply.Error(400, "The rank level is not a number.");
            }

            ServerMatch match = NewMatch(request.Path("id"), "Opened", request.Body["customData"]);
            match.RankLevel = rankLevel;
            return ServerReply.Ok(match.ToJson());
        }

        /// <summary>
        /// GET /players/{id}/matches/ranked/{rankLevel}?gameTypeId=N: {"content": the open ranked
        /// matches of other players at that level, oldest first; game type 0 takes any}.
        /// </summary>
        public ServerReply FindRanked(ServerRequest request)
        {
            string playerId = request.Path("id");
            int rankLevel;
            int gameTypeId;
            int.TryParse(request.Path("rankLevel"), out rankLevel);
            int.TryParse(request.QueryValue("gameTypeId"), out gameTypeId);

            JsonArray content = new JsonArray();
            foreach (ServerMatch match in _state.Matches.Values)
            {
                if (match.Status == "Opened" && match.RankLevel == rankLevel && match.Find(playerId) == null
                    && (gameTypeId == 0 || GameTypeId(match) == gameTypeId))
                {
                    content.Add(match.ToJson());
                }
            }
            return ServerReply.Ok(new JsonObject { ["content"] = content });
        }

        /// <summary>
        /// GET /players/{id}/matches?status=S: {"content": the player's matches in that status}.
        /// </summary>
        public ServerReply List(ServerRequest request)
        {
            string playerId = request.Path("id");
            string status = request.QueryValue("status");
            JsonArray content = new JsonArray();
            foreach (ServerMatch match in _state.Matches.Values)
            {
                if (match.Status == status && match.Find(playerId) != null)
                {
                    content.Add(match.ToJson());
                }
            }
            return ServerReply.Ok(new JsonObject { ["content"] = content });
        }

        /// <summary>
        /// GET /players/{id}/legacy-matches?status=S: the stand-in holds no match of the former
        /// match system, so the list is empty.
        /// </summary>
        public ServerReply ListLegacy(ServerRequest request)
        {
            return ServerReply.Ok(new JsonObject { ["content"] = new JsonArray() });
        }
        #endregion

        #region A player's answer
        /// <summary>
        /// POST /players/{id}/matches/{matchId}/join: accepts the invitation, or takes the free place
        /// of an open ranked match; the match closes once nobody is still invited.
        /// </summary>
        public ServerReply Join(ServerRequest request)
        {
            ServerMatch match;
            ServerReply error = FindMatch(request, out match);
            if (error != null)
            {
                return error;
            }

            string playerId = request.Path("id");
            ServerParticipant participant = match.Find(playerId);
            if (match.Status == "Opened" && participant == null)
            {
                match.Participants.Add(new ServerParticipant { Id = _state.NewId("participant"), PlayerId = playerId, Status = "Joined" });
                match.Status = "Closed";
            }
            else if (match.Status == "WaitingInvitees" && participant != null && participant.Status == "Invited")
            {
                participant.Status = "Joined";
                match.CloseWhenAnswered();
            }
            else
            {
                return ServerReply.Error(409, "The match can't be joined.");
            }
            return Changed(match);
        }

        /// <summary>
        /// POST /players/{id}/matches/{matchId}/decline: declines the invitation.
        /// </summary>
        public ServerReply Decline(ServerRequest request)
        {
            return SetStatus(request, "Invited", "Declined");
        }

        /// <summary>
        /// POST /players/{id}/matches/{matchId}/leave: the player leaves a started match.
        /// </summary>
        public ServerReply Leave(ServerRequest request)
        {
            return SetStatus(request, "Joined", "Left");
        }

        /// <summary>
        /// POST /players/{id}/matches/{matchId}/finish: the player is done with the match.
        /// </summary>
        public ServerReply Finish(ServerRequest request)
        {
            return SetStatus(request, "Joined", "Done");
        }

        /// <summary>
        /// POST /players/{id}/matches/{matchId}/cancel: a participant cancels the match for both;
        /// it is then listed no more.
        /// </summary>
        public ServerReply Cancel(ServerRequest request)
        {
            ServerMatch match;
            ServerReply error = FindMatch(request, out match);
            if (error != null)
            {
                return error;
            }
            if (match.Find(request.Path("id")) == null)
            {
                return ServerReply.Error(409, "Only a player of the match can cancel it.");
            }

            match.Status = "Canceled";
            return Changed(match);
        }
        #endregion

        #region Match data
        /// <summary>
        /// GET /matches/{matchId}/data: the match's data container, {} before the first turn.
        /// </summary>
        public ServerReply GetData(ServerRequest request)
        {
            ServerMatch match;
            if (!_state.Matches.TryGetValue(request.Path("matchId"), out match))
            {
                return ServerReply.Error(404, "Unknown match.");
            }
            return ServerReply.Ok(match.DataToJson());
        }

        /// <summary>
        /// PUT /players/{id}/matches/{matchId}/data {data}: a joined player's turn; the data sent
        /// becomes the match's data. Answers the stored container.
        /// </summary>
        public ServerReply PutData(ServerRequest request)
        {
            ServerMatch match;
            ServerReply error = FindMatch(request, out match);
            if (error != null)
            {
                return error;
            }

            ServerParticipant participant = match.Find(request.Path("id"));
            if (participant == null || participant.Status != "Joined" || match.Status == "Canceled" || !(request.Body["data"] is JsonObject))
            {
                return ServerReply.Error(409, "The player can't play in this match.");
            }

            match.Data = request.Body["data"].DeepClone();
            match.DataTimestamp = DateTime.UtcNow;
            match.Timestamp = match.DataTimestamp;
            return ServerReply.Ok(match.DataToJson());
        }
        #endregion

        #region Direct notifications
        /// <summary>
        /// POST /notifications/direct {message, userIds, timestamps, replaceToken, sendNow}: keeps
        /// the notification under its token, in place of an earlier one with the same token.
        /// </summary>
        public ServerReply CreateDirectNotification(ServerRequest request)
        {
            string token = request.BodyString("replaceToken");
            if (string.IsNullOrEmpty(token) || !(request.Body["userIds"] is JsonArray))
            {
                return ServerReply.Error(400, "A notification needs a replaceToken and userIds.");
            }

            _state.DirectNotifications[token] = (JsonObject)request.Body.DeepClone();
            return ServerReply.Ok(new JsonObject { ["replaceToken"] = token });
        }

        /// <summary>
        /// DELETE /notifications/direct/{replaceToken}: drops the token's notification.
        /// </summary>
        public ServerReply DeleteDirectNotification(ServerRequest request)
        {
            bool deleted = _state.DirectNotifications.Remove(request.Path("replaceToken"));
            return ServerReply.Ok(new JsonObject { ["deleted"] = deleted });
        }
        #endregion

        private ServerMatch NewMatch(string ownerId, string status, JsonNode customData)
        {
            ServerMatch match = new ServerMatch { Id = _state.NewId("match"), Status = status, Timestamp = DateTime.UtcNow };
            if (customData is JsonObject)
            {
                match.CustomData = customData.DeepClone();
            }
            match.Participants.Add(new ServerParticipant { Id = _state.NewId("participant"), PlayerId = ownerId, Status = "Joined", IsOwner = true });
            _state.Matches.Add(match.Id, match);
            return match;
        }

        private ServerReply FindMatch(ServerRequest request, out ServerMatch match)
        {
            if (!_state.Matches.TryGetValue(request.Path("matchId"), out match))
            {
                return ServerReply.Error(404, "Unknown match.");
            }
            return null;
        }

        /// <summary>
        /// Moves the player's status from one value to another; 409 when it is not at the first.
        /// </summary>
        private ServerReply SetStatus(ServerRequest request, string from, string to)
        {
            ServerMatch match;
            ServerReply error = FindMatch(request, out match);
            if (error != null)
            {
                return error;
            }

            ServerParticipant participant = match.Find(request.Path("id"));
            if (participant == null || participant.Status != from || match.Status == "Canceled")
            {
                return ServerReply.Error(409, "The player can't do that in this match.");
            }

            participant.Status = to;
            match.CloseWhenAnswered();
            return Changed(match);
        }

        private static ServerReply Changed(ServerMatch match)
        {
            match.Timestamp = DateTime.UtcNow;
            return ServerReply.Ok(match.ToJson());
        }

        private static int GameTypeId(ServerMatch match)
        {
            int gameTypeId;
            JsonNode node = match.CustomData["gameTypeId"];
            return node != null && int.TryParse(node.ToString(), out gameTypeId) ? gameTypeId : 0;
        }
    }
}
