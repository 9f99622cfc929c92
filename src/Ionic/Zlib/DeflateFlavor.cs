/*
 * Internal deflate kinds: Store 0, Fast 1, Slow 2.
 */
namespace Ionic.Zlib
{
	internal enum DeflateFlavor
	{
		Store,
		Fast,
		Slow
	}
}
