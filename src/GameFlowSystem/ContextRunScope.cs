/*
 * Bit flags for when a context runs; the last two members combine single bits.
 */
using System;

namespace GameFlowSystem
{
	[Flags]
	public enum ContextRunScope : uint
	{
		eRunWhenLoaded = 1u,
		eRunWhenEntered = 2u,
		eRunWhenLoading = 4u,
		eRunWhenUnloading = 8u,
		eRunWhenEntering = 16u,
		eRunWhenLeaving = 32u,
		eRunWhenFocusing = 64u,
		eRunWhenUnfocusing = 128u,
		/// <summary>
		/// 50 is 2|16|32: entered, entering and leaving.
		/// </summary>
		eRunWhenActive = 50u,
		/// <summary>
		/// 252 is 4|8|16|32|64|128, every transitional bit, without loaded or entered.
		/// </summary>
		eRunWhenExecutingAnyAction = 252u
	}
}
