using UnityEngine;

/// <summary>
/// Lerp a world point from one position to another.
/// </summary>
public class LerpPosition
{
	/// <summary> The current lerp speed.  Adjusted by multiplier if one provided. </summary>
    private float _curLerpSpeed;

	/// <summary> The distance moved during lerp. </summary>
    private float _curLerpDistance;

	/// <summary> The total distance to travel before lerp is complete. </summary>
    private float _totalLerpDistance;

	/// <summary> The start position of the lerp. </summary>
    private Vector3 _startPosition = Vector3.zero;

	/// <summary> The end position of the lerp. </summary>
    private Vector3 _endPosition = Vector3.zero;

	/// <summary> The base lerp speed without any muliplier. </summary>
	private float _lerpSpeed = 35f;

	/// <summary> Whether the start and end positions are the same. </summary>
	/// <returns></returns>
    public bool ReachEndPosition()
    {
        // Compares the endpoints only, not progress. Finishing a lerp does not make this true.
        return this._endPosition == this._startPosition;
    }

	/// <summary> Lerp the position. </summary>
	/// <returns> The new position. </returns>
    public Vector3 Lerp()
    {
        this._curLerpDistance += this._curLerpSpeed * Time.deltaTime;
        // Vector3.Lerp clamps the ratio to 0..1, so the result rests at the end once the distance
        // is covered. For example, 10 units at speed 35 takes about 0.29 s.
        float ratio = this._curLerpDistance / this._totalLerpDistance;
        return Vector3.Lerp(this._startPosition, this._endPosition, ratio);
    }

	/// <summary> Start the lerp between the two provided positions. </summary>
	/// <param name="startPos"> Where to begin. </param>
	/// <param name="endPos">   Where to end. </param>
	/// <param name="speedMultiplierCurve"> An optional multiplier for the speed of the lerp. </param>
    public void StartLerp(Vector3 startPos, Vector3 endPos, AnimationCurve speedMultiplierCurve = null)
    {
        this._totalLerpDistance = (endPos - startPos).magnitude;

        float multiply = 1f;
        if (speedMultiplierCurve != null)
        {
            // The curve is sampled at the total distance, so the speed is fixed for the whole
            // lerp.
            multiply = speedMultiplierCurve.Evaluate(this._totalLerpDistance);
        }

        this._startPosition = startPos;
        this._endPosition = endPos;
        this._curLerpDistance = 0;
        this._curLerpSpeed = this._lerpSpeed * multiply;
    }

	/// <summary> Sets the lerp speed for use with future lerps.  </summary>
	/// <param name="speed"> The new speed. </param>
    public void SetLerpSpeed(float speed)
    {
        // Takes effect only at the next StartLerp.
        this._lerpSpeed = speed;
    }
}
