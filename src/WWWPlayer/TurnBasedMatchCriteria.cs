namespace WWWPlayer
{
    /// <summary>
    /// The matchmaking criteria sent when a match is made; the game sets none.
    /// </summary>
    public class TurnBasedMatchCriteria
    {
    }
}
