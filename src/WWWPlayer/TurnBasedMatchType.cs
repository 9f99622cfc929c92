/*
 * Match kinds: Strokes 0, Ranked1 to Ranked25 as 1 to 25, then Betting.
 */
namespace WWWPlayer
{
	public enum TurnBasedMatchType
	{
		Strokes,
		Ranked1,
		Ranked2,
		Ranked3,
		Ranked4,
		Ranked5,
		Ranked6,
		Ranked7,
		Ranked8,
		Ranked9,
		Ranked10,
		Ranked11,
		Ranked12,
		Ranked13,
		Ranked14,
		Ranked15,
		Ranked16,
		Ranked17,
		Ranked18,
		Ranked19,
		Ranked20,
		Ranked21,
		Ranked22,
		Ranked23,
		Ranked24,
		Ranked25,
		/// <summary>
		/// Betting jumps to 51, leaving 26 to 50 unused, so Count is 52, not a member total.
		/// </summary>
		Betting = 51,
		Count
	}
}
