/*
 * Serializable time position: None, Past, Current, Future, numbered 0 to 3.
 */
using System;

namespace DailyConfig
{
	[Serializable]
	public enum TimeState
	{
		None,
		Past,
		Current,
		Future
	}
}
