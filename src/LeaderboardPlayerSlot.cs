/// <summary>
/// One line of a leaderboard: the player's rank, id, name, two values (score and points; null
/// when the player has none) and avatar, and whether the server appended the line after the top.
/// </summary>
public class LeaderboardPlayerSlot
{
    public int? rank;
    public string id;
    public string name;
    public int? value1;
    public int? value2;
    public string avatarURI;
    public bool appended;

    /// <summary>
    /// An empty slot: no rank, no player.
    /// </summary>
    public LeaderboardPlayerSlot()
    {
    }

    public LeaderboardPlayerSlot(int? rank, string id, string name, int? value1, int? value2, string avatarURI, bool appended)
    {
        this.rank = rank;
        this.id = id;
        this.name = name;
        this.value1 = value1;
        this.value2 = value2;
        this.avatarURI = avatarURI;
        this.appended = appended;
    }

    /// <summary>
    /// True when the slot has a rank (ranks start at 1).
    /// </summary>
    public bool IsRankValid()
    {
        return rank.HasValue && rank.Value > 0;
    }

    /// <summary>
    /// Forgets the rank.
    /// </summary>
    public void ResetRank()
    {
        rank = null;
    }

    /// <summary>
    /// Forgets the rank and the values.
    /// </summary>
    public void Reset()
    {
        rank = null;
        value1 = null;
        value2 = null;
        appended = false;
    }

    /// <summary>
    /// True when the other slot shows the player with another name, values or avatar.
    /// </summary>
    public bool IsMismatched(LeaderboardPlayerSlot other)
    {
        return name != other.name || value1 != other.value1 || value2 != other.value2 || avatarURI != other.avatarURI;
    }

    /// <summary>
    /// Takes the other slot's name, values and avatar (the rank is worked out again after).
    /// </summary>
    public void Copy(LeaderboardPlayerSlot other)
    {
        name = other.name;
        value1 = other.value1;
        value2 = other.value2;
        avatarURI = other.avatarURI;
    }
}
