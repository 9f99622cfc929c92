/*
 * Focus lifecycle where eFocused, not unfocused, is the zero default.
 */
namespace GameFlowSystem
{
	public enum FocusStatus : uint
	{
		eFocused,
		eUnfocusing,
		eUnfocused,
		eFocusing
	}
}
