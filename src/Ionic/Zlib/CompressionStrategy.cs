/*
 * Compression strategies numbered 0 to 2, Default first.
 */
namespace Ionic.Zlib
{
	public enum CompressionStrategy
	{
		Default,
		Filtered,
		HuffmanOnly
	}
}
