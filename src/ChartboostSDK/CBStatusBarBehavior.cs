/*
 * Status bar handling: Ignore 0, RespectButtons 1, Respect 2.
 */
namespace ChartboostSDK
{
	public enum CBStatusBarBehavior
	{
		Ignore,
		RespectButtons,
		Respect
	}
}
