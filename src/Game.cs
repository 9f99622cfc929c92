/// <summary>
/// Entry to the game-wide logic services.
/// </summary>
public static class Game
{
    /// <summary>
    /// Services of the game logic.
    /// </summary>
    public class GameLogic
    {
        /// <summary>
        /// The game's log file (the one Logger writes and clears at start).
        /// </summary>
        public FileLogger GameLogFileLogger
        {
            get { return Logger.LogFile; }
        }
    }

    private static readonly GameLogic _logic = new GameLogic();

    public static GameLogic Logic
    {
        get { return _logic; }
    }
}
