/// <summary>
/// Class defining a short leaderboard display item used by all daily
/// leaderboards
/// </summary>
public class ShortLeaderboardDisplayItem : ShortLeaderboardDisplayItemBase
{
	//----------
	// Properties
	//----------
	public UILabel Score;
	public UILabel Points;

	public override void OnDestroy()
	{
		base.OnDestroy();
		Score = null;
		Points = null;
	}

	/// <summary>
	/// Score and Points are hidden while holes remain and only the completion text shows.
	/// </summary>
	public override void DisplayPlayerInProgress(int numToComplete)
	{
		base.DisplayPlayerInProgress(numToComplete);
		Score.gameObject.SetActive(false);
		Points.gameObject.SetActive(false);
	}
	
	public override void DisplayPlayerNotStarted()
	{
		base.DisplayPlayerNotStarted();
		Score.text = "-";
		Points.text = "-";
	}

	/// <summary>
	/// value1 is the score relative to par, value2 the points; a null value shows as "-".
	/// </summary>
	public override void DisplayScore(LeaderboardPlayerSlot slot)
	{
		Score.gameObject.SetActive(true);
		Points.gameObject.SetActive(true);
		if (slot.value1 != null)
		{
			// Score is over par, add "+" char before number
			if (slot.value1 > 0)
			{
				// Over par gets a "+"; par and under print as is, e.g. 0 or -3.
				Score.text = "+" + slot.value1.ToString();
			}
			else
			{
				Score.text = slot.value1.ToString();
			}
		}
		else
		{
			Score.text = "-";
		}
		
		// Points
		if (slot.value2 != null)
		{
			Points.text = ((int)slot.value2).AddCommaBetweenThousand();
		}
		else
		{
			Points.text = "-";
		}
	}
}
