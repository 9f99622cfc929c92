// Stand-in for the game's server: one request as its handlers read it, and the reply they give.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class ServerRequest
    {
        public string Method;
        public Dictionary<string, string> PathValues = new Dictionary<string, string>();
        public Dictionary<string, string> Query = new Dictionary<string, string>();

        /// <summary>
        /// The JSON body, or an empty object when none was sent.
        /// </summary>
        public JsonObject Body = new JsonObject();

        public string Path(string key)
        {
            return PathValues.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public string QueryValue(string key)
        {
            return Query.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public string BodyString(string key)
        {
            JsonNode node = Body[key];
            return node == null ? string.Empty : node.ToString();
        }
    }

    public class ServerReply
    {
        public int Status;
        public JsonNode Body;

        public static ServerReply Ok(JsonNode body)
        {
            return new ServerReply { Status = 200, Body = body };
        }

        public static ServerReply Error(int status, string message)
        {
            return new ServerReply { Status = status, Body = new JsonObject { ["error"] = message } };
        }
    }
}
