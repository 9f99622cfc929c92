/*
 * Logging hook for TextureBuffer; calls are compiled out unless TEXTURE_BUFFER_DEBUG_ON is
 * defined.
 */
using System.Diagnostics;

public class TextureBufferDebug
{
	[Conditional("TEXTURE_BUFFER_DEBUG_ON")]
	public static void Log( object message )
	{
	}
}
