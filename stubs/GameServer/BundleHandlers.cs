// Stand-in for the game's server: the bundle files (the remote bundle dictionary and the downloadable bundles) shipped in bundles/.
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class BundleHandlers
    {
        /// <summary>
        /// GET /bundles/{path...}: the file at the path under the bundles folder beside the program
        /// (each a JSON document, as the engine stand-in reads bundles), or 404.
        /// </summary>
        public ServerReply GetBundle(ServerRequest request)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "bundles", request.Path("path"));
            if (!File.Exists(file))
            {
                return ServerReply.Error(404, "No such bundle: " + request.Path("path"));
            }
            return ServerReply.Ok(JsonNode.Parse(File.ReadAllText(file)));
        }
    }
}
