using System;
using System.Collections.Generic;

namespace WWWPlayer
{
	/// <summary>
	/// This represents the data required from the full game replay.
	/// </summary>
    public class TurnBasedMatchFullGameData
    {
        /// <summary>
        /// Built lazily by GetSortedTurnData and cleared only by AddTurnResult. Entries added to
        /// TurnData by any other route stay out of the score strings until the cache is cleared.
        /// </summary>
        private TurnBasedMatchFullGameTurnDataSorted _sortedData = null;

        public TurnBasedMatchSummary Summary;
        public String LastLevelReplayDeflatedInBase64; // only needed for current level replay, will change his in the future when we have background replay
        public List<Int32> PlayerRankLevels; // since same player might play more than one game against the same ui participant identifier, the rank will be identified in an array the index should match the one of the TurnData array
        public List<TurnBasedMatchTurnResultData> TurnData;

        public TurnBasedMatchFullGameData()
        {
            Summary = new TurnBasedMatchSummary();
            TurnData = new List<TurnBasedMatchTurnResultData>();
            LastLevelReplayDeflatedInBase64 = String.Empty;
            PlayerRankLevels = new List<Int32>();
        }

        public TurnBasedMatchFullGameTurnDataSorted GetSortedTurnData()
        {
            if( _sortedData == null )
            {
                _sortedData = new TurnBasedMatchFullGameTurnDataSorted( this );
            }

            return _sortedData;
        }

        /// <summary>
        /// Rejects a second result for the same player and level, returning false and changing
        /// nothing. pointActions is stored as given and may be null.
        /// </summary>
        public Boolean AddTurnResult(String playerId, Int32 levelNumber, Int32 strokes, Int32 points = 0, List<TurnBasedMatchScoreInformation> pointActions = null )
        {
            // check that the turn is not yet saved. If so reject it
            TurnBasedMatchTurnResultData duplicate = TurnData.Find(
                delegate(TurnBasedMatchTurnResultData item)
                {
                    return (item.PlayerId == playerId && item.LevelNumber == levelNumber);
                } );

            if (null != duplicate)
            {
                return false;
            }

            TurnBasedMatchTurnResultData turnResult = new TurnBasedMatchTurnResultData();
            turnResult.PlayerId = playerId;
            turnResult.LevelNumber = levelNumber;
            turnResult.Strokes = strokes;
            turnResult.Points = points;
            turnResult.PointActions = pointActions;

            TurnData.Add( turnResult );
            // Clears the sorted view so the next score query includes this turn.
            _sortedData = null;

            return true;
        }

        public Boolean ContainsTurnResult( String playerId)
        {
            TurnBasedMatchTurnResultData duplicate = TurnData.Find(
                delegate(TurnBasedMatchTurnResultData item)
                {
                    return (item.PlayerId == playerId );
                } );
            return duplicate != null;
        }

        public Boolean ContainsTurnResult(String playerId, Int32 levelNumber)
        {
            TurnBasedMatchTurnResultData duplicate = TurnData.Find(
                    delegate(TurnBasedMatchTurnResultData item)
                {
                    return (item.PlayerId == playerId && item.LevelNumber == levelNumber );
                } );
            return duplicate != null;
        }

        public String GetGolfScoreStringForPlayerId( String playerId, Boolean ignoreLastScore = false )
        {
            // Called for its side effect, which makes sure _sortedData is built before it is read
            // below.
            this.GetSortedTurnData();

            if (!_sortedData.FullGameTurnDataDict.ContainsKey(playerId))
            {
                // no turn messages found yet
                return "-";
            }

            List<TurnBasedMatchTurnResultData> sortedPlayerTurnDataList = _sortedData.FullGameTurnDataDict[playerId];

            Int32 golfScore = 0; 
            // Lists are sorted by level number, so ignoreLastScore drops the highest-numbered
            // level, not the most recently played one. With one turn and ignoreLastScore the count
            // is 0, and "-" is returned.
            Int32 maxNumItems = ignoreLastScore ? sortedPlayerTurnDataList.Count -1 : sortedPlayerTurnDataList.Count;
            if( maxNumItems <= 0 )
            {
                // no turn messages found yet
                return "-";
            }
            for (Int32 i = 0; i < maxNumItems; ++i)
            {
                golfScore += UnityService<ScoreManager>.Instance.GetGolfScore( sortedPlayerTurnDataList[i].LevelNumber, sortedPlayerTurnDataList[i].Strokes);
            }

            // Only positive totals get a sign. Per-level scores 1, -2 and 3 give "+2"; a total of
            // -1 stays "-1" and 0 stays "0".
            if( golfScore > 0 )
            {
                return "+" + golfScore;
            }
            else
            {
                return golfScore.ToString();
            }
        }

        public String GetGolfPointsStringForPlayerId(String playerId, Boolean ignoreLastScore = false)
        {
            this.GetSortedTurnData();

            if (!_sortedData.FullGameTurnDataDict.ContainsKey(playerId))
            {
                // no turn messages found yet
                return "-";
            }

            List<TurnBasedMatchTurnResultData> sortedPlayerTurnDataList = _sortedData.FullGameTurnDataDict[playerId];

            Int32 points = 0;

            // Unlike the golf score string, an empty range here yields "0" rather than "-".
            Int32 maxNumItems = ignoreLastScore ? sortedPlayerTurnDataList.Count - 1 : sortedPlayerTurnDataList.Count;
            for ( Int32 i = 0; i < maxNumItems; ++i )
            {
                points += sortedPlayerTurnDataList[i].Points;
            }

            return points.ToString();
        }

        /// <summary>
        /// Returns the relative score between the two players <param name="playerId"/> and the opponent. If the second player has the
        /// same amount of points, the relative score will be 0
        /// </summary>
        /// <param name="playerId">PlayerID of the local player</param>
        /// <returns>0 when both players have the same amount of points, positive value when the first player has more points than the opponent. Negative value when the opponent has more points than the first player</returns>
        public Int32 GetRelativeScoreForPlayerId(String playerId)
        {
            // Every turn by any other player is subtracted, over all levels played so far, without
            // pairing levels. The player at 2 and 1 and the opponent at -1 give 2 + 1 + 1 = 4.
            Int32 relativeScore = 0;
            foreach (TurnBasedMatchTurnResultData playerTurnData in TurnData)
            {
                if (playerTurnData.PlayerId == playerId)
                {
                    relativeScore += UnityService<ScoreManager>.Instance.GetGolfScore(playerTurnData.LevelNumber, playerTurnData.Strokes);
                }
                else
                {
                    relativeScore -= UnityService<ScoreManager>.Instance.GetGolfScore(playerTurnData.LevelNumber, playerTurnData.Strokes);
                }
            }

            return relativeScore;
        }

        /// <summary>
        /// Returns the relative points between the two players <param name="playerId"/> and the opponent. If the second player has the
        /// same amount of points, the relative points will be 0
        /// </summary>
        /// <param name="playerId">PlayerID of the local player</param>
        /// <returns>0 when both players have the same amount of points, positive value when the first player has more points than the opponent. Negative value when the opponent has more points than the first player</returns>
        public Int32 GetRelativePointsForPlayerId(String playerId)
        {
            // Works like the golf comparison but on raw points. The player with 120 and 80 against
            // the opponent's 150 gives 50.
            Int32 relativeScore = 0;
            foreach (TurnBasedMatchTurnResultData playerTurnData in TurnData)
            {
                if (playerTurnData.PlayerId == playerId)
                {
                    relativeScore += playerTurnData.Points;
                }
                else
                {
                    relativeScore -= playerTurnData.Points;
                }
            }

            return relativeScore;
        }
    }

    /// <summary>
    /// Per-player view of TurnData, with each player's list in ascending level number.
    /// </summary>
    public class TurnBasedMatchFullGameTurnDataSorted
    {
        public Dictionary<String, List<TurnBasedMatchTurnResultData>> FullGameTurnDataDict;

        public TurnBasedMatchFullGameTurnDataSorted( TurnBasedMatchFullGameData data )
        {
            // sort the data and create a dictionary with the PlayerID as the key
            FullGameTurnDataDict = new Dictionary<String, List<TurnBasedMatchTurnResultData>>();

            foreach (TurnBasedMatchTurnResultData turnData in data.TurnData)
            {
                if (!FullGameTurnDataDict.ContainsKey(turnData.PlayerId))
                {
                    FullGameTurnDataDict.Add(turnData.PlayerId, new List<TurnBasedMatchTurnResultData>());
                }

                List<TurnBasedMatchTurnResultData> fullGameTurnSortedDataList = FullGameTurnDataDict[turnData.PlayerId];
                fullGameTurnSortedDataList.Add(turnData);
            }

            //Sort the elements in the dictionary 
            foreach (List<TurnBasedMatchTurnResultData> playerTurnData in FullGameTurnDataDict.Values)
            {
                // Ordering is by level number, not by position in LevelsToPlay. List.Sort is not
                // stable, which has no effect while AddTurnResult keeps one entry per player and
                // level.
                playerTurnData.Sort(CompareTurnResults);
            }
        }

        private static Int32 CompareTurnResults(TurnBasedMatchTurnResultData turnA, TurnBasedMatchTurnResultData turnB)
        {
            return turnA.LevelNumber.CompareTo(turnB.LevelNumber);
        }
    }
}
