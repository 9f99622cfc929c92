/*
 * Holds a page of leaderboard entries plus the local player's own entry. AppendItems merges
 * entries from another Leaderboard into Items, skipping entries with no player id and players
 * already present. This lets pages be added one after another without repeats. The lookup helpers
 * match players by id.
 */
using System;
using System.Collections.Generic;

namespace WWWPlayer
{
	public class Leaderboard
	{
        /// <summary>
        /// Reset does not change this value.
        /// </summary>
        public int Count;
		public LeaderboardEntry PlayerScore;
		public List<LeaderboardEntry> Items;
		
		public Leaderboard()
		{
			Reset();
		}
		
		public void Reset()
		{
			PlayerScore = null;
			Items = new List<LeaderboardEntry>();
		}

        /// <summary>
        /// Entries are added as they come and flagged Appended. When resetRank is set, each added
        /// entry has its rank reset. A null or empty source leaves Items as it is.
        /// </summary>
        public void AppendItems(Leaderboard leaderboard, bool resetRank)
        {
            if (leaderboard == null)
            {
                return;
            }

            if (leaderboard.Items != null && leaderboard.Items.Count > 0)
            {
                if (Items == null)
                {
                    Items = new List<LeaderboardEntry>();
                }

                for (int i = 0; i < leaderboard.Items.Count; i++)
                {
                    LeaderboardEntry entry = leaderboard.Items[i];

                    if (entry != null && entry.Player != null && !String.IsNullOrEmpty(entry.Player.Id))
                    {
                        // Each check does a linear search, so merging n entries into m costs about
                        // n*m comparisons.
                        if (!ContainsPlayer(entry.Player.Id))
                        {
                            Items.Add(entry);

                            if (resetRank)
                            {
                                entry.ResetRank();
                            }

                            entry.Appended = true;
                        }
                    }
                }
            }
        }

        public bool HasMyEntry()
        {
            if (PlayerScore != null && PlayerScore.Player != null && !String.IsNullOrEmpty(PlayerScore.Player.Id))
            {
                return true;
            }

            return false;
        }

        public bool HasPlayerEntries()
        {
            if (Items != null && Items.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null for a null or empty id, or when no entry has that id. The lambda reads
        /// x.Player on every entry, so each entry in Items needs a Player.
        /// </summary>
        public LeaderboardEntry FindPlayer(string id)
        {
            if (!String.IsNullOrEmpty(id))
            {
                return Items.Find(x => x.Player.Id == id);
            }

            return null;
        }

        public bool ContainsPlayer(string id)
        {
            return FindPlayer(id) == null ? false : true;
        }
	}
}
