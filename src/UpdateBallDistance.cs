/*
 * Shows, every frame, the straight-line distance the ball has moved since this component was last
 * enabled, in small units while putting and big units otherwise.
 */
using UnityEngine;

public class UpdateBallDistance : MonoBehaviour {

	public UILabel Label;

    private Vector3 _originalPosition;

    public float TotalDistance
    {
        get { return (Ball.Instance.CachedTransform.position - _originalPosition).magnitude; }
    }

    void OnEnable()
	{
        // Each enable resets the start point, so the shown distance restarts at zero.
        _originalPosition = Ball.Instance.CachedTransform.position;
    }

	void Update () 
	{
		// Straight-line displacement, not path length; it is the same value TotalDistance returns.
		float length = (Ball.Instance.CachedTransform.position - _originalPosition).magnitude;
		if(ManagerSingleton<SimulationManager>.Instance.CurrentStateMachineId == SimulationManager.StateMachineId.Putting)
		{
			Label.text = UnitConvertor.ToSmallUnitDistanceShortString(length, "F1");
		}
		else
		{
			Label.text = UnitConvertor.ToBigUnitDistanceShortString(length, "F1");
		}
	}
}
