// Stand-in for the game's server: one turn-based match between two players, as the match handlers keep it.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class ServerParticipant
    {
        public string Id;
        public string PlayerId;

        /// <summary>
        /// "Invited", "Joined", "Declined", "Left" or "Done".
        /// </summary>
        public string Status;
        public bool IsOwner;
    }

    public class ServerMatch
    {
        /// <summary>
        /// The time a player has for a turn (and an open match for an opponent).
        /// </summary>
        public static readonly TimeSpan kTurnTime = TimeSpan.FromHours(24);

        public string Id;

        /// <summary>
        /// "WaitingInvitees" while an invitation is open, "Opened" while a ranked match waits for
        /// its opponent, "Closed" once every player answered, "Canceled" once cancelled.
        /// </summary>
        public string Status;

        /// <summary>
        /// The rank level of a ranked match; -1 for a friendly one.
        /// </summary>
        public int RankLevel = -1;
        public JsonNode CustomData = new JsonObject();
        public List<ServerParticipant> Participants = new List<ServerParticipant>();

        /// <summary>
        /// Last change of the match or its data.
        /// </summary>
        public DateTime Timestamp;

        /// <summary>
        /// The game data of the last turn; null before the first turn.
        /// </summary>
        public JsonNode Data;
        public DateTime DataTimestamp;

        public ServerParticipant Find(string playerId)
        {
            return Participants.Find(p => p.PlayerId == playerId);
        }

        /// <summary>
        /// Closes the matchmaking once nobody is still invited.
        /// </summary>
        public void CloseWhenAnswered()
        {
            if (Status == "WaitingInvitees" && Participants.Find(p => p.Status == "Invited") == null)
            {
                Status = "Closed";
            }
        }

        public JsonObject ToJson()
        {
            JsonArray statuses = new JsonArray();
            JsonArray players = new JsonArray();
            foreach (ServerParticipant participant in Participants)
            {
                statuses.Add(new JsonObject
                {
                    ["id"] = participant.Id,
                    ["idPlayer"] = participant.PlayerId,
                    ["matchingStatus"] = participant.Status,
                    ["isMatchOwner"] = participant.IsOwner
                });
                players.Add(participant.PlayerId);
            }

            return new JsonObject
            {
                ["id"] = Id,
                ["customData"] = CustomData.DeepClone(),
                ["matchStatus"] = Status,
                ["timestamp"] = Timestamp,
                ["timeoutTimestamp"] = Timestamp + kTurnTime,
                ["playersStatus"] = statuses,
                ["players"] = players,
                ["history"] = new JsonObject(),
                ["data"] = DataToJson()
            };
        }

        /// <summary>
        /// The data container: {} before the first turn.
        /// </summary>
        public JsonObject DataToJson()
        {
            if (Data == null)
            {
                return new JsonObject();
            }
            return new JsonObject { ["idMatch"] = Id, ["timestamp"] = DataTimestamp, ["data"] = Data.DeepClone() };
        }
    }
}
