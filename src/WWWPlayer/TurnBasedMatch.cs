/*
 * Models one turn-based match as the client sees it, and works out turn order, opponents, ranks
 * and rewards from it. Player order comes from the owner flag in PlayersStatus combined with
 * CustomData.IsRandomOpponent. In ranked (random-opponent) matches the owner is player 1; in
 * friendly matches the other participant is. PendingPlayerId then alternates between these two by
 * the parity of the recorded turn count. When there are more than two statuses,
 * GetParticipantsToIgnore drops other participants who left, so that opponent lookups see only two
 * players; several lookups also compare against the logged-in user id from WWWCache.
 */
using System;
using System.Collections.Generic;

namespace WWWPlayer
{
    public class TurnBasedMatch
    {
        // fields originating from the creation data
        public string Id;
        /// <summary>
        /// Creation settings: the game type, the ranked/friendly choice, betting and the level
        /// order are all read from here.
        /// </summary>
        public TurnBasedMatchCreationData CustomData;
        public string MatchStatus;
        public DateTime TimeoutTimestamp;
        public DateTime Timestamp;

        // participants
        // index 0 is always the first participant
        public List<TurnBasedPlayerStatus> PlayersStatus;
        public List<String> Players;

        // History object contains the info about the participants
        // need to join this with the player data to get the profile and score/statistics so far.
        public TurnBasedMatchHistory History;

        // data
        public TurnBasedMatchGameDataContainer Data;

        /// <summary>
        /// Fills every field with an empty value, so reads on a freshly built match find empty
        /// strings and lists rather than null.
        /// </summary>
        public TurnBasedMatch()
        {
            Id = String.Empty;
            CustomData = new TurnBasedMatchCreationData();
            MatchStatus = String.Empty;
            TimeoutTimestamp = new DateTime();
            Timestamp = new DateTime();
            PlayersStatus = new List<TurnBasedPlayerStatus>();
            Players = new List<String>();
            History = new TurnBasedMatchHistory();
            Data = new TurnBasedMatchGameDataContainer();
        }

        /// <summary>
        /// GetReward uses this id to look up the win reward and the invite bonus.
        /// </summary>
        public Int32 GameTypeId
        {
            get
            {
                return CustomData.GameTypeId;
            }
        }

        /// <summary>
        /// An even count means player 1 is due. With no turns that is player 1, after one turn
        /// player 2, after two turns player 1 again. Both ids are recomputed from the status list
        /// on each read.
        /// </summary>
        public String PendingPlayerId
        {
            get
            {
                // figure out who is next by checking how many turns were played so far and transition to the next player
                if (Data.Data.TurnData.Count % 2 == 0)
                {
                    // its player1's turn
                    return GetPlayer1Id();
                }
                else
                {
                    // its player2's turn
                    return GetPlayer2Id();
                }
            }
        }

        public TurnBasedMatchSummary Summary
        {
            get
            {
                return Data.Data.Summary;
            }
        }

        public List<TurnBasedPlayerStatus> Participants
        {
            get
            {
                return PlayersStatus;
            }
        }

        /// <summary>
        /// WinReward is granted for ranked matches and for friendly matches with betting; a
        /// friendly match without betting earns 0. The invite bonus is added only for friendly
        /// betting games when withFriendlyBonus is true, so a ranked match never gets it. Example:
        /// a friendly betting match with the flag set gives WinReward + BonusForInvitingFriend.
        /// </summary>
        public Int32 GetReward(Boolean withFriendlyBonus = false)
        {
            Int32 reward = 0;

            // Note: It is important that the check on the GameType is done here by the client again. So the player does not get a reward if he
            // doesn't actually play for money. This doesn't make it hacker safe, but safe for the bugger.
            Boolean isFriendlyMatch = IsFriendlyMatch();
            VersusGameData gameTypeSettings = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(GameTypeId);
            if (!isFriendlyMatch || IsFriendlyBettingGame)
            {
                reward += gameTypeSettings.WinReward;
            }

            if (IsFriendlyBettingGame && withFriendlyBonus)
            {
                reward += gameTypeSettings.BonusForInvitingFriend;
            }

            return reward;
        }

        /// <summary>
        /// True only for a friendly (not random-opponent) match that has betting turned on.
        /// </summary>
        public Boolean IsFriendlyBettingGame
        {
            get
            {
                return !CustomData.IsRandomOpponent && CustomData.IsBetting;
            }
        }

        /// <summary>
        /// Uses the first status whose player id matches; returns an empty string when none does.
        /// </summary>
        public String GetParticipantIdFromPlayerId(String playerId)
        {
            TurnBasedPlayerStatus player = PlayersStatus.Find(
                delegate(TurnBasedPlayerStatus item)
                {
                    return item.IdPlayer == playerId;
                });

            if (player != null)
            {
                return player.Id;
            }

            return String.Empty;
        }

        public String GetPlayerIdFromParticipantId(String participantId)
        {
            TurnBasedPlayerStatus player = PlayersStatus.Find(
                delegate(TurnBasedPlayerStatus item)
                {
                    return item.Id == participantId;
                });

            if (player != null)
            {
                return player.IdPlayer;
            }

            return String.Empty;
        }

        /// <summary>
        /// Returns a participant id, not a player id, taken from the first status whose player id
        /// differs. Unlike GetNextPlayerIdFromPlayerId, it does not skip participants who left.
        /// </summary>
        public String GetNextParticipantIdFromPlayerId(String currentPlayerId)
        {
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IdPlayer != currentPlayerId)
                {
                    return player.Id;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Same first-other-entry walk as above, keyed and answered by participant id.
        /// </summary>
        public String GetNextParticipantIdFromParticipantId(String participantId)
        {
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.Id != participantId)
                {
                    return player.Id;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Returns the first player id, in status order, that differs from the given one and is not
        /// in the ignore list, or an empty string. GetPlayer1Id and GetPlayer2Id pass the owner's
        /// id here to find the non-owner.
        /// </summary>
        public String GetNextPlayerIdFromPlayerId(String playerId)
        {
            List<TurnBasedPlayerStatus> participantsToIgnore = GetParticipantsToIgnore();
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IdPlayer != playerId && !participantsToIgnore.Contains(player))
                {
                    return player.IdPlayer;
                }
            }

            return String.Empty;
        }

        public String GetOpponentName()
        {
            return String.Empty;
        }

        public String GetOpponentAvatarImageURL()
        {
            return String.Empty;
        }

        /// <summary>
        /// Same walk as GetNextPlayerIdFromPlayerId but relative to the logged-in user, so it
        /// yields an empty string when no other active participant remains.
        /// </summary>
        public String GetOpponentPlayerId()
        {
            List<TurnBasedPlayerStatus> participantsToIgnore = GetParticipantsToIgnore();
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IdPlayer != WWWCache.Instance.LoginUserId && !participantsToIgnore.Contains(player))
                {
                    return player.IdPlayer;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Only acts when there are more than two statuses. It collects, in list order, statuses of
        /// other users marked "Left", stopping at Count - 2 entries so that at least two remain.
        /// Example: with four statuses and three other users marked Left, only the first two are
        /// ignored. The logged-in user is never added.
        /// </summary>
        public List<TurnBasedPlayerStatus> GetParticipantsToIgnore()
        {
            List<TurnBasedPlayerStatus> ignoreList = new List<TurnBasedPlayerStatus>();
            if (PlayersStatus.Count > 2)
            {
                Int32 ignoreCount = PlayersStatus.Count - 2;
                foreach (TurnBasedPlayerStatus player in PlayersStatus)
                {
                    if (player.IdPlayer != WWWCache.Instance.LoginUserId && player.MatchingStatus == "Left")
                    {
                        ignoreList.Add(player);

                        if (ignoreList.Count >= ignoreCount)
                        {
                            break;
                        }
                    }
                }
            }

            return ignoreList;
        }

        /// <summary>
        /// Gives the 1-based position of the level in LevelsToPlay, or 0 when the level is not
        /// listed. Example: LevelsToPlay [4, 9, 2] and level 9 give 2.
        /// </summary>
        public Int32 GetLevelOrderInMatch(Int32 levelNumber)
        {
            return CustomData.LevelsToPlay.IndexOf(levelNumber) + 1;
        }

        /// <summary>
        /// The index of the player's first turn in TurnData is used as the index into
        /// PlayerRankLevels. Returns 0 when the player has no turn or the rank list is too short.
        /// Example: a first turn at index 1 with ranks [5, 7] gives 7.
        /// </summary>
        public Int32 GetRankLevelFromPlayerId(String playerId)
        {
            Int32 position = Data.Data.TurnData.FindIndex(
                delegate(TurnBasedMatchTurnResultData x)
                {
                    return x.PlayerId == playerId;
                });

            if (position >= 0 && position < Data.Data.PlayerRankLevels.Count)
            {
                return Data.Data.PlayerRankLevels[position];
            }

            return 0;
        }

        // this will be the player with the matchowner flag.
        public String GetMatchOwnerPlayerId()
        {
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IsMatchOwner)
                {
                    return player.IdPlayer;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// In a ranked match the owner plays first; in a friendly match the non-owner does. If that
        /// lookup yields nothing (a ranked match without an owner flag, or a friendly match with no
        /// other active participant), the logged-in user is used.
        /// </summary>
        public String GetPlayer1Id()
        {
            String player1Id = String.Empty;
            if (IsRankedMatch())
            {
                player1Id = GetMatchOwnerPlayerId();
            }
            else
            {
                player1Id = GetNextPlayerIdFromPlayerId(GetMatchOwnerPlayerId());
            }

            if (String.IsNullOrEmpty(player1Id))
            {
                player1Id = WWWCache.Instance.LoginUserId;
            }
            return player1Id;
        }

        /// <summary>
        /// Mirror of GetPlayer1Id without the fallback, so it can return an empty string, for
        /// example in a ranked match with no second participant yet.
        /// </summary>
        public String GetPlayer2Id()
        {
            if (IsRankedMatch())
            {
                return GetNextPlayerIdFromPlayerId(GetMatchOwnerPlayerId());
            }

            return ( GetMatchOwnerPlayerId());
        }

        public String GetPlayer1Name()
        {
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IdPlayer == GetPlayer1Id()) 
                {
                    return player.IdPlayer;
                }
            }

            // Reached when no status matches player 1's id, such as when the fallback login id is
            // not in the list; the active local player's name is used then.
            Player active = UnityService<PersistentManager>.Instance.Players.ActivePlayer;

            return active.Name;
        }

        public String GetPlayer2Name()
        {
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IdPlayer == GetPlayer2Id())
                {
                    return player.IdPlayer;
                }
            }

            // Returned when no status matches player 2's id.
            return "--";
        }

        public String GetPlayer1AvatarImageURL()
        {
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IdPlayer == GetPlayer1Id())
                {
                    // No longer supported
                    return String.Empty;
                }
            }

            // Same fallback as GetPlayer1Name: the active local player's avatar.
            Player active = UnityService<PersistentManager>.Instance.Players.ActivePlayer;

            return active.AvatarImageUrl;
        }

        public String GetPlayer2AvatarImageURL()
        {
            foreach (TurnBasedPlayerStatus player in PlayersStatus)
            {
                if (player.IdPlayer == GetPlayer2Id())
                {
                    return String.Empty;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Prefers index 0 of PlayerRankLevels, which lines up with the first turn and so with
        /// player 1. Before any rank is stored, it falls back to the local profile rank only when
        /// player 1 is the logged-in user, and otherwise returns 0.
        /// </summary>
        public Int32 GetPlayer1Rank()
        {
            if (Data.Data.PlayerRankLevels.Count > 0)
            {
                return Data.Data.PlayerRankLevels[0];
            }

            if (GetPlayer1Id() == WWWCache.Instance.LoginUserId)
            {
                return UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel;
            }

            return 0;
        }

        /// <summary>
        /// Same as GetPlayer1Rank using index 1, which needs at least two stored ranks.
        /// </summary>
        public Int32 GetPlayer2Rank()
        {
            if (Data.Data.PlayerRankLevels.Count > 1)
            {
                return Data.Data.PlayerRankLevels[1];
            }

            if (GetPlayer2Id() == WWWCache.Instance.LoginUserId)
            {
                return UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel;
            }

            return 0;
        }

        /// <summary>
        /// Ranked and friendly both depend only on IsRandomOpponent, so every match is exactly one
        /// of the two.
        /// </summary>
        public Boolean IsRankedMatch()
        {
            return CustomData.IsRandomOpponent;
        }

        public Boolean IsFriendlyMatch()
        {
            return !CustomData.IsRandomOpponent;
        }

        /// <summary>
        /// Maps rank levels 1 to 24 to their matching Ranked value. Level 25 and any other value,
        /// including 0 or negatives, map to Ranked25.
        /// </summary>
        public static TurnBasedMatchType GetMatchTypeForRankLevel(Int32 rankLevel)
        {
            TurnBasedMatchType matchType;

            switch (rankLevel)
            {
                case 1:
                    matchType = TurnBasedMatchType.Ranked1;
                    break;
                case 2:
                    matchType = TurnBasedMatchType.Ranked2;
                    break;
                case 3:
                    matchType = TurnBasedMatchType.Ranked3;
                    break;
                case 4:
                    matchType = TurnBasedMatchType.Ranked4;
                    break;
                case 5:
                    matchType = TurnBasedMatchType.Ranked5;
                    break;
                case 6:
                    matchType = TurnBasedMatchType.Ranked6;
                    break;
                case 7:
                    matchType = TurnBasedMatchType.Ranked7;
                    break;
                case 8:
                    matchType = TurnBasedMatchType.Ranked8;
                    break;
                case 9:
                    matchType = TurnBasedMatchType.Ranked9;
                    break;
                case 10:
                    matchType = TurnBasedMatchType.Ranked10;
                    break;
                case 11:
                    matchType = TurnBasedMatchType.Ranked11;
                    break;
                case 12:
                    matchType = TurnBasedMatchType.Ranked12;
                    break;
                case 13:
                    matchType = TurnBasedMatchType.Ranked13;
                    break;
                case 14:
                    matchType = TurnBasedMatchType.Ranked14;
                    break;
                case 15:
                    matchType = TurnBasedMatchType.Ranked15;
                    break;
                case 16:
                    matchType = TurnBasedMatchType.Ranked16;
                    break;
                case 17:
                    matchType = TurnBasedMatchType.Ranked17;
                    break;
                case 18:
                    matchType = TurnBasedMatchType.Ranked18;
                    break;
                case 19:
                    matchType = TurnBasedMatchType.Ranked19;
                    break;
                case 20:
                    matchType = TurnBasedMatchType.Ranked20;
                    break;
                case 21:
                    matchType = TurnBasedMatchType.Ranked21;
                    break;
                case 22:
                    matchType = TurnBasedMatchType.Ranked22;
                    break;
                case 23:
                    matchType = TurnBasedMatchType.Ranked23;
                    break;
                case 24:
                    matchType = TurnBasedMatchType.Ranked24;
                    break;
                case 25:
                default:
                    matchType = TurnBasedMatchType.Ranked25;
                    break;
            }

            return matchType;
        }
    }
}
