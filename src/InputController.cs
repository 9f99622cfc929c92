using UnityEngine;

/// <summary>
/// Per-frame pointer state built from the left mouse button or the first touch; properties read the
/// state left by the last Update, so callers in the same frame see consistent values.
/// </summary>
public class InputController : UnityService<InputController>
{
    private bool _pressing = false;
    private int _pressingFrames = 0;
    private float _pressingTime = 0.0f;
    private int _releasingFrames = 0;
    private float _releasingTime = 0.0f;
    private Vector2 _position = Vector2.zero;
    private Vector2 _startPosition = Vector2.zero;
    private Vector2 _positionRatio = Vector2.zero;
    private Vector2 _startPositionRatio = Vector2.zero;
    private bool _hasSwiped = false;
    private bool _hasSwipedSinceLastPress = false;
    private Vector2 _swipeDistance = Vector2.zero;
    private bool _hasDoubleClicked = false;
    private const float kDoubleClickTime = 0.5f;
    private bool _dClickFirstClick = false;

    /// <summary>
    /// Time.time when the current press began; a swipe only counts if it crosses the distance
    /// threshold within 0.8 seconds of this.
    /// </summary>
    private float _pressItem = float.MaxValue;

    public bool IsPressing { get { return _pressing; } }
    /// <summary>
    /// True only on the first frame of a press, because _pressingFrames is reset to 0 and then
    /// incremented once before any read.
    /// </summary>
    public bool JustPressed { get { return _pressing && _pressingFrames == 1; } }
    public bool IsReleasing { get { return ! _pressing; } }
    /// <summary>
    /// True only on the first released frame; before any press _releasingFrames stays 0, so this is
    /// false at startup.
    /// </summary>
    public bool JustReleased { get { return ! _pressing && _releasingFrames == 1; } }
    public float PressingTime { get { return _pressingTime; } }
    public float ReleasingTime { get { return _releasingTime; } }
    public Vector2 PressPosition { get { return _position; } }
    public Vector2 PressStartPosition { get { return _startPosition; } }
    public Vector2 PressPositionRatio { get { return _positionRatio; } }
    public Vector2 PressStartPositionRatio { get { return _startPositionRatio; } }
    public bool HasSwiped { get { return _hasSwiped; } }
    public Vector2 SwipeDistance { get { return _swipeDistance; } }
    public bool HasDoubleClicked { get { return _hasDoubleClicked; } }

    public override void Update()
    {
		// Add a key to easily break the execution, the code when release this and a keyboard is connected
		// will allow to break the execution at runtime to easily find issue further in golf ball launch.
        if( Input.GetKeyDown(KeyCode.F7) )
        {
            UnityEngine.Debug.Break();
        }

        // Initial setup
        _hasDoubleClicked = false;

        // Compute common flags and vars
		bool pressingNow;
        // Mouse button 0 takes priority over touches when both are active, matching the position
        // choice below.
        pressingNow = Input.GetMouseButton(0) || Input.touchCount > 0;

        // End of common flags

        // Stuff when pressing (and update)
        if (pressingNow)
        {
            // Perform some extra stuff when the press just started
            if (! _pressing)
            {
                // Entering the pressed state: counters and swipe flags restart so values from the
                // previous press never leak into this one.
                _pressing = true;
                _pressingFrames = 0;
                _pressingTime = 0.0f;
                _hasSwiped = false;
                _hasSwipedSinceLastPress = false;
                _swipeDistance = Vector2.zero;
            }

            // Update vars
            _pressingFrames ++;
            _pressingTime += Time.deltaTime;
            if (Input.GetMouseButton(0))
                _position = Input.mousePosition;
            else if (Input.touchCount > 0)
                _position = Input.touches[0].position;

            // Perform some extra stuff if it's the beginning of the new touch
            if (_pressingFrames == 1)
            {
                // Start position is captured only on the first pressed frame and is held for the
                // whole press.
                _startPosition = _position;
                _pressItem = Time.time;
            }

            // Ratios are in 0..1 of the screen, e.g. x 540 on a 1080-wide screen gives 0.5.
            _positionRatio = new Vector2(_position.x / Screen.width, _position.y / Screen.height);
            _startPositionRatio = new Vector2(_startPosition.x / Screen.width, _startPosition.y / Screen.height);

            // Compute the swipe vars
            if( ! _hasSwipedSinceLastPress )
            {
                // Swipe threshold is 50 pixels of straight-line travel from the start position,
                // whatever the screen size.
                if( (_startPosition - _position).magnitude > 50 )
                {
					//A swip can't be performed in more than 0.8 sec
					//it is a long press
					//in this case, consider it as a release
					if( (Time.time - _pressItem) < 0.8f )
                    {
                        // HasSwiped is true for just this frame; _hasSwipedSinceLastPress blocks a
                        // second swipe until the finger lifts. The early return keeps the reset
                        // below from clearing it.
                        _hasSwiped = true;
                        _hasSwipedSinceLastPress = true;
                        _swipeDistance = _position - _startPosition;
                        return;
                    }
                }
            }
            // Reached on every pressed frame without a fresh swipe, so a long or slow drag never
            // reports a swipe.
            _hasSwiped = false;
            _swipeDistance = Vector2.zero;
        }

        // Stuff when not pressing (and update)
        else
        {
            // Switch to released
            if (_pressing)
            {
                // Leaving the pressed state: release counters restart and swipe state is cleared.
                _pressing = false;
                _releasingFrames = 0;
                _releasingTime = 0.0f;

                _hasSwiped = false;
                _hasSwipedSinceLastPress = false;
                _swipeDistance = Vector2.zero;

                // Compute Double Click
                if( _pressingTime < kDoubleClickTime )
                {
                    if( _dClickFirstClick )
                    {
                        _hasDoubleClicked = true;
                        // Clearing the first-click flag makes a third quick tap start a new pair
                        // instead of firing again.
                        _dClickFirstClick = false;
                    }
                    else
                    {
                        _dClickFirstClick = true;
                    }
                }
            }

            // Update vars
            _releasingFrames ++;
            _releasingTime += Time.deltaTime;
            // The first click expires when the gap after release exceeds kDoubleClickTime.
            if( _dClickFirstClick && _releasingTime > kDoubleClickTime )
            {
                _dClickFirstClick = false;
            }
	    }
    }

    public Vector3 ScreenToWorld(Camera camera)
    {
        // Uses z 0, so with a perspective camera the result is the camera's near-plane position,
        // not a point in the scene.
        return camera.ScreenToWorldPoint(new Vector3(_position.x, _position.y, 0));
    }
}
