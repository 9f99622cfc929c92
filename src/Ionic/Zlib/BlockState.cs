/*
 * Internal block outcomes numbered 0 to 3, NeedMore first.
 */
namespace Ionic.Zlib
{
	internal enum BlockState
	{
		NeedMore,
		BlockDone,
		FinishStarted,
		FinishDone
	}
}
