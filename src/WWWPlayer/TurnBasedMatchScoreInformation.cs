namespace WWWPlayer
{
    /// <summary>
    /// One scoring action of a turn (a category of <see cref="ScoreManager.ScoreCategorie"/>, its
    /// points and the distance it was made at), sent with the turn's result.
    /// </summary>
    public class TurnBasedMatchScoreInformation
    {
        public ScoreManager.ScoreCategorie Categorie;

        /// <summary>
        /// The id of the bonus or objective that gave the points; -1 for none.
        /// </summary>
        public int ScoreInformationId;
        public int Points;
        public float Distance;

        public TurnBasedMatchScoreInformation(ScoreManager.ScoreCategorie categorie)
        {
            Categorie = categorie;
        }
    }
}
