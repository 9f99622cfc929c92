namespace WWWPlayer
{
    /// <summary>
    /// The server's history of a match's participants; the game reads none of it.
    /// </summary>
    public class TurnBasedMatchHistory
    {
    }
}
