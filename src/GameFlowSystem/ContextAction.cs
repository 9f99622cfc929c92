/*
 * Six context transitions as unsigned values 0 to 5, load through focus.
 */
namespace GameFlowSystem
{
	public enum ContextAction : uint
	{
		eLoad,
		eUnload,
		eEnter,
		eLeave,
		eUnfocus,
		eFocus
	}
}
