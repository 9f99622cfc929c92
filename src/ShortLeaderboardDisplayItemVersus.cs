/// <summary>
/// Class defining a short leaderboard display item used by
/// Versus mode leaderboard
/// </summary>
public class ShortLeaderboardDisplayItemVersus : ShortLeaderboardDisplayItemBase
{
	//----------
	// Properties
	//----------
	public UILabel VersusReward;

	public override void OnDestroy()
	{
		base.OnDestroy();
		// The base clears the shared labels first, then this one is cleared.
		VersusReward = null;
	}

	public override void DisplayPlayerInProgress(int numToComplete)
	{
		base.DisplayPlayerInProgress(numToComplete);
		// Only the reward label is hidden; the base shows the completion text.
		VersusReward.gameObject.SetActive(false);
	}
	
	public override void DisplayPlayerNotStarted()
	{
		base.DisplayPlayerNotStarted();
		// Reactivated since DisplayPlayerInProgress may have hidden it.
		VersusReward.gameObject.SetActive(true);
		VersusReward.text = "-";
	}
	
	public override void DisplayScore(LeaderboardPlayerSlot slot)
	{
		VersusReward.gameObject.SetActive(true);
		if (slot.value1 != null)
		{
			// Rewards show with thousands separators; a null value shows "-".
			VersusReward.text = ((int)slot.value1).AddCommaBetweenThousand();
		}
		else
		{
			VersusReward.text = "-";
		}
	}
}
