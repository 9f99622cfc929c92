using UnityEngine;

/// <summary>
/// UI Ball 3D indicator, start turning in the direction. 
/// On each input trtun a litle farther
/// </summary>
public class UIBall3DIndicator : MonoBehaviour {

	const float _kFadeDuration = 0.5f;

	Transform _thisTransform;
	Quaternion _initialRotation;

	bool _spinning = false;
	float _spinAngle = 0;
	public float SpinInitialSpeed = 150;
	public float SpinAcceleration = 2;
	float _spinSpeed;
	Vector3 _spinAxis = Vector3.up;
	Vector3 _spinDir = Vector3.zero;

	Material _sprite;

	float _fadeRatio = float.MaxValue;
	bool _fadeIn = true; // Always fade in
	Color _alphaWhite = new Color(1, 1, 1, 0);

	void Start () {

		_thisTransform = this.transform;
		_initialRotation = _thisTransform.localRotation;

		_sprite = GetComponent<Renderer> ().material;
		StopSpin ();
	}

	void Update () {

		if (_sprite != null) {
			// _fadeRatio starts at float.MaxValue, so the first frame clamps it to 1 and the ball
			// shows fully opaque at once; the fade only runs after the ratio is set below 1.
			if (_fadeIn && _fadeRatio != 1.0f || !_fadeIn && _fadeRatio != 0.0f) {
				_fadeRatio += _fadeIn ? Time.deltaTime : -Time.deltaTime;
				_fadeRatio = Mathf.Clamp (_fadeRatio, 0.0f, 1.0f);
				Color color = Color.Lerp (_alphaWhite, Color.white, _fadeRatio);
				_sprite.SetColor("_Color", color);
			}
		}

		if (!_spinning)
			return;

		// Speed stays constant between Spin calls; the angle keeps growing around the last axis
		// until StopSpin resets it.
		_spinAngle += _spinSpeed * Time.deltaTime;
		_thisTransform.localRotation = Quaternion.AngleAxis(_spinAngle, _spinAxis);
	}

	public void StartSpin() {
		_spinning = true;
	}

	public void StopSpin() {
		_spinning = false;
		_spinAngle = 0;
		_spinSpeed = SpinInitialSpeed;
		_spinAxis = Vector3.up;
		_spinDir = Vector3.zero;
		_thisTransform.localRotation = _initialRotation;
	}

	/// <summary>
	/// A repeated swipe in nearly the same direction multiplies the speed by SpinAcceleration each
	/// time (150, 300, 600 with the defaults); any other direction drops back to the initial speed.
	/// </summary>
	public void Spin (Vector2 dir) {

		var a = new Vector3(dir.x, dir.y, 0f);

		// Check if this new spin direction if very similar the previus one...
		// dot product reports larger values than threshold and less than 1, if
		// they are going in almost the same way
		if (Vector2.Dot(_spinDir, a) > 0.95f) {
			_spinSpeed *= SpinAcceleration;
		} else {
			_spinSpeed = SpinInitialSpeed;
		}

		_spinDir = a;
		// The axis lies in the screen plane, at right angles to the swipe, so the ball rolls the
		// way it was swiped.
		_spinAxis = Vector3.Cross(_spinDir, Vector3.forward);
	}

}
