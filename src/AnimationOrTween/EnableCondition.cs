/*
 * Enable choice: DoNothing is 0, the default, and EnableThenPlay is 1.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}
}
