/// <summary>
/// Five server choices 0 to 4; COUNT is 5, their total.
/// </summary>
public enum ServerName
{
	Dev,
	QA,
	UAT,
	Stage,
	Live,
	COUNT
}
