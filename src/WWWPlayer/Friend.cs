using System.Text.Json;

namespace WWWPlayer
{
    /// <summary>
    /// A friend of the logged-in player, with the saved profile part the friends request asked for.
    /// </summary>
    public class Friend
    {
        public string Id;
        public string Name;
        public string AvatarImageUrl;

        /// <summary>
        /// The friend's saved profile part as the server sent it; undefined when it sent none.
        /// </summary>
        public JsonElement State;

        /// <summary>
        /// The friend's profile part read as T (PlayerScore, PlayerStats); null when the server sent
        /// none.
        /// </summary>
        public T PlayerState<T>() where T : class
        {
            if (State.ValueKind != JsonValueKind.Object)
            {
                return null;
            }
            return WWWJson.DeserializeObject<T>(State.GetRawText());
        }
    }
}
