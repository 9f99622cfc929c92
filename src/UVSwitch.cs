/*
 * Steps a material through a list of texture offset and scale frames, one step each time
 * TimePerFrame seconds have passed, and loops back to the start.
 */
using UnityEngine;

public class UVSwitch : MonoBehaviour
{
	public FrameInfo[] Frames;
	
	public float TimePerFrame = 1.0f;
	
	private float _lastChange;
	private Material _material;

	private int _index;

	void Start()
	{
		// renderer.material gives this renderer its own material copy, so other objects sharing
		// the material are not changed.
		_material = renderer.material;
		
		_index = 0;
		UpdateOffset();
	}

	void UpdateOffset()
	{
		// With no frames there is nothing to apply.
		if (Frames == null || Frames.Length == 0) return;
		
		// The timer restarts at each change, so small delays between frames add up over time.
		_lastChange	= Time.time;
		_material.mainTextureOffset = Frames[_index].Offset;	
		_material.mainTextureScale = Frames[_index].Tilling;
	}

	void Update()
	{
		if (Frames == null || Frames.Length == 0) return;
		
		if (Time.time - _lastChange > TimePerFrame)
		{		
			_index++;
			// Wraps around: with 3 frames the index goes 2, then 3, then back to 0.
			if (_index == Frames.Length) _index = 0;
			UpdateOffset();
		}
	}

	[System.Serializable]
	public class FrameInfo
	{
		public Vector2 Tilling;
		public Vector2 Offset;
	}
}
