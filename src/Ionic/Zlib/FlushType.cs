/*
 * Flush levels from None 0 up to Finish 4.
 */
namespace Ionic.Zlib
{
	public enum FlushType
	{
		None = 0,
		Partial,
		Sync,
		Full,
		Finish
	}
}
