/*
 * Serializable completion rule: none, participating, or winning, with None as zero.
 */
using System;

[Serializable]
public enum CompletionCondition
{
	None,
	Participate,
	Win
}
