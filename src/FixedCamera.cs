/*
 * Base for fixed cameras: it caches its own Transform on first access and keeps a validity flag
 * that Reset clears.
 */
using UnityEngine;

public class FixedCamera : MonoBehaviour 
{
	protected bool _isValid;
	protected Transform _cachedTransform;

	public Transform CachedTransform
	{
		get
		{
			if(_cachedTransform==null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public bool IsValid
	{
		get{ return _isValid; }
	}
	
	public virtual void Reset()
	{
		_isValid = false;
	}
}
