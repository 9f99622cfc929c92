/*
 * Holds the request for creating a match, defaulting to an asynchronous "turnbased" match with
 * Autojoin off and empty criteria, creation data and options.
 */
using System;
using System.Collections.Generic;

namespace WWWPlayer
{
    public class TurnBasedMatchCreate
    {
        public List<String> Players;
        public String MatchType;
        public String MatchMakingType;
        public Int32 PlayersCountMin;
        public Int32 PlayersCountMax;
        public Boolean Autojoin;
        public String MatchStatus;
        public TurnBasedMatchCriteria CustomCriteria;
        public TurnBasedMatchCreationData CustomData;
        public TurnBasedMatchOptions Options;

        public TurnBasedMatchCreate()
        {
            Players = new List<String>();
            MatchType = "turnbased";
            MatchMakingType = "async";
            // Min and max are both 2, matching the two-player turn logic in TurnBasedMatch.
            PlayersCountMin = 2;
            PlayersCountMax = 2;
            Autojoin = false;
            MatchStatus = String.Empty;
            CustomCriteria = new TurnBasedMatchCriteria();
            CustomData = new TurnBasedMatchCreationData();
            Options = new TurnBasedMatchOptions();
        }
    }
}
