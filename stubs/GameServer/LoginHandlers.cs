// Stand-in for the game's server: login (guest or provider account, finding or creating its player) and logout.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class LoginHandlers
    {
        private readonly ServerState _state;

        public LoginHandlers(ServerState state)
        {
            _state = state;
        }

        /// <summary>
        /// POST /login {provider, supportId, providerUserId, id}: finds the player linked to the
        /// account (a guest by its support id, another provider by its user id there); an account
        /// not linked yet is linked to the player of the given id (made when unknown), or to a new
        /// player. Answers {id, name, cookie} with a new session cookie.
        /// </summary>
        public ServerReply Login(ServerRequest request)
        {
            string provider = request.BodyString("provider");
            string accountKey = provider == "Guest" ? request.BodyString("supportId") : request.BodyString("providerUserId");
            if (string.IsNullOrEmpty(provider) || string.IsNullOrEmpty(accountKey))
            {
                return ServerReply.Error(400, "A login needs a provider and its account.");
            }

            string account = provider + ":" + accountKey;
            string id;
            if (!_state.Accounts.TryGetValue(account, out id))
            {
                id = request.BodyString("id");
                if (string.IsNullOrEmpty(id))
                {
                    id = _state.NewId("player");
                }
            }

            ServerPlayer player = _state.GetOrCreatePlayer(id);
            if (string.IsNullOrEmpty(player.Name) && provider == "Guest")
            {
                player.Name = "Guest" + accountKey;
            }
            _state.Accounts[account] = player.Id;

            string cookie = "session=" + Guid.NewGuid().ToString("N");
            _state.Sessions[cookie] = player.Id;
            return ServerReply.Ok(new JsonObject { ["id"] = player.Id, ["name"] = player.Name, ["cookie"] = cookie });
        }

        /// <summary>
        /// POST /logout {cookie}: ends the session.
        /// </summary>
        public ServerReply Logout(ServerRequest request)
        {
            _state.Sessions.Remove(request.BodyString("cookie"));
            return ServerReply.Ok(new JsonObject());
        }
    }
}
