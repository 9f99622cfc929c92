using UnityEngine;

/// <summary>
/// One line of a versus score card: the hole (or the total), and each player's golf score and
/// points on it.
/// </summary>
public class VersusStrokesLevelResultLine : MonoBehaviour
{
	public UILabel LevelNumLabel;
	public UILabel P1ScoreLabel;
	public UILabel P1PointsLabel;
	public UILabel P2ScoreLabel;
	public UILabel P2PointsLabel;

	/// <summary>
	/// The colour of the leading player's score and points.
	/// </summary>
	public Color LeadingColor;

	/// <summary>
	/// Colours the score and points of the player who leads on this line: player 1 when
	/// isPlayer1Leading, player 2 otherwise.
	/// </summary>
	public void UpdateLeadingInformations(bool isPlayer1Leading)
	{
		UILabel scoreLabel = isPlayer1Leading ? P1ScoreLabel : P2ScoreLabel;
		UILabel pointsLabel = isPlayer1Leading ? P1PointsLabel : P2PointsLabel;
		scoreLabel.color = LeadingColor;
		pointsLabel.color = LeadingColor;
	}
}
