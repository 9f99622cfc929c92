// Stand-in for the game's server: the revision check and the ping.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class StatusHandlers
    {
        private readonly ServerState _state;

        public StatusHandlers(ServerState state)
        {
            _state = state;
        }

        /// <summary>
        /// GET /revision?version=V: "OK", "DEPRECATED" or "INVALID".
        /// </summary>
        public ServerReply GetRevision(ServerRequest request)
        {
            string status;
            if (!_state.RevisionStatus.TryGetValue(request.QueryValue("version"), out status))
            {
                status = "OK";
            }
            return ServerReply.Ok(new JsonObject { ["revisionStatus"] = status });
        }

        /// <summary>
        /// GET /ping: the server is up, and its time.
        /// </summary>
        public ServerReply Ping(ServerRequest request)
        {
            return ServerReply.Ok(new JsonObject { ["status"] = "OK", ["serverTime"] = DateTime.UtcNow });
        }
    }
}
