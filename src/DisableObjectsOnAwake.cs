using UnityEngine;

// This component is intended to preserve data when creating prefabs 
// and ensure that layout updates are not triggered from non-destroyed 
// parent objects during the awake cycle.

public class DisableObjectsOnAwake : MonoBehaviour 
{
	void Awake()
	{
		GameObject go = gameObject;
		
		for (int i = 0 ; i < go.transform.childCount ; i++)
		{
			// Deactivates direct children first, then itself. Grandchildren keep their own active
			// flags.
			go.transform.GetChild(i).gameObject.SetActive(false);
		}
		
		go.SetActive(false);
	}
}
