using UnityEngine;

// This class is tasked with determining and managing the current progress of loadings.
public class ContextProgression : UnityService<ContextProgression>
{
	/// <summary>
	/// Both the target and the displayed progress stay within 0 to 100.
	/// </summary>
	private const int   kMinProgression = 0;
	private const int   kMaxProgression = 100;

    // defalut delay
    public const int kDefaultDelay = 0;
    // default delta
    public const int kDefaultDelta = 1;
    
    #region Private Data

    // return the current progress
    private int     _currentProgression = 0;
	private int		_targetProgression = 0;

    // the delay between 2 _delta
    private int     _delay;
    
    /// <summary>
    /// Counts down the frames left before the next step. It is reloaded from _delay after each
    /// step.
    /// </summary>
    private int     _currentDelay;

    // the delta resulting from each update
    private int     _delta = kDefaultDelta;

    // flag to enable progression
    private bool    _enabled = false;

    #endregion // Private Data

    #region Getter
    /// <summary>
    /// Progress in percent. It only moves toward the target, one delta per step.
    /// </summary>
    public int  CurrentProgress
	{
		get { return _currentProgression; }
	}

    public string  CurrentProgressStr
    {
        get { return _currentProgression.ToString() + "%"; }
    }

    #endregion // Getter

    #region UnityService

    // ------------------------------------------------------------------------
    // PUBLIC
    // ------------------------------------------------------------------------

    public override void Update()
    {
        // Progress stops when disabled or once the target is reached, and it never moves
        // backwards.
        if (!_enabled || _currentProgression >= _targetProgression)
            return; // early exit

        // With a delay of 2, the value steps once every 3 frames: two frames waiting, then one
        // frame advancing.
        if (_currentDelay > 0)
        {
            _currentDelay--;
            return;
        }

        _currentDelay = _delay;

        if (_currentProgression < _targetProgression)
        {
            _currentProgression += _delta;
            
            // Clamp
            _currentProgression = Mathf.Min(_currentProgression, _targetProgression);
        }

        // Progression switches itself off at 100. Enable(true) is then needed before new targets
        // are accepted.
        if (_currentProgression >= kMaxProgression)
            Enable(false);
    }

    #endregion // Unity

    #region Public
    /// <summary>
    /// SetTargetProgression ignores calls while this is false.
    /// </summary>
    public void Enable(bool enabled)
    {
        _enabled = enabled;
    }

    // set the target progression
    public void SetTargetProgression(int target, int delay = kDefaultDelay, int delta = kDefaultDelta)
    {
        // do not decrease progression
        if (_enabled && _targetProgression < target)
        {
            // clamp target progression
            _targetProgression = Mathf.Clamp(target, kMinProgression, kMaxProgression);

            // set the delay
            SetProgressionDelay(delay);

            // set the delta
            SetProgressionDelta(delta);
        }
    }

    /// <summary>
    /// Leaves _enabled, _delay and _delta as they were.
    /// </summary>
    public void  Reset()
    {
        _currentProgression = 0;
        _targetProgression  = 0;
    }

    public void     SetProgressionDelay(int delay)
    {
        // A negative delay is treated as 0, which means a step every frame.
        _delay = Mathf.Max(delay, 0);
        _currentDelay = _delay;
    }
    
    public void     ResetProgressionDelay()
    {
        // reset at default value
        _delay = 0;
        _currentDelay = 0;
    }

    /// <summary>
    /// The delta is at least 1, so progress always advances.
    /// </summary>
    public void     SetProgressionDelta(int delta)
    {
        // must be positive
        _delta = Mathf.Max(delta, kDefaultDelta);
    }
    
    public void     ResetProgressionDelta()
    {
        _delta = kDefaultDelta;
    }
    
    #endregion // Public
}
