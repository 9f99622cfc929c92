/// <summary>
/// Tip levels 0 to 4; COUNT is 5, including Always.
/// </summary>
public enum SmartTipType
{
	Beginner,
	Intermediate,
	Intermediate_Plus,
	Pro,
	Always,
	COUNT
}
