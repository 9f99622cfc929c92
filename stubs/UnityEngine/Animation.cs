// Stand-in for the Unity engine: animation, particles and audio (nothing plays, but an Animator state that a test plays), and AnimationCurve with real evaluation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Legacy animation player (nothing plays).</summary>
	public class Animation : Behaviour
	{
		/// <summary>Plays nothing; false.</summary>
		public bool Play()
		{
			return false;
		}

		/// <summary>Plays nothing; false.</summary>
		public bool Play(string animation)
		{
			return false;
		}

		/// <summary>Does nothing.</summary>
		public void Stop()
		{
		}

		/// <summary>Nothing plays; false.</summary>
		public bool isPlaying
		{
			get { return false; }
		}
	}

	/// <summary>State of an Animator layer.</summary>
	public struct AnimatorStateInfo
	{
		/// <summary>Play position; the integer part counts loops.</summary>
		public float normalizedTime { get; set; }

		/// <summary>Hash of the state's name.</summary>
		public int nameHash { get; set; }
	}

	/// <summary>Animator: keeps its parameters; no state machine runs, a state plays only when a test plays it.</summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
		private int _stateHash;
		private float _stateStartTime;

		/// <summary>Play speed.</summary>
		public float speed { get; set; } = 1f;

		/// <summary>Sets a float parameter.</summary>
		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		/// <summary>A float parameter (0 when never set).</summary>
		public float GetFloat(string name)
		{
			return _floats.TryGetValue(name, out float v) ? v : 0f;
		}

		/// <summary>Sets an int parameter.</summary>
		public void SetInteger(string name, int value)
		{
			_ints[name] = value;
		}

		/// <summary>The state last played, at its play position (a one-second clip), or an empty state before any.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return _stateHash == 0 ? new AnimatorStateInfo() : new AnimatorStateInfo { nameHash = _stateHash, normalizedTime = Time.time - _stateStartTime };
		}

		/// <summary>
		/// For tests, in place of the controller that no scene holds here: plays the state from normalizedTime, on
		/// as the engine's time goes.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			_stateHash = StringToHash(stateName);
			_stateStartTime = Time.time - normalizedTime;
		}

		/// <summary>A hash of the name (stable across runs).</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name)
				{
					hash = (hash ^ c) * 16777619;
				}
				return hash;
			}
		}
	}

	/// <summary>Particle system (nothing is emitted).</summary>
	public class ParticleSystem : Component
	{
		/// <summary>Does nothing.</summary>
		public void Play()
		{
		}

		/// <summary>Does nothing.</summary>
		public void Stop()
		{
		}
	}

	/// <summary>A sound clip.</summary>
	public class AudioClip : Object
	{
	}

	/// <summary>Plays sounds (nothing is heard).</summary>
	public class AudioSource : Behaviour
	{
		/// <summary>Volume 0..1.</summary>
		public float volume { get; set; } = 1f;

		/// <summary>Stereo pan -1..1.</summary>
		public float pan { get; set; }

		/// <summary>The clip.</summary>
		public AudioClip clip { get; set; }
	}

	/// <summary>The ears of the scene.</summary>
	public class AudioListener : Behaviour
	{
	}

	/// <summary>A key of an AnimationCurve.</summary>
	[Serializable]
	public struct Keyframe
	{
		/// <summary>Time of the key.</summary>
		public float time;

		/// <summary>Value at the key.</summary>
		public float value;

		/// <summary>Slope coming in.</summary>
		public float inTangent;

		/// <summary>Slope going out.</summary>
		public float outTangent;

		/// <summary>A key with flat tangents.</summary>
		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		/// <summary>A key with the tangents.</summary>
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	/// <summary>
	/// A curve through keys, evaluated with Hermite interpolation between them (the tangents of the keys), clamped at the ends.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		private List<Keyframe> _keys = new List<Keyframe>();

		/// <summary>A curve with no keys.</summary>
		public AnimationCurve()
		{
		}

		/// <summary>A curve through the keys.</summary>
		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		/// <summary>The keys, in time order.</summary>
		public Keyframe[] keys
		{
			get { return _keys.ToArray(); }
			set { _keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToList(); }
		}

		/// <summary>Number of keys.</summary>
		public int length
		{
			get { return _keys.Count; }
		}

		/// <summary>The key at the index.</summary>
		public Keyframe this[int index]
		{
			get { return _keys[index]; }
		}

		/// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		/// <summary>Adds a key with flat tangents; its index.</summary>
		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		/// <summary>Adds a key; its index, or -1 when a key already has that time.</summary>
		public int AddKey(Keyframe key)
		{
			if (_keys.Any(k => k.time == key.time))
			{
				return -1;
			}
			_keys.Add(key);
			_keys = _keys.OrderBy(k => k.time).ToList();
			return _keys.IndexOf(key);
		}

		/// <summary>Removes the key at the index.</summary>
		public void RemoveKey(int index)
		{
			_keys.RemoveAt(index);
		}

		/// <summary>The curve's value at the time.</summary>
		public float Evaluate(float time)
		{
			if (_keys.Count == 0)
			{
				return 0f;
			}
			if (time <= _keys[0].time)
			{
				return _keys[0].value;
			}
			Keyframe last = _keys[_keys.Count - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (_keys[i].time < time)
			{
				i++;
			}
			Keyframe a = _keys[i - 1];
			Keyframe b = _keys[i];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
	}
}
