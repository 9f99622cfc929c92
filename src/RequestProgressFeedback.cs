/// <summary>
/// Progress feedback levels; DEFAULT is 0 and aliases None.
/// </summary>
public enum RequestProgressFeedback
{
	None,
	VisualOnly,
	Cancellable,
	DEFAULT = 0
}
