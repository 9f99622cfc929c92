using UnityEngine;

public class EchoCoreManager : MonoBehaviour {
	
	public int maxEchoFXEvents = 32;
	
	public bool dynamicAdd = true;
	
	/// <summary>
	/// The pool is allocated in Awake so it exists before Start or any LateUpdate processing runs.
	/// </summary>
	void Awake () {
		EchoFXEvent.PoolAlloc(maxEchoFXEvents, dynamicAdd);
	}
	
	// Use this for initialization
	void Start () {
		Shader.WarmupAllShaders();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		EchoFXEvent.ProcessAllInUpdate();
	}

}
