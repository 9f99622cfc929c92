// Stand-in for the game's server: purchase receipt verification, which refuses what it cannot verify.
using System.Text.Json.Nodes;

namespace GameServer
{
    public class PurchaseHandlers
    {
        /// <summary>
        /// RequestErrorCode.InvalidReceipt of the game.
        /// </summary>
        private const int kInvalidReceipt = 26;

        /// <summary>
        /// POST /purchases/verify {data, signature, productId, productType}: the stand-in holds no
        /// store key to check a signature with, so no receipt is valid.
        /// </summary>
        public ServerReply Verify(ServerRequest request)
        {
            return ServerReply.Ok(new JsonObject
            {
                ["productId"] = request.BodyString("productId"),
                ["valid"] = false,
                ["errorCode"] = kInvalidReceipt
            });
        }
    }
}
