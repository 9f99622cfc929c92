namespace WWWPlayer
{
    /// <summary>
    /// The server's options of a match; the game sets none.
    /// </summary>
    public class TurnBasedMatchOptions
    {
    }
}
