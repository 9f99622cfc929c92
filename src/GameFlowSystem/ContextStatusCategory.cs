/*
 * Picks which status is meant: load 0, enter 1, focus 2.
 */
namespace GameFlowSystem
{
	public enum ContextStatusCategory : uint
	{
		eLoadStatus,
		eEnterStatus,
		eFocusStatus
	}
}
