/// <summary>
/// Countdown advanced by the caller's frame time.
/// </summary>
public class Timer
{
	private float _timeLeft;
	private bool _isRunning;

	/// <summary>
	/// True once a started countdown has run out.
	/// </summary>
	public bool IsDone
	{
		get { return _isRunning && _timeLeft <= 0f; }
	}

	/// <summary>
	/// Starts counting down this many seconds.
	/// </summary>
	public void Start(float duration)
	{
		_timeLeft = duration;
		_isRunning = true;
	}

	/// <summary>
	/// Advances the countdown.
	/// </summary>
	public void UpdateTimer(float deltaTime)
	{
		if (_isRunning)
		{
			_timeLeft -= deltaTime;
		}
	}
}
