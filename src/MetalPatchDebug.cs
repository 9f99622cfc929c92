/*
 * Calls to both logging methods compile away unless the METAL_PATCH_DEBUG symbol is defined.
 */
using UnityEngine;
using System.Diagnostics;

public class MetalPatchDebug
{
	const string TAG = "METAL PATCH";
	
	[Conditional("METAL_PATCH_DEBUG")]
	static public void Log(object message)
	{
	}
	
	[Conditional("METAL_PATCH_DEBUG")]
	static public void LogWarning(object message)
	{
	}
}
