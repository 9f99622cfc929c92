/*
 * Copies this object's position, in world or local space, and optionally its local scale, onto a
 * list of other transforms. Start pushes the current values once. Update pushes again only when
 * the observed value differs from the last one sent. The observer list can be edited at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class TransformObserver : MonoBehaviour
{
	[SerializeField] private bool _applyWorldPosition;
	[SerializeField] private List<Transform> _observers = new List<Transform>();
	[SerializeField] private bool _followScaling;
	[SerializeField] private bool _followPosition = true;
	
	private bool _restoreOldValuesOnNextLateUpdate;
	private Vector3 _lastPosition;
	private Vector3 _lastLocalPosition;
	private Vector3 _lastWorldPosition;
	private Vector3 _lastScale;
	private Vector3 _lastRotation;
	private Transform _observed;

	#region Unity

	private void Start()
	{
		_observed = gameObject.transform;

		// _lastPosition holds a value in whichever space is in use, so the change checks in Update
		// compare values in the same space.
		if (_applyWorldPosition)
		{
			_lastPosition = _observed.position;
		}
		else
		{
			_lastPosition = _observed.localPosition;
		}
		
		if(_followPosition)
		{
			if (_applyWorldPosition)
			{
				ApplyWorldPosition();
			}
			else
			{
				ApplyLocalPosition();
			}
		}

		if (_followScaling)
		{
			ApplyLocalScaling();
		}
	}

	private void Update()
	{
		// With no observers, change tracking pauses; the cached values stay as they were.
		if (_observers.Count == 0)
		{
			return;
		}

		if (_restoreOldValuesOnNextLateUpdate)
		{
			_restoreOldValuesOnNextLateUpdate = false;
		}
		else if (!_applyWorldPosition && _followPosition && _lastPosition != _observed.localPosition)
		{
			ApplyLocalPosition();
		}
		else if (_applyWorldPosition && _followPosition && _lastPosition != _observed.position)
		{
			ApplyWorldPosition();
		}

		// Scale is followed independently of position, and only in local space.
		if (_followScaling && _lastScale != _observed.localScale)
		{
			ApplyLocalScaling();
		}
	}

	private void LateUpdate()
	{
		// Updating IM widgets force them to the correct position/rotation/scale but also dirty their children transform
		// so to avoid ending with a small offset we update the last value we know to be correct at the next update
		if (_restoreOldValuesOnNextLateUpdate)
		{
			ApplyWorldPosition();
			ApplyLocalPosition();
			_lastWorldPosition = Vector3.zero;
			_lastLocalPosition = Vector3.zero;
			_restoreOldValuesOnNextLateUpdate = false;
		}
	}

	#endregion

	// Use this if you change screen using by editing cameras field of view and you need to maintain the UI positions
	public void SetApplyWorldPositionEnable(bool enabled)
	{
		if (_applyWorldPosition == enabled)
			return;

		_applyWorldPosition = enabled;
	}

	/// <summary>
	/// Duplicates are allowed; Remove drops the first matching occurrence.
	/// </summary>
	public void AddToObservers(Transform transform)
	{
		_observers.Add(transform);
	}

	public void RemoveFromObservers(Transform transform)
	{
		_observers.Remove(transform);
	}

	public void ClearAllTransformFromDynamicList()
	{
		_observers.Clear();
	}

	/// <summary>
	/// Records the value sent in _lastPosition so Update compares against it. Observers receive the
	/// same space as the observed value.
	/// </summary>
	private void ApplyWorldPosition()
	{
		if (!_restoreOldValuesOnNextLateUpdate)
		{
			_lastPosition = _observed.position;
		}
		else
		{
			_lastPosition = _lastWorldPosition;
			_observed.position = _lastPosition;
		}

		for (int i = 0; i < _observers.Count; ++i)
		{
			_observers[i].position = _lastPosition;
		}
	}

	private void ApplyLocalPosition()
	{
		if (!_restoreOldValuesOnNextLateUpdate)
		{
			_lastPosition = _observed.localPosition;
		}
		else
		{
			_lastPosition = _lastLocalPosition;
			_observed.localPosition = _lastPosition;
		}

		for (int i = 0; i < _observers.Count; ++i)
		{
			_observers[i].localPosition = _lastPosition;
		}
	}

	private void ApplyLocalScaling()
	{
		ApplyScaling(_observed.localScale);
	}

	/// <summary>
	/// Records the scale sent so Update pushes again only after the observed scale changes.
	/// Example: when the observed scale goes from 1 to 2, Update sees 2 != 1, every observer gets
	/// 2, and _lastScale becomes 2.
	/// </summary>
	private void ApplyScaling(Vector3 scaling)
	{
		_lastScale = _observed.localScale;
		
		for (int i = 0; i < _observers.Count; ++i)
		{
			_observers[i].localScale = scaling;
		}

		_lastScale = scaling;
	}
}
