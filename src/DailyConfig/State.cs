/*
 * Serializable progress state with four values, None being the default zero.
 */
using System;

namespace DailyConfig
{
	[Serializable]
	public enum State
	{
		None,
		New,
		InProgress,
		Completed
	}
}
