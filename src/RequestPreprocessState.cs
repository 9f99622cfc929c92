/// <summary>
/// Preprocess state where Pending is -1, so the zero default is InProgress.
/// </summary>
public enum RequestPreprocessState
{
	Pending = -1,
	InProgress,
	Succeeded,
	Failed
}
