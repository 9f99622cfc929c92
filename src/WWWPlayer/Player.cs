namespace WWWPlayer
{
    /// <summary>
    /// A player as the server knows it (id, name, avatar), and the local folder of its profile.
    /// </summary>
    public class Player
    {
        public string Id;
        public string Name;
        public string AvatarImageUrl;

        /// <summary>
        /// The device folder of the player's saved data; not sent to the server.
        /// </summary>
        public string SubFolder;
    }
}
