/*
 * The friends of the logged-in player, as one server reply lists them.
 */
using System.Collections.Generic;

namespace WWWPlayer
{
    public class FriendsList
    {
        /// <summary>
        /// Starts empty, so a reply without this list reads as no friends.
        /// </summary>
        public List<Friend> Result = new List<Friend>();
    }
}
