using System.Collections.Generic;

namespace WWWPlayer
{
    /// <summary>
    /// The dailies of the week, as the server sends them.
    /// </summary>
    public class DailiesList
    {
        public List<Daily> Result = new List<Daily>();
    }
}
