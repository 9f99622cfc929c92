/*
 * Enter lifecycle: not entered 0, entering, entered, leaving 3.
 */
namespace GameFlowSystem
{
	public enum EnterStatus : uint
	{
		eNotEntered,
		eEntering,
		eEntered,
		eLeaving
	}
}
