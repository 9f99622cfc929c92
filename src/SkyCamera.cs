/*
 * Copies the main camera's rotation onto this object every frame; both transforms are looked up
 * once in Start.
 */
using UnityEngine;

public class SkyCamera : MonoBehaviour 
{
	private Transform _thisTransform;
	private Transform _mainCamTransform;

	void Start() 
	{
		_thisTransform = transform;
		_mainCamTransform = ManagerSingleton<CameraController>.Instance.CachedCamera.transform;
	}
	
	void Update() 
	{
		_thisTransform.rotation = _mainCamTransform.rotation;
	}
}
