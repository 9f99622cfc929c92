using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// The matches of a match list reply.
    /// </summary>
    public class TurnBasedMatchResultList
    {
        public List<TurnBasedMatch> Content = new List<TurnBasedMatch>();

        /// <summary>
        /// The same list as Content.
        /// </summary>
        public List<TurnBasedMatch> Result
        {
            get { return Content; }
        }
    }
}
